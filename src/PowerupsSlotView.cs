/*
 * Window for the powerup slot machine on a stage. It lists the stage's powerups, spins its reels
 * to pick powerups by per-reel weights, and charges cash for each spin. Each spin's result is
 * saved in PlayerPrefs under a key for the stage, so reopening the window restores the reels.
 * Pressing play clears that saved result. Pressing play puts the selected powerups' inventory keys
 * in the shared GameData and continues the game flow; closing without playing sends the flow back
 * to step 0. Update drives the reels every frame, enables the spin button again once all reels
 * have stopped, and plays random shine animations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PowerupsSlotView : WindowController
{
	public static string PowerupsSlotViewPrefab = "Prefabs/LobbyView/HighStakes/PowerupsSlotView";

	public GameObject powerupSimpleListItemPrefab;
	public RectTransform powerupList;

	public StageData stageData;
	public Dictionary<string, PowerUpData> powerupDict = new Dictionary<string, PowerUpData>();

	public BPText playCost;
	public BPText spinCost;
	public PowerupsSlotReel[] powerupSlotReels;
	public List<AudioClip> spinButtonSound;
	public AudioClip winMoreSound;
	public AudioClip winLessSound;
	public List<AudioClip> slotStopSpinningSounds;

	public BPButton spinButton;

	public GameObject coinHudView;
	public BPText messageText;

	/// <summary>
	/// Time.time when the next random shine may play.
	/// </summary>
	float nextShineTime = 0f;

	/// <summary>
	/// Range in seconds for the delay before the next shine.
	/// </summary>
	float shineIntervalMin = 2f;
	float shineIntervalMax = 8f;

	private GameData gameData;

	/// <summary>
	/// Set only by PlayButtonClicked; HideComplete reads and clears it to choose which step the
	/// game flow takes next.
	/// </summary>
	private bool pendingContinueGame = false;

	new public static WindowController InstantiateWindowView()
	{
		var mStageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(Singleton<BingoPop>.Instance.lobbyController.currentStageKey);
		var theme = HighStakesBuyPowerupsView.GetWindowThemeBasedOnGameSceneID();
		var instance = (PowerupsSlotView)InstantiateWindowView(PowerupsSlotViewPrefab, ViewDescriptionHelper.GetView("PowerupsSlotView"),
			Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud(), theme);
		// HideComplete runs through hideObservers whenever the window hides, whether by play or by
		// close.
		instance.hideObservers += instance.HideComplete;
		// stageData and gameData must be set before Initialize and UpdateTotalCostDisplay, which
		// both read them.
		instance.stageData = mStageData;
		instance.gameData = Singleton<BingoPop>.Instance.gameController.data;
		instance.view.SetBackButtonAsCloseButton();
		instance.Initialize();
		// In the lobby, the coin HUD is hidden and the overlay is forced on; in a room, the coin
		// HUD is shown.
		if (Singleton<BingoPop>.Instance.viewStackController.CurrentView.gameSceneID == UserController.GameSceneState.LobbyView)
		{
			instance.coinHudView.SetActive(false);
			instance.showOverlay = DialogController.ConditionalBool.True;
		}
		else // this means its in room
		{
			instance.coinHudView.SetActive(true);
		}

		instance.UpdateTotalCostDisplay();
		instance.SetupImagesAndFontsByWindowTheme();
		return instance;
	}

	public void SetupImagesAndFontsByWindowTheme()
	{
		//Load colors
		if (this.windowtheme == WindowView.WindowTheme.HighStakes)
		{
			// Picks one of two message text colours by theme.
			messageText.SetColor(ColorHelper.HexToRGB("#FDD19E"));
		}
		else
		{
			messageText.SetColor(ColorHelper.HexToRGB("#5C3620FF"));
		}
	}

	void Initialize()
	{

		// The catalogue includes powerups with zero quantity, so every reel entry can be resolved
		// by id. Dictionary.Add throws on a duplicate id.
		List<PowerUpData> catalogue = Singleton<BingoPop>.Instance.itemCatalogue.PowerUpsIncludingZeroQuantity();
		foreach (var data in catalogue)
		{
			powerupDict.Add(data.Id(), data);
		}

		foreach (var reel in stageData.powerupSlotData.powerupSlotReelData)
		{
			// Adds one list entry per reel data record, placed under powerupList without keeping
			// world position.
			var smallItem = GameObject.Instantiate(powerupSimpleListItemPrefab).GetComponent<PowerupSimpleListItem>();
			smallItem.GetRectTransform().SetParent(powerupList, false);

			//Probably will not be null, as catalog should have the same powerups
			if (powerupDict.ContainsKey(reel.powerupID))
			{
				// An id missing from the catalogue leaves its list entry in the prefab state.
				smallItem.Initialize(powerupDict[reel.powerupID].Image(), powerupDict[reel.powerupID].InventoryKey(), powerupDict[reel.powerupID].Description(true), String.Empty);
			}
		}

		for (int i = 0; i < powerupSlotReels.Length; i++)
		{
			powerupSlotReels[i].Initialize(this);
		}

		RestorePreviousSpin();
		// The first shine comes between 2 and 8 seconds after opening.
		nextShineTime = Time.time + UnityEngine.Random.Range(shineIntervalMin, shineIntervalMax);
	}

	public string PreviousSpinKey()
	{
		// One key per stage; for example, a stageRef "s1" gives the key "s1_powerup_slot".
		return stageData.stageRef + "_powerup_slot";
	}

	public void WritePreviousSpin(bool setToNull = false)
	{
		if (setToNull)
		{
			// An empty string, rather than a deleted key, marks that nothing is saved;
			// RestorePreviousSpin skips it.
			PlayerPrefs.SetString(PreviousSpinKey(), String.Empty);
		}
		else
		{
			// Builds a bracketed, comma-separated list of reel powerup ids in reel order; for
			// example, ids a, b and c give "[a,b,c]".
			string outString = "[";
			for (int i = 0; i < powerupSlotReels.Length; i++)
			{
				outString += powerupSlotReels[i].selectedPowerUp.Id();
				if (i < powerupSlotReels.Length - 1)
				{
					outString += ",";
				}
			}
			outString += "]";
			PlayerPrefs.SetString(PreviousSpinKey(), outString);
		}
	}

	public void RestorePreviousSpin()
	{
		//make sure this is active since we repurpose it when the wheel fails to load in time
		for (int i = 0; i < powerupSlotReels.Length; i++)
		{
			// Makes each reel's door animation object active again before any restore.
			powerupSlotReels[i].doorAnimation.gameObject.SetActive(true);
		}

		string key = PreviousSpinKey();
		if (PlayerPrefs.HasKey(key) && !String.IsNullOrEmpty(PlayerPrefs.GetString(key)))
		{
			var jsonArray = JSONHelper.Parse(PlayerPrefs.GetString(key)) as List<object>;
			// A saved list is applied only if its length equals the current reel count; otherwise
			// the reels keep their defaults.
			if (jsonArray != null && jsonArray.Count == powerupSlotReels.Length)
			{
				for (int i = 0; i < powerupSlotReels.Length; i++)
				{
					// Ids are looked up in powerupDict, so Initialize must fill it before this
					// method runs.
					var reelPowerup = powerupDict[jsonArray[i].ToString()];
					powerupSlotReels[i].SetSelectedPowerUpFromPreviousSpin(reelPowerup);
					powerupSlotReels[i].SetBackgroundBasedOnRarity();
				}
			}
		}
	}

	public void HandleSpin()
	{
		// Without reel data, nothing can be chosen, so the method returns before disabling the
		// button or charging.
		if (stageData.powerupSlotData == null || stageData.powerupSlotData.powerupSlotReelData.Count == 0)
		{
			VelrilixDebug.LogError("ERROR: no powerup slot data, cannot complete spin!");
			return;
		}

		//Do not allow to press the spin button when the wheels are spinning
		for (int i = 0; i < powerupSlotReels.Length; i++)
		{
			if (powerupSlotReels[i].spinning)
			{
				return;
			}
		}
		// The button stays disabled until Update sees that no reel is spinning.
		spinButton.button.interactable = false;
		var powerups = RandomlySelectPowerupsForSpin();

		if (powerupSlotReels.Length > 0)
		{
			//audio play
			Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(spinButtonSound, "sound_effects");
		}

		for (int i = 0; i < powerupSlotReels.Length; i++)
		{
			// Every reel gets the same start time, with its own chosen powerup.
			powerupSlotReels[i].SpinButtonPressed(Time.time, powerups[i]);
		}
		// The result is saved before charging, so the selection can be restored when the window is
		// reopened.
		WritePreviousSpin();

		// Cash is charged only after the reels have started.
		ChargeForSpin();
	}

	public void HideComplete(DialogView dialog)
	{
		if (pendingContinueGame)
		{
			// The flag is cleared after use, so a later close that does not go through play falls
			// back to step 0.
			Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
			pendingContinueGame = false;
		}
		else
		{
			Singleton<BingoPop>.Instance.gameFlowController.GoToStep(0);
		}
	}

	public void PlayButtonClicked()
	{
		//ok we want to make sure this is cleared every hide event since it wont have a chance to update if they reopen it after closing
		pendingContinueGame = true;
		// A new list replaces whatever an earlier play left in gameData.
		gameData.powerupsForGame = new List<string>();
		for (int i = 0; i < powerupSlotReels.Length; i++)
		{
			// Reels with no selection add nothing, so the list can be shorter than the reel count.
			if (powerupSlotReels[i].selectedPowerUp != null)
			{
				gameData.powerupsForGame.Add(powerupSlotReels[i].selectedPowerUp.InventoryKey());
			}
		}

		Hide();

		// Clears the saved spin after playing, so the next window for this stage starts without a
		// restored result.
		WritePreviousSpin(true);
	}

	public void PlaySpinFinishSound(PowerupsSlotReel reelView)
	{
		// The win sound plays once, when the last reel stops. It is the "more" sound if any reel
		// shows an uncommon or rare powerup, and the "less" sound otherwise.
		if (reelView.reelIndex >= powerupSlotReels.Length - 1)
		{
			bool isUncommonOrRare = false;
			foreach (var reel in powerupSlotReels)
			{
				if (PowerupSimpleListItem.GetRarityString(reel.selectedPowerUp.InventoryKey()) == PowerupSimpleListItem.uncommonPowerupText ||
					PowerupSimpleListItem.GetRarityString(reel.selectedPowerUp.InventoryKey()) == PowerupSimpleListItem.rarePowerupText)
				{
					isUncommonOrRare = true;
					break;
				}
			}

			if (isUncommonOrRare)
			{
				Singleton<BingoPop>.Instance.audioManager.PlaySound(winMoreSound, "sound_effects");
			}
			else
			{
				Singleton<BingoPop>.Instance.audioManager.PlaySound(winLessSound, "sound_effects");
			}
		}
		// The stop sound plays for every reel, including the last.
		Singleton<BingoPop>.Instance.audioManager.PlayRandomSound(slotStopSpinningSounds, "sound_effects");
	}

	void HandleRandomSparkle()
	{
		if (Time.time > nextShineTime)
		{
			// Reschedules first, then plays one animator chosen at random from all reels' shines;
			// the int Random.Range excludes its upper bound.
			nextShineTime = Time.time + UnityEngine.Random.Range(shineIntervalMin, shineIntervalMax);
			List<Animator> shineList = new List<Animator>();
			for (int i = 0; i < powerupSlotReels.Length; i++)
			{
				shineList.AddRange(powerupSlotReels[i].shines);
			}
			int randomIndex = UnityEngine.Random.Range(0, shineList.Count);
			shineList[randomIndex].Play("Shine");
		}
	}

	void Update()
	{
		HandleRandomSparkle();

		bool stillSpinning = false;
		for (int i = 0; i < powerupSlotReels.Length; i++)
		{
			// Every reel is advanced each frame with the same Time.time, whether or not it is
			// still spinning.
			powerupSlotReels[i].UpdateSpin(Time.time);
			if (powerupSlotReels[i].spinning)
				stillSpinning = true;
		}

		if (!stillSpinning)
		{
			//Make sure the flag will only be false when all the reels stopped
			spinButton.button.interactable = true;
		}
	}


	private PowerUpData[] RandomlySelectPowerupsForSpin()
	{
		var slotData = stageData.powerupSlotData.powerupSlotReelData;

		// Draws one weighted pick per reel, each using that reel's own probability field over the
		// same reel data list.
		PowerupSlotReelData[] powerupsForSpin = new PowerupSlotReelData[3];
		ListHelper.TrySelectRandomWeighted(slotData, slotReelData => slotReelData.reel1Probability, out powerupsForSpin[0]);
		ListHelper.TrySelectRandomWeighted(slotData, slotReelData => slotReelData.reel2Probability, out powerupsForSpin[1]);
		ListHelper.TrySelectRandomWeighted(slotData, slotReelData => slotReelData.reel3Probability, out powerupsForSpin[2]);

		PowerUpData[] powerups = new PowerUpData[3];
		for (int i = 0; i < 3; i++)
		{
			// Maps each picked reel record to its catalogue powerup by id.
			powerups[i] = powerupDict[powerupsForSpin[i].powerupID];
		}

		return powerups;
	}

	private void ChargeForSpin()
	{
		int spinCost = stageData.powerupSlotCost;
		// Passing the cost as a negative amount takes it from cash; for example, a cost of 50
		// posts -50 with the stage reference.
		Singleton<BingoPop>.Instance.userController.Inventory.Transaction("cash", -spinCost, "powerup_slot", stageData.stageRef);
	}

	void UpdateTotalCostDisplay()
	{
		// Shows the total cherry cost that GameData works out for this stage.
		this.playCost.SetText(this.gameData.TotalCherryCost(stageData).ToString(), false, false);
	}
}
