/*
 * Top-bar warning that the current winnings will be lost. The localised message is set once in
 * Awake, and the label fade is layered on the base AnimateIn and AnimateOut.
 */
using UnityEngine;

public class TBQuitView : TopBarView
{
	public BPText label;
	public GameObject buttonAnchor;

	private Color baseLabelColor;
	
	private void Awake()
	{
		// The colour is captured before any animation changes its alpha, so it is the colour the
		// fade returns to.
		baseLabelColor = label.GetTextComponent().color;
		label.SetText(LM.Text("BP#Your current winnings\\nwill be lost!", string.Empty), true);
	}
	
	public override void AnimateIn(float duration, float delay = 0.0f)
	{
		// Alpha is dropped first so the tween has a visible rise back to the stored colour.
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
