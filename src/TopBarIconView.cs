using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class is used as a component to set the sprite of instantiated icons in the top bar.
/// It also does the scaling in and out animation for them as well as DTL-ing when done.
/// </summary>
[RequireComponent(typeof(Image))]
public class TopBarIconView : MonoBehaviour 
{
	private string spritePath;
	public string sprite
	{
		get
		{
			return spritePath;
		}
		set
		{
			spritePath = value;

			// Set the Sprite
			GetComponent<Image>().sprite = Resources.Load<Sprite>(value);
		}
	}

	public void AnimateIn(float duration, float delay = 0f)
	{
		// Start at the smallest possible scale
		transform.localScale = new Vector3(0.00001f, 0.00001f, 1f);

		// The overshoot scale lasts 80% of the total animation time
		// Then scale the icon to 1:1 until the total duration is completed
		GoTweenChain tweenChain = new GoTweenChain();
		if (delay > 0f)
		{
			tweenChain.appendDelay(delay);
		}

		float dynamicDuration = duration * 0.8f;
		tweenChain.append(new GoTween(transform, dynamicDuration, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(1.1f)));
		dynamicDuration = duration * 0.2f;
		tweenChain.append(new GoTween(transform, dynamicDuration, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(1f)));
		tweenChain.play();
	}

	public void AnimateOut(float duration, float delay = 0f)
	{
		// The overshoot scale lasts 20% of the total animation time
		// Then decrease its scale to 0 during the remaining duration
		GoTweenChain tweenChain = new GoTweenChain();
		if (delay > 0f)
		{
			tweenChain.appendDelay(delay);
		}
		
		float dynamicDuration = duration * 0.2f;
		tweenChain.append(new GoTween(transform, dynamicDuration, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(1.1f)));
		dynamicDuration = duration * 0.8f;
		tweenChain.append(new GoTween(transform, dynamicDuration, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(0.00001f)));		
		tweenChain.setOnCompleteHandler( _ => NotifyAndDestroy.Object(gameObject));
		tweenChain.play();
	}
}
