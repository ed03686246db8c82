/*
 * Flips between a select button and a confirm button by folding this object's transform out and
 * back in. Select and Deselect notify kv observers first, then call Flip. The first half squashes
 * and shifts the transform, then swaps which button is active. The second half tweens back to the
 * origin and to unit scale.
 */
using UnityEngine;

public class ButtonFlipper : MonoBehaviour
{
	public enum Event 
	{
		Select,
		Deselect
	};

	private const float AnimationOffsetRatioX = 0.2f;
	protected const float AnimationAlpha = 0.2f;

	private KVNotifier kv = new KVNotifier();

	public BPButton selectButton;
	public BPButton confirmButton;

	protected float backgroundRadius;

	void Awake() 
	{ 
		// The select button's height is the offset radius for the fold animation.
		backgroundRadius = selectButton.GetRectTransform().rect.height;

		selectButton.gameObject.SetActive(true);
		confirmButton.gameObject.SetActive(false);
	}

	public void Select()
	{
		this.kv.NotifyEventObservers(this, Event.Select);
		Flip(0.5f, this.selectButton, this.confirmButton);
	}

	public void Deselect()
	{
		this.kv.NotifyEventObservers(this, Event.Deselect);
		Flip(0.5f, this.confirmButton, this.selectButton);
	}

	public void Flip(float duration, BPButton buttonToHide, BPButton buttonToShow)
	{
		this.AnimateOut(buttonToHide, buttonToShow, duration/2, 0);
		this.AnimateIn(buttonToShow, duration/2, duration/2);
	}

	public virtual void AnimateIn(BPButton button, float duration, float delay = 0)
	{	
		Go.to(this.transform, duration,
			new GoTweenConfig()
			.vector3Prop("localPosition", new Vector3(0, 0, 0))
			.setEaseType(GoEaseType.QuadOut)
			.setDelay(delay)
			);
		
		Go.to(this.transform, duration,
			new GoTweenConfig()
			.vector3Prop("localScale", new Vector3(1, 1, 1))
			.setEaseType(GoEaseType.QuadOut)
			.setDelay(delay)
			.onComplete( _ => {

			})
			);
	}
	
	public virtual void AnimateOut(BPButton buttonToHide, BPButton buttonToShow, float duration, float delay = 0)
	{
		Go.to(this.transform, duration,
			new GoTweenConfig().vector3Prop("localPosition", new Vector3(this.backgroundRadius*AnimationOffsetRatioX, -this.backgroundRadius/2, 0))
			.setEaseType(GoEaseType.QuadIn)
			.setDelay(delay)
			);

		// Flattens y almost to zero and narrows x by twice the x offset relative to the hidden
		// button's Renderer width. A radius of 100 and a width of 200 give an x scale of 0.8 while
		// the transform moves to (20, -50).
		Go.to(this.transform, duration,
			  new GoTweenConfig().vector3Prop("localScale", new Vector3(1-2*this.backgroundRadius*AnimationOffsetRatioX/
			                (buttonToHide.GetComponent<Renderer>().bounds.size.x), 0.00001f, 1))
			  .setEaseType(GoEaseType.QuadIn)
			  .setDelay(delay)
			  .onComplete( _ => {
				  buttonToHide.gameObject.SetActive(false);
				  buttonToShow.gameObject.SetActive(true);
			  })
			  );
	}
}
