/*
 * Liquid-style power-up meter button. It tweens a scrolling liquid to a height proportional to the
 * meter level, plays fill or ready sounds, and shows the full-meter effects at level 1. Its tint
 * is set each time it is enabled, and stage changes show it only when the stage mode has
 * power-ups. When the game auto-uses power-ups, each level change tries to use one instead of
 * waiting for a click.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpMeterView : ButtonDelegate
{

	public GameObject fullEffectStarburst;
	public GameObject fullEffectGlow;
	public RectTransform liquidScroll;
	public float fillHeight;
    public Image FullStarBurstImage;
    public Image FullGlowImage;
    public Image LiquidTopImage;
    public Image LiquidBodyImage;
    public Image PowerupCover;
    private GoTween liquidTween;

    void Start()
	{
		GameController.KV().AddValueObserver (GameData.KV.PowerUpMeterLevel, PowerUpMeterLevelChanged, false);
		GameController.KV().AddValueObserver (GameData.KV.StageKey, StageKeyHasChanged, true);
	}
    void OnEnable()
    {
        // stage26 gets a red liquid and red effects with the cover made transparent; every other
        // stage resets these to white.
        if (GameController.CurrentStage().stageRef == "stage26")
        {
            Color newColor = new Color(1f, 0f, 0);
            PowerupCover.color = Color.clear;
            FullStarBurstImage.color = newColor;
            FullGlowImage.color = newColor;
            LiquidTopImage.color = newColor;
            LiquidBodyImage.color = newColor;
        }
        else
        {
            PowerupCover.color = Color.white;
            FullStarBurstImage.color = Color.white;
            FullGlowImage.color = Color.white;
            LiquidTopImage.color = Color.white;
            LiquidBodyImage.color = Color.white;
        }
    }
	void OnDestroy ()
	{
		if (Singleton<BingoPop>.Instance != null) {
			GameController.KV().RemoveValueObserver(GameData.KV.PowerUpMeterLevel, PowerUpMeterLevelChanged);
			GameController.KV().RemoveValueObserver(GameData.KV.StageKey, StageKeyHasChanged);
		}
	}

	protected virtual void UsePowerup()
	{
		if (Singleton<BingoPop>.Instance.gameController.ActivatePowerUp()) {
			Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Game/PowerUpMeter/powerMeterActivated", "sound_effects");
			Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.UsedPowerup, true);
		}
	}

	public override void OnClick()
	{
		if (! Singleton<BingoPop>.Instance.gameController.data.autoUsePowerup) {
			UsePowerup ();
		}
	}


	public void PowerUpMeterLevelChanged(object sender, object key, float value, float oldValue)
	{
		if (enabled == false)
			return;

		// Sounds play only on increases. Reaching exactly 1 plays the ready sound. Outside the two
		// high-stakes mode keys, a rise larger than 0.11 plays the bigger fill sound and any
		// smaller rise plays the small one. Example: 0.2 to 0.4 plays the bigger sound, 0.2 to 0.3
		// the small one.
		if (value > oldValue) {
			if(value == 1)
			{
				Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Game/PowerUpMeter/powerMeterReady", "sound_effects");
			}
			else if(GameController.CurrentStage().modeKey != "high_stakes" &&
				    GameController.CurrentStage().modeKey != "free_high_stakes")
			{
				if (value - oldValue > 0.11f)
		        {
			      Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Game/PowerUpMeter/powerMeterFill", "sound_effects");
		        }
		        else
		        {
			      Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Game/PowerUpMeter/powerMeterFillSmall", "sound_effects");
		        }
		    }
        }
		
		fullEffectStarburst.SetActive (value == 1);
		fullEffectGlow.SetActive (value == 1);

		// Destroying the running tween first keeps two tweens from driving the same position when
		// levels change quickly.
		if (liquidTween != null) {
			liquidTween.destroy();
		}

		// The target y is level times fillHeight: with fillHeight 200 and level 0.5, the liquid
		// moves to 100 over 0.2 seconds.
		liquidTween = liquidScroll.anchoredPositionTo(0.2f, new Vector3 (0, value * fillHeight));

		if (Singleton<BingoPop>.Instance.gameController.data.autoUsePowerup) {
			UsePowerup();
		}
	}

	public void StageKeyHasChanged(object sender, object key, string value, string oldValue)
	{		
		if (!GameController.CurrentStage().Mode().HasPowerups()) {
			gameObject.SetActive(false);
		} else {
			gameObject.SetActive(true);
		}
	}
}
