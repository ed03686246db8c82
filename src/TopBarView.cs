using UnityEngine;
using UnityEngine.UI;

public class TopBarView : BPBehaviour 
{
	#region Members
	// Constant parameters
	private const float AnimationOffsetRatioX = 0.2f;
	private const float AnimationOffsetRatioY = 0.05f;
	protected const float AnimationAlpha = 0.2f;

	// Unity set variables
	public GameObject background;
	public GameObject mask;
	#endregion

	#region Proptery
	// Internal depedencies
	public string prefab;
	#endregion

	#region Methods
	public void Configure(string prefab)
	{
		this.prefab = prefab;
	}

	public virtual void AnimateIn(float duration, float delay = 0f)
	{
		// Animate the color to smooth transition. It creates a fake fade-in animation

		// Transparent window

		background.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, AnimationAlpha);
		Go.to(background.GetComponent<Image>(), duration, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.QuadOut).setDelay(delay));
	
		// Animate its position
		Go.to(transform, duration, new GoTweenConfig().vector3Prop("localPosition", new Vector3(0.0f, 0.0f, 0.0f)).setEaseType(GoEaseType.QuadOut).setDelay(delay));

		// Animate its scale
		transform.localScale = new Vector3(1.0f, 0.00001f, 1.0f);
		Go.to(transform, duration, new GoTweenConfig().vector3Prop("localScale", new Vector3(1.0f, 1.0f, 1.0f)).setEaseType(GoEaseType.QuadOut).setDelay(delay));
	}

	public virtual void AnimateOut(float duration, float delay = 0f)
	{
		// Animate the color to smooth transition. It creates a fake fade-out animation
		// Transparent window
		Go.to(background.GetComponent<Image>(), duration, new GoTweenConfig().colorProp("color", new Color(1.0f, 1.0f, 1.0f, AnimationAlpha)).setEaseType(GoEaseType.QuadIn).setDelay(delay));
						
		// Animate its scale
		Go.to(transform, duration, new GoTweenConfig().vector3Prop("localScale", new Vector3(1.0f, 0.00001f, 1.0f)).setEaseType(GoEaseType.QuadIn).setDelay(delay).onComplete( _ => NotifyAndDestroy.Object(gameObject)));
	}
	#endregion
}
