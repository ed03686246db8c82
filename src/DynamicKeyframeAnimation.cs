// The game's frame animation (missing from the first commit): shows the frames baseSpritePath_0 to
// baseSpritePath_(totalAnimationFrames-1) one after the other, then calls onFinish.
using System;
using UnityEngine;
using UnityEngine.UI;

public class DynamicKeyframeAnimation : MonoBehaviour
{
	public Image image;
	public string baseSpritePath;
	public int totalAnimationFrames;
	public float framesPerSecond = 30f;
	public Action onFinish;

	private float playTime = 0f;
	private int shownFrame = -1;

	void Update()
	{
		if (string.IsNullOrEmpty(baseSpritePath) || totalAnimationFrames <= 0)
		{
			return;
		}

		int frame = Mathf.FloorToInt(playTime * framesPerSecond);
		playTime += Time.deltaTime;
		if (frame >= totalAnimationFrames)
		{
			Action finished = onFinish;
			onFinish = null;
			totalAnimationFrames = 0;
			if (finished != null)
			{
				finished();
			}
			return;
		}
		if (frame != shownFrame)
		{
			shownFrame = frame;
			if (image != null)
			{
				image.sprite = Resources.Load<Sprite>(baseSpritePath + "_" + frame);
			}
		}
	}
}
