/*
 * Shows a top-bar countdown to the end of the extra-calls period, with a label that fades in step
 * with the base bar animation. Each frame, Update reads the game logic's extraCallsEndTime and
 * rounds the remaining seconds up. It rewrites the label only when that whole number changes.
 */
using UnityEngine;

public class TBExtraCallsView : TopBarView 
{
	public BPText label;
	public GameObject button;

	private Color baseLabelColor;
	/// <summary>
	/// Starts at -1, which no clamped countdown can equal, so the first Update with a live logic
	/// object always sets the label.
	/// </summary>
	private int lastCountDown = -1;
	
	private void Awake()
	{
		baseLabelColor = label.GetTextComponent().color;
	}

	public void Update()
	{
		if (BingoPop.Instance.gameController != null && BingoPop.Instance.gameController.logic != null)
		{
			float timeUntilEnd = BingoPop.Instance.gameController.logic.extraCallsEndTime - Time.time;
			// Example: 2.3 s left shows 3, and an end time already passed shows 0.
			int countDown = Mathf.CeilToInt(Mathf.Max(timeUntilEnd, 0f));
			if (lastCountDown != countDown)
			{				
				lastCountDown = countDown;
				label.SetText(LM.FixArabic(string.Format(LM.TextRoman("BP#ROUND ENDS IN 0:{0:D2}"), countDown)));
			}
		}
	}
	
	public override void AnimateIn(float duration, float delay = 0.0f)
	{
		label.GetTextComponent().color = new Color(baseLabelColor.r, baseLabelColor.g, baseLabelColor.b, TopBarView.AnimationAlpha);
		Go.to(label.GetTextComponent(), duration, new GoTweenConfig().colorProp("color", baseLabelColor).setEaseType(GoEaseType.QuadOut).setDelay(delay));
		base.AnimateIn(duration, delay);
	}

	public override void AnimateOut(float duration, float delay)
	{
		Go.to(label.GetTextComponent(), duration, new GoTweenConfig().colorProp("color", new Color(baseLabelColor.r, baseLabelColor.g, baseLabelColor.b, TopBarView.AnimationAlpha)).setEaseType(GoEaseType.QuadIn).setDelay(delay));
		base.AnimateOut(duration, delay);
	}
}
