/*
 * Shows the countdown to the next round, driven by the GameTime value in the controller's
 * key-value store rather than by Update. Start clears the label and subscribes GameTimeChanged,
 * and OnDestroyNotification removes that subscription. Each change turns negative game time into
 * whole seconds left and updates the label. It also logs the first wait time and plays countdown
 * sounds for the last five seconds and at zero.
 */
using UnityEngine;

public class TBRoundStartView : TopBarView 
{
	public BPText label;
	
	private int lastCountdownNumber = -1;
	private Color baseLabelColor;
	
	private void Awake()
	{
		// Seeding with minGameTime makes the first countdown that differs from it count as the
		// start of the wait, which is then logged as WaitTime.
		lastCountdownNumber = (int)BingoPop.Instance.gameController.data.minGameTime;
		baseLabelColor = label.GetTextComponent().color;
	}
	
	private void Start()
	{
		label.SetText("");
		GameController.KV().AddValueObserver<float>(GameData.KV.GameTime, GameTimeChanged, true);
    }

    public override void OnDestroyNotification()
    {
		// When BingoPop.Instance is already gone during teardown, the observer is not removed.
		if (BingoPop.Instance != null)
		{
			GameController.KV().RemoveValueObserver<float>(GameData.KV.GameTime, GameTimeChanged);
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

    public void GameTimeChanged(object sender, object key, float time, float lastTime)
    {
	    if (GameController.GetGameState() == GameData.State.None)	// No game going. Blank countdown text.
	    {
	    	label.SetText("");
	    	return;
	    }

        // Game time is negative before a round, so -time is the remaining wait. A time of -3.2
        // gives 4, and any time at or above 0 gives 0.
        int countdown = Mathf.CeilToInt(Mathf.Max(-time, 0.0f));        
        if (lastCountdownNumber != countdown)
        {
            // Reset the wait time
            if (lastCountdownNumber == BingoPop.Instance.gameController.data.minGameTime)
            {
                BingoPop.Instance.gameController.data.log.WaitTime = countdown;
            }

            label.SetText(LM.FixArabic(string.Format(LM.TextRoman("BP#NEXT ROUND IN 0:{0:D2}"), countdown)));

            // Audio
            if (countdown == 0)
            {
		        BingoPop.Instance.audioManager.PlaySound("Audio/Game/Countdown/default/roundBegins");
		        BingoPop.Instance.audioManager.PlaySound(GameController.CurrentStage().GetRoundStartSound());
            }
            else if (countdown <= 5)
            {
                BingoPop.Instance.audioManager.PlaySound(GameController.CurrentStage().GetCountDownSoundPath());
            }
            if (countdown != -BingoPop.Instance.gameController.data.minGameTime)
            {
                lastCountdownNumber = countdown;
            }
        }
    }
}
