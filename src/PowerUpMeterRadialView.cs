/*
 * Radial power-up meter button. A level change sets a new fill target that Update eases toward
 * over time. A stage change shows or hides the meter and rebuilds divider marks around the circle.
 * Clicking uses the power-up unless the game auto-uses it; in that case, every level change tries
 * to use it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Velrilix.Framework.Animation;

public class PowerUpMeterRadialView : ButtonDelegate
{
	private const float VALUESCALE = 1.5f;

	public Image RadialFill;
	public GameObject RadialDivider;
	public AnimationCurve LerpEasing;

	private float targetValue;
	private float previousValue;
	private float valueCounter;

	private List<GameObject> dividers = new List<GameObject>();	


	void Start()
	{
		GameController.KV().AddValueObserver (GameData.KV.PowerUpMeterLevel, PowerUpMeterLevelChanged, false);
		GameController.KV().AddValueObserver (GameData.KV.StageKey, StageKeyHasChanged, true);
	}

	void OnDestroy ()
	{
		GameController.KV().RemoveValueObserver(GameData.KV.PowerUpMeterLevel, PowerUpMeterLevelChanged);
		GameController.KV().RemoveValueObserver(GameData.KV.StageKey, StageKeyHasChanged);
	}
	
	void Update()
	{
		// valueCounter grows 1.5 per second from 0 after each level change, so the curve's 0-to-1
		// input range is covered in about 0.67 seconds.
		valueCounter += Time.deltaTime * VALUESCALE;		
		// LerpUnclamped lets a curve value above 1 push the fill past the target.
		RadialFill.fillAmount = Mathf.LerpUnclamped (previousValue, targetValue, LerpEasing.Evaluate (valueCounter));
	}

	public void SetVisualUses()
	{
		//Clears any previously made uses
		foreach (GameObject go in dividers) {
			Destroy(go);
		}
		dividers.Clear();
		//Generates objects based on uses
		for(float i = 0; i < GameController.CurrentStage().powerupCallInterval; i++)
		{
			GameObject newDiv = GameObject.Instantiate(RadialDivider) as GameObject;
			newDiv.transform.SetParent(RadialDivider.transform.parent, false);
			newDiv.transform.Rotate( new Vector3(0, 0, Mathf.Lerp(0, 360, i/GameController.CurrentStage().powerupCallInterval)));
			dividers.Add(newDiv);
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
		
		// The old target becomes the start point, so a new change eases from where the last change
		// was aimed, not from the currently displayed fill.
		previousValue = targetValue;
		targetValue = value;
		valueCounter = 0;
		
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
			SetVisualUses();
		}
	}
}
