/*
 * A window that values every powerup in the inventory in coins and, on confirm, credits that cash
 * and debits the powerups. Afterwards it plays a coin particle burst, counts the shown total down
 * to zero and closes after 1.5 seconds. The value is worked out by CalculateTotalCoinsFromPowerups
 * when the window opens and again when the button is pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

public class PowerupConverterView : WindowController
{
	public const int CommonPowerupConversionRate = 375;
	public const int EpicPowerupConversionRate = 1641;
	/// <summary>
	/// Upper limit on a single conversion, applied after all powerups are summed.
	/// </summary>
	public static int MaxCoinsFromPowerups = 1500000;

	public static string PowerupConverterViewPrefab = "Prefabs/LobbyView/PowerupConverterView";
	
	public AnimatedCountingLabel coinQuantity;
	public List<PowerUpConverterListItem> powerupViews = new List<PowerUpConverterListItem>();
	public Button convertButton;
	public RectTransform coinsWindowIcon;
	
	public static PowerupConverterView InstantiateWindowView() 
	{
        PowerupConverterView powerupConverterIntroView = (PowerupConverterView)WindowController.InstantiateWindowView(
			PowerupConverterViewPrefab,
			ViewDescriptionHelper.GetView("PowerupConverterView"),
			Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud());

		int totalCoinsFromPowerups = CalculateTotalCoinsFromPowerups();
		powerupConverterIntroView.coinQuantity.SetCount(totalCoinsFromPowerups, false);
		
		// The convert button is enabled only when there is something to convert.
		if (totalCoinsFromPowerups > 0)
			powerupConverterIntroView.convertButton.interactable = true;
		else
			powerupConverterIntroView.convertButton.interactable = false;

		return (powerupConverterIntroView);
	}

	public void ConvertButtonPressed() {
		// The total is recomputed at press time rather than reusing the figure shown, so it
		// matches the inventory as it stands now.
		int totalCoinsFromPowerups = CalculateTotalCoinsFromPowerups();
		if (totalCoinsFromPowerups > 0) {
			Singleton<BingoPop>.Instance.userController.Inventory.Transaction("cash", totalCoinsFromPowerups, "powerup_converter", "convert_button_pressed");
			foreach (PowerUpData powerupData in Singleton<BingoPop>.Instance.userController.Inventory.GetPowerUps())
			{
				// Each powerup is debited by its own quantity negated.
				powerupData.DebitPowerUp(-powerupData.Quantity());
			}
			DoParticleAnimation(totalCoinsFromPowerups);
			coinQuantity.SetCount(0, true);
			Hide(1.5f);
			// Don't show the convert powerup help screen after this.
			PlayerPrefs.SetInt("has_converted_powerups_" + Singleton<BingoPop>.Instance.userController.id, 1);
		}

		// After the press, the icons are refreshed and the button is disabled, whether or not
		// anything was converted.
		foreach (PowerUpConverterListItem powerupView in powerupViews)
		{
			powerupView.SetSaturationOfIcon();
		}

		convertButton.interactable = false;
	}

	private void DoParticleAnimation(int totalCoinsFromPowerups) {
		GameObject ps = (GameObject)GameObject.Instantiate(Resources.Load(GameSummaryView.ParticleSystemPrefab));
		ps.transform.position = coinsWindowIcon.position;
		BPParticleWell well = ps.GetComponent<BPParticleWell>();
		// One particle per 200 coins, at most 50. For example, 3,750 coins gives 18 particles, and
		// 10,000 or more gives 50.
		well.maxParticles = Mathf.Min((int)(totalCoinsFromPowerups * 0.005f), 50);
		
		// The sprite is set whenever the load callback fires; the success flag is not checked.
		ResourceHelper.LoadSprite(GameSummaryView.ParticleSpriteCash, delegate(bool success, Sprite s)
		{
			well.particleSprite = s;
		});
	}

	/// <summary>
	/// Keys containing "rare" count at the epic rate and all others at the common rate. For
	/// example, 2 common and 1 rare give 2×375 + 1641 = 2391 coins. The sum is capped at
	/// MaxCoinsFromPowerups, which 4,000 common powerups reach exactly.
	/// </summary>
	private static int CalculateTotalCoinsFromPowerups() {
		int totalCoinsFromPowerups = 0;
		foreach (PowerUpData powerupData in Singleton<BingoPop>.Instance.userController.Inventory.GetPowerUps())
		{
			if (powerupData.InventoryKey().Contains("rare")) {
				totalCoinsFromPowerups += (powerupData.Quantity() * EpicPowerupConversionRate);

			} else {
				totalCoinsFromPowerups += (powerupData.Quantity() * CommonPowerupConversionRate);

			}
		}
		totalCoinsFromPowerups = Mathf.Min(totalCoinsFromPowerups, MaxCoinsFromPowerups);
		return totalCoinsFromPowerups;
	}
}
