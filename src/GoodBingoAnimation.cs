/*
 * Plays the "good bingo" badge: the backdrop fades in, the circle spins, and the label pops in
 * scale. If a top-three rank is given, a medal then flips in to replace the circle and label. A
 * medal queued while the object is inactive waits until Awake and is then timed from the start of
 * the intro.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoodBingoAnimation : MonoBehaviour
{
	public GameObject circle;

	public GameObject label;

	public GameObject medal;

	private float fadeInDuration = 0.1f;

	private float spinDuration = 0.9f;

	private float scaleDuration1 = 0.6f;

	private float scaleDuration2 = 0.3f;

	private float scaleDuration3 = 0.3f;

	private float medalDuration = 0.2f;

	/// <summary>
	/// This is the wait before the medal flip, measured from the start of the intro. The label's
	/// scale chain alone takes 0.6 + 0.3 + 0.3 = 1.2 s.
	/// </summary>
	private float animateInDuration = 1.7f;

	private float animationStartTime;

	private GoTweenChain chain;

	private bool medalAnimationQueued;

	private void Awake()
	{
		medal.SetActive(value: false);
		Image component = base.gameObject.GetComponent<Image>();
		component.color = Color.clear;
		Go.to(component, fadeInDuration, new GoTweenConfig().colorProp("color", Color.white));
		circle.transform.rotation = RotationHelper.zRotation(179f);
		Go.to(circle.transform, spinDuration, new GoTweenConfig().setEaseType(GoEaseType.QuintOut).localRotation(Vector3.zero));
		label.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
		chain = new GoTweenChain();
		chain.append(new GoTween(label.transform, scaleDuration1, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(1.05f)));
		chain.append(new GoTween(label.transform, scaleDuration2, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(0.95f)));
		chain.append(new GoTween(label.transform, scaleDuration3, new GoTweenConfig().setEaseType(GoEaseType.Linear).scale(1f)));
		chain.play();
		// The start time is recorded before any queued medal is prepared, because
		// PrepareMedalAnimation measures its delay from it.
		animationStartTime = Time.realtimeSinceStartup;
		if (medalAnimationQueued)
		{
			PrepareMedalAnimation();
		}
	}

	private void OnDestroy()
	{
		AnimationHelper.StopAnimation(chain);
	}

	private void PlayMedalAnimation()
	{
		medal.SetActive(value: true);
		float p = 0.3f;
		// The flip: the circle and label squash to a near-zero width and darken to 0.3 grey over
		// medalDuration. The medal waits that same duration, then widens from near zero and
		// brightens, so it appears as the others vanish.
		medal.transform.localScale = new Vector3(1E-07f, 1f, 1f);
		Go.to(medal.transform, medalDuration, new GoTweenConfig().setEaseType(GoEaseType.QuadOut).scale(new Vector3(1f, 1f, 1f)).setDelay(medalDuration));
		medal.GetComponent<Image>().color = new Color(p, p, p);
		Go.to(medal.GetComponent<Image>(), medalDuration, new GoTweenConfig().colorProp("color", Color.white).setEaseType(GoEaseType.QuadOut).setDelay(medalDuration));
		circle.transform.scaleTo(medalDuration, new Vector3(1E-07f, 1f, 1f)).easeType = GoEaseType.QuadIn;
		Go.to(circle.GetComponent<Image>(), medalDuration, new GoTweenConfig().colorProp("color", new Color(p, p, p)).setEaseType(GoEaseType.QuadIn));
		label.transform.scaleTo(medalDuration, new Vector3(1E-07f, 1f, 1f)).easeType = GoEaseType.QuadIn;
		Go.to(label.GetComponent<Image>(), medalDuration, new GoTweenConfig().colorProp("color", new Color(p, p, p)).setEaseType(GoEaseType.QuadIn));
	}

	public void QueueMedalAnimation(int rank)
	{
		string text = string.Empty;
		// Only ranks 1 to 3 have a medal sprite. Any other rank returns with nothing queued.
		switch (rank)
		{
		case 1:
			text = "Sprites/Stages/Themes/default/bingoTopBingo1";
			break;
		case 2:
			text = "Sprites/Stages/Themes/default/bingoTopBingo2";
			break;
		case 3:
			text = "Sprites/Stages/Themes/default/bingoTopBingo3";
			break;
		default:
			return;
		}
		medal.GetComponent<BPDynamicImage>().SetBaseSprite(text);
		if (base.gameObject.activeInHierarchy)
		{
			PrepareMedalAnimation();
		}
		else
		{
			medalAnimationQueued = true;
		}
	}

	private void PrepareMedalAnimation()
	{
		// The remaining intro time is computed here. A medal queued 0.5 s after the intro started
		// waits 1.7 − 0.5 = 1.2 s, and one queued after 1.7 s plays at once.
		float delay = animationStartTime + animateInDuration - Time.realtimeSinceStartup;
		if (delay <= 0f)
		{
			PlayMedalAnimation();
		}
		else
		{
			// Invoke looks the method up by name, so renaming PlayMedalAnimation means changing
			// this string too.
			Invoke("PlayMedalAnimation", delay);
		}
	}
}
