/*
 * Controls a strip of jackpot lights made of every Image in this object and its children. They
 * start hidden. Showing and hiding turns the images on and off, while flipping swaps their sprite
 * between the on and off lights without changing whether they are visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class JackpotLightsController : MonoBehaviour
{
	public Sprite offLight;

	public Sprite onLight;

	private Image[] lights;

	private void Awake()
	{
		lights = base.transform.GetComponentsInChildren<Image>();
		HideLights();
	}

	public void FlipLights(bool lit)
	{
		Sprite sprite = ((!lit) ? offLight : onLight);
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].sprite = sprite;
		}
	}

	public void ShowLights()
	{
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].enabled = true;
		}
	}

	public void HideLights()
	{
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].enabled = false;
		}
	}
}
