/*
 * Shows the selected power-up and, when the meter fills, runs a slot-style spin through random
 * inventory power-ups before settling on the selection. The meter observer starts the spin on the
 * change to exactly 1 and cancels it if the level drops. Each call to OnSpinAnimationIteration
 * moves the current sprite to the duplicate and picks a new random one; after SPINS calls,
 * OnSpinAnimationFinish shows the selected power-up. A selection change during a spin is stored
 * and applied when the spin finishes.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectedPowerUpView : MonoBehaviour
{
	private const int SPINS = 12;
	private const string STORE_ICON = "Sprites/Icons/iconStore";

	public CallRunwayView callRunway;
	public Animator animator;
	public BPDynamicImage powerUpSprite;
	public BPDynamicImage duplicateSprite;
	public BPText quantityText;
	public RectTransform slider;

	private PowerUpData selectedPowerUp;
	private int spinCount;
	private bool isSpinning;

	void Start()
	{		
		GameController.KV().AddValueObserver (GameData.KV.SelectedPowerUp, OnSelectedPowerUpChanged, true);
		GameController.KV().AddValueObserver (GameData.KV.PowerUpMeterLevel, OnPowerUpMeterLevelChanged, true);
	}

	void OnDestroy()
	{
		if(Singleton<BingoPop>.Instance != null) {
			GameController.KV().RemoveValueObserver(GameData.KV.SelectedPowerUp, OnSelectedPowerUpChanged);
			GameController.KV().RemoveValueObserver(GameData.KV.PowerUpMeterLevel, OnPowerUpMeterLevelChanged);
		}
	}

	void OnDisable()
	{
		if(Singleton<BingoPop>.Instance != null) {
			Singleton<BingoPop>.Instance.tutorialController.RemoveArrows(TutorialController.TutorialStep.UsedPowerup);
		}
	}

	void OnSelectedPowerUpChanged(object sender, object key, PowerUpData data, PowerUpData oldData)
	{
        selectedPowerUp = data;
        // During a spin only the stored selection changes; the sprite is updated when the spin
        // ends.
        if(!isSpinning && selectedPowerUp != null)
        {
            powerUpSprite.SetBaseSprite(PowerUpSpritePath(selectedPowerUp));
        }

        // Example: a quantity of 3 shows x3, and no selection shows empty text.
        quantityText.SetText((data == null ? string.Empty : "x" + data.Quantity().ToString()), false, false);
	}

	void OnPowerUpMeterLevelChanged (object sender, object key, float level, float oldLevel)
	{
		quantityText.gameObject.SetActive(level == 1f);
		if (level == 1f) {
			animator.SetBool("Active", true);
			// Starting only on the change to 1 keeps a repeated full level from restarting the
			// spin.
			if(oldLevel != 1f) {
				TriggerSpinAnimation();
			}
		} else {
			animator.SetBool("Active", false);
			if(isSpinning) {
               CancelSpinAnimation();
			}
		}
	}

	public void TriggerSpinAnimation()
	{
		List<PowerUpData> powerUps = Singleton<BingoPop>.Instance.userController.Inventory.GetPowerUps();
		duplicateSprite.SetBaseSprite(PowerUpSpritePath(ListHelper.SelectRandom(powerUps)));
		powerUpSprite.SetBaseSprite(PowerUpSpritePath(ListHelper.SelectRandom(powerUps)));

		isSpinning = true;
		animator.SetBool("Spin", true);
		spinCount = 0;

		if (Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.UsedPowerup) == false) {
			callRunway.ShowTutorialHelper();
		}
	}

	public void CancelSpinAnimation()
	{
		OnSpinAnimationFinish();
	}

	public void OnSpinAnimationIteration()
	{
		// Calls that arrive after the spin has finished or been cancelled are ignored.
		if(!isSpinning) {
			return;
		}

		duplicateSprite.SetBaseSprite(powerUpSprite.resourcePath);

		List<PowerUpData> powerUps = Singleton<BingoPop>.Instance.userController.Inventory.GetPowerUps();
		powerUpSprite.SetBaseSprite(PowerUpSpritePath(ListHelper.SelectRandom(powerUps)));
		this.spinCount += 1;
		// With SPINS at 12, the twelfth iteration ends the spin.
		if(spinCount >= SelectedPowerUpView.SPINS) {
			OnSpinAnimationFinish();
		}
	}

	public void OnSpinAnimationFinish()
	{
		isSpinning = false;
		animator.SetBool("Spin", false);
		// A null selection falls back to the store icon path.
		powerUpSprite.SetBaseSprite(PowerUpSpritePath(selectedPowerUp));
		slider.anchoredPosition = Vector2.zero;
	}


    string PowerUpSpritePath(PowerUpData data)
    {
        if (data == null)
        {
            return SelectedPowerUpView.STORE_ICON;
        }
        else
        {
            return data.Image();
        }
    }
}
