/*
 * Loads a tip's sprite and optional label into the view, tweens it in and out by one screen width,
 * and hands the game object to NotifyAndDestroy.Object once the exit tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipView : MonoBehaviour 
{
	public BPText label;
	public Image image;

	public void Configure(TipData tip)
	{
		image.sprite = Resources.Load<Sprite>(tip.spritePath);
		// An empty label hides the label object, and nothing here reactivates it, so a later
		// Configure call with text leaves it hidden.
		if (tip.label == string.Empty)
		{
			label.gameObject.SetActive(false);
		}
		else
		{
			label.SetText(tip.label, true, false);
		}
	}

	public void AnimateIn(float duration)
	{
		transform.localPositionFrom(duration, transform.localPosition + new Vector3(Screen.width, 0f, 0f), false);
	}

	public void AnimateOut(float duration) 
	{
		transform.localPositionTo(duration, transform.localPosition - new Vector3(Screen.width, 0f, 0f), false).setOnCompleteHandler(_ => NotifyAndDestroy.Object(gameObject));
	}
}
