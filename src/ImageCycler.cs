// The game's image cycler (missing from the first commit): shows the images added to it one after the
// other, each for a while.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageCycler : MonoBehaviour
{
	public Image image;
	public float cycleInterval = 2f;

	private List<string> spritePaths = new List<string>();
	private int current = -1;
	private float shownSince;

	public void AddImage(string spritePath)
	{
		if (spritePaths.Contains(spritePath))
		{
			return;
		}
		spritePaths.Add(spritePath);
		if (current < 0)
		{
			Show(0);
		}
	}

	void Update()
	{
		if (spritePaths.Count > 1 && Time.time - shownSince >= cycleInterval)
		{
			Show((current + 1) % spritePaths.Count);
		}
	}

	private void Show(int index)
	{
		current = index;
		shownSince = Time.time;
		image.sprite = Resources.Load<Sprite>(spritePaths[index]);
	}
}
