/*
 * Runs the pre-round power card dialog. The static InstantiateWindowView builds the window from
 * its prefab, registers show and hide callbacks, copies stage and game data into it and, while the
 * first power card tutorial step is open, lays a touch blocker over the three spin buttons. Each
 * spin button calls HandleSpin, which draws a reward for its slot and flips the card through the
 * shared CardAnimator, and a paid reset clears the slots for new draws. PlayButtonClicked queues
 * the drawn rewards, the collectibles and a puzzle onto solitaireGameData, logs analytics and
 * plays the closing animation. HideComplete then moves the game flow to its next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PowerCardsView : WindowController
{
  private GameData gameData;
  private SolitaireGameData solitaireGameData;

	public static string PowerCardsViewPrefab = "Prefabs/PowerupCards/powerCardView";

	/// <summary>
	/// Maps the current scene to a window theme: the lobby gives Default, HighStakes and
	/// GoneFishing give their own themes, and any other scene gives Unset.
	/// </summary>
	public static WindowView.WindowTheme GetWindowThemeBasedOnGameSceneID()
	{
		if (Singleton<BingoPop>.Instance.viewStackController.CurrentView.gameSceneID == UserController.GameSceneState.LobbyView)
		return WindowView.WindowTheme.Default;

		else if (Singleton<BingoPop>.Instance.viewStackController.CurrentView.gameSceneID == UserController.GameSceneState.HighStakes)
			return WindowView.WindowTheme.HighStakes;

		else if (Singleton<BingoPop>.Instance.viewStackController.CurrentView.gameSceneID == UserController.GameSceneState.GoneFishing)
			return WindowView.WindowTheme.GoneFishing;

		return WindowView.WindowTheme.Unset;
	}

	public static WindowController InstantiateWindowView()
	{
		StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(Singleton<BingoPop>.Instance.lobbyController.currentStageKey);
		WindowView.WindowTheme windowTheme = GetWindowThemeBasedOnGameSceneID();
		PowerCardsView winView = (PowerCardsView) InstantiateWindowView(PowerCardsViewPrefab, ViewDescriptionHelper.GetView("PowerupsSlotView"), Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud(), windowTheme);
		// Callbacks are registered right after creation: HandeShowComplete reactivates the card
		// animator, and HideComplete hands control to the next game flow step.
		winView.showObservers += winView.HandeShowComplete;
		winView.hideObservers += winView.HideComplete;

	  // These fields must be set before the steps below, because ChargeForGame and every later
	  // spin read stageData and solitaireGameData from them.
	  winView.stageData = stageData;
	  winView.gameData = Singleton<BingoPop>.Instance.gameController.data;
	  winView.solitaireGameData = Singleton<BingoPop>.Instance.gameController.solitaireGameData;

		winView.view.SetBackButtonAsCloseButton();
	  winView.Initialize();

	  if (Singleton<BingoPop>.Instance.viewStackController.CurrentView.gameSceneID == UserController.GameSceneState.LobbyView)
		  winView.showOverlay = DialogController.ConditionalBool.True;

    // The card animator stays inactive until the show transition completes, so no card animation
    // runs while the window is still opening.
    winView.CardAnimator.gameObject.SetActive(false);

	  //Because all new games would reset the powerupcards/solitaireGameData need to know if did earn and Play Button clicked - reset to 0 upon new game
	  PlayerPrefs.SetInt("did_finish_round", 0);

    NewGameMaster.ChargeForGame(winView.stageData , winView.gameData);

    winView.view.transform.SetAsLastSibling();

	  // Reset stays disabled until a card has been spun, since HandleSpin is what turns it back
	  // on.
	  winView.resetPowerupsButton.interactable = false;

	  // Until the first power card tutorial step is done, a touch blocker is parented to the
	  // current view's canvas and given the spin buttons' rects; this needs spinButtons to hold at
	  // least three entries.
	  if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.ClickedPowerupCard1))
	  {
	    GameObject tutorialTouchBlock = Instantiate(Resources.Load<GameObject>(PowerCardTutorialTouchBlocker.tutorialTouchBlockPrefabPath));
	    var tutorialTouchBlocker = tutorialTouchBlock.GetComponent<PowerCardTutorialTouchBlocker>();
	    Canvas windowCanvas = Singleton<BingoPop>.Instance.viewStackController.CurrentView.GetCanvas();
	    tutorialTouchBlocker.Initialize(windowCanvas);
	    tutorialTouchBlocker.powerupSpinButton1 = winView.spinButtons[0].GetRectTransform();
	    tutorialTouchBlocker.powerupSpinButton2 = winView.spinButtons[1].GetRectTransform();
	    tutorialTouchBlocker.powerupSpinButton3 = winView.spinButtons[2].GetRectTransform();
	    tutorialTouchBlocker.powerCardsView = winView;
	    tutorialTouchBlock.transform.SetParent(windowCanvas.transform, false);
	  }

		return winView;
	}

  public PowerupCardReel[] powerupCardReels;
  public Button[] spinButtons;
  public Button resetPowerupsButton;

  public Dictionary<string, PowerUpData> powerupDict = new Dictionary<string, PowerUpData>();

  public StageData stageData;

  private GameObject tutorialArrow;

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Arrows are removed only while BingoPop still exists and an arrow reference is held, and
		// clearing the field stops a second removal.
		if (Singleton<BingoPop>.Instance != null && tutorialArrow != null)
		{
			Singleton<BingoPop>.Instance.tutorialController.RemoveArrows(TutorialController.TutorialStep.ClickedPowerupCardArrow);
			tutorialArrow = null;
		}
	}

    int powerupCost;

  void Initialize()
  {
  }

  public bool showComplete = false;

  public void HandeShowComplete(DialogView dialog)
  {
    CardAnimator.gameObject.SetActive(true);
    showComplete = true;
  }

  public void SetSpinButtonEnabled(Button spinButton, bool enabled)
  {
    spinButton.interactable = enabled;
  }

  public void HideComplete(DialogView dialog)
  {
    Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
  }

  public void PlayButtonClicked()
  {
    gameData.powerupsForGame = new List<string>();

    bool haveAnyPowerups = false;
    // Each drawn slot queues its reward onto solitaireGameData, and undrawn slots keep a null
    // powerupData and are skipped, so zero to three rewards are queued.
    for (int i = 0; i < powerupCardReels.Length; i++)
    {
      if (powerupCardReels[i].powerupData != null)
      {
        solitaireGameData.AddRewardToBePlacedOnCard(powerupCardReels[i].powerupData);
       haveAnyPowerups = true;
      }

    }

    // Collectibles and the puzzle are queued after the power cards, whether or not any card was
    // drawn.
    AddCollectiblesToCards();
    AddPuzzlesToCards();

      for (int i = 0; i < gameData.powerupsForGame.Count; i++)
        gameData.log.powerupsGeneralLog.AddPowerup(i, gameData.powerupsForGame[i]);

    LogPlayButtonClicked();
    // Layer 0 takes full weight and layers 1 to 3 are muted, the reverse of what HandleSpin sets.
    CardAnimator.SetLayerWeight(0, 1);
    CardAnimator.SetLayerWeight(1, 0);
    CardAnimator.SetLayerWeight(2, 0);
    CardAnimator.SetLayerWeight(3, 0);

    // With nothing drawn, Hide is called at once; with cards drawn, this method does not call Hide
    // and instead clears the reels' bursts and badges before starting EndWithCards.
    if (!haveAnyPowerups)
    {
        Singleton<BingoPop>.Instance.audioManager.PlaySound(playNoPowerups);
        Hide();
        CardAnimator.SetBool("EndNoCards", true);
    }
    else
    {
        Singleton<BingoPop>.Instance.audioManager.PlaySound(playWithPowerups);

        foreach (PowerupCardReel reel in powerupCardReels)
        {
            reel.HideBurst();
        }
        CardAnimator.SetBool("EndWithCards", true);
    }
   
  }

  private void LogPlayButtonClicked()
	{
	    AnalyticsEventLog eventLog = AnalyticsLogger.Create("power_up_cards", "play");
	    int numPowerups = 0;
	    // Keys follow slot position, not count: if only the second card was drawn, the event holds
	    // power_up2 and a powerup_count of 1.
	    for (int i = 0; i < powerupCardReels.Length; i++)
	    {
	        if (powerupCardReels[i].powerupData != null)
	        {
	            numPowerups++;
	            string name = powerupCardReels[i].powerupData.GetName();
	            eventLog.EventData("power_up" + (i + 1), name);
	        }
	    }
	    eventLog.EventData("powerup_count", numPowerups);
	    eventLog.Send();
	}
	

	public void ResetPowerups()
	{
		// Price is the bet per card times the reset multiplier, rounded down: a bet of 10 with a
		// multiplier of 2.5 gives 25 tokens. The balance is checked again here, so nothing is
		// charged or cleared when tokens fall short.
		int price = (int)Mathf.Floor(solitaireGameData.currentBetPerCard * SolitaireConfigValues.resetPowerupsMultiplier);
		if (Singleton<BingoPop>.Instance.userController.Inventory.Tokens >= price)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.Transaction("tokens", -price, "reset_powerups", stageData.stageRef);
			// Each slot's ShowCard flag is cleared and its spin button enabled again, so all three
			// cards can be drawn anew.
			for (int i = 0; i < powerupCardReels.Length; i++)
			{
				CardAnimator.SetBool("ShowCard" + (i + 1), false);
				powerupCardReels[i].powerupData = null;
				SetSpinButtonEnabled(spinButtons[i], true);
			}
			this.resetPowerupsButton.interactable = false;
		}
	}

	public void OnResetButtonClicked()
	{
		// Uses the same price as ResetPowerups. With enough tokens, a confirm dialog opens whose
		// confirm button carries a BDResetPowerups pointing back at this view; otherwise the
		// not-enough-cherries notice is shown.
		int price = (int)Mathf.Floor(solitaireGameData.currentBetPerCard * SolitaireConfigValues.resetPowerupsMultiplier);
		if (Singleton<BingoPop>.Instance.userController.Inventory.Tokens >= price)
		{
			var resetPowerupsWindowView = GenericWindowView.InstantiateGenericWindowView("Spend " + price + " cherries for 3 new powerups?", ViewDescriptionHelper.GetView(string.Empty), "Sprites/Icons/iconTokens");
			resetPowerupsWindowView.SetAutoCloseOnConfirm(true);
			var resetPowerupsBD = resetPowerupsWindowView.AddConfirmButtonComponent<BDResetPowerups>();
			resetPowerupsBD.view = this;
			resetPowerupsWindowView.SetAutoCloseOnReject(true);
			resetPowerupsWindowView.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
			resetPowerupsWindowView.Show();
		}
		else {
			CardSelectView.ShowNotEnoughCherries();
		}
	}

    public AudioClip winMoreSound;
    public AudioClip winLessSound;
    public AudioClip playNoPowerups;
    public AudioClip playWithPowerups;

    public BPButton PlayButton;

	public void HandleSpin(PowerupCardReel cardReel, int index, Button button)
	{

        // Without reel data for the stage no reward can be drawn, so the error is logged and the
        // button stays enabled.
        if(stageData.powerupCardData == null || stageData.powerupCardData.powerupCardReelData.Count == 0)
        {
            VelrilixDebug.LogError("ERROR: no powerup card data, cannot complete spin!");
            return;
        }


	  // Reset becomes available only after the ClickedJakesShakes tutorial step, so tutorial draws
	  // cannot be redrawn.
	  if (Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.ClickedJakesShakes))
	    resetPowerupsButton.interactable = true;

    // The slot's button is disabled, so each card is drawn once until a reset enables it again.
    SetSpinButtonEnabled(button, false);

    SolitaireCardRewardData powerUpData = RandomlySelectPowerupsForSpin(index);
    InitializeReelWithPowerupData(index, powerUpData);

    cardReel.SetupCard();

    // Layers 1 to 3 take full weight and layer 0 is muted, then the slot's flag, ShowCard1 to
    // ShowCard3, starts its reveal.
    CardAnimator.SetLayerWeight(0, 0);
    CardAnimator.SetLayerWeight(1, 1);
    CardAnimator.SetLayerWeight(2, 1);
    CardAnimator.SetLayerWeight(3, 1);
    CardAnimator.SetBool("ShowCard" + (index + 1), true);

   }

	private void InitializeReelWithPowerupData(int index, SolitaireCardRewardData powerUpData)
	{
		powerupCardReels[index].InitializeWithPowerup(powerUpData);
	}

	private SolitaireCardRewardData RandomlySelectPowerupsForSpin(int index)
	{
		List<PowerupCardReelData> powerupCardReelData = stageData.powerupCardData.powerupCardReelData;
		PowerupCardReelData selectedData = new PowerupCardReelData();
		// Each slot weighs the same reel data by its own field: index 0 uses reel1Probability,
		// index 1 reel2Probability, and any other index reel3Probability.
		if (index == 0)
			ListHelper.TrySelectRandomWeighted(powerupCardReelData, (slotReelData) => slotReelData.reel1Probability, out selectedData);
		else if (index == 1)
			ListHelper.TrySelectRandomWeighted(powerupCardReelData, (slotReelData) => slotReelData.reel2Probability, out selectedData);
		else
			ListHelper.TrySelectRandomWeighted(powerupCardReelData, (slotReelData) => slotReelData.reel3Probability, out selectedData);

		// Slots 0, 1 and 2 become Rank values 3, 4 and 5, while collectibles are numbered from 6.
		Rank rank = Rank.three + index;
		SolitaireCardRewardData powerupCardReward;
		// While the ClickedJakesShakes tutorial step is open, the weighted draw is ignored: slot 0
		// always gives a wild and the other slots a cherry.
		if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.ClickedJakesShakes))
		{
			if (index == 0)
				powerupCardReward = new SolitaireCardRewardData(rank, SolitaireCardRewardType.wild);
			else
				powerupCardReward = new SolitaireCardRewardData(rank, SolitaireCardRewardType.cherry);
		}
		else
		{
			powerupCardReward = new SolitaireCardRewardData(rank, selectedData.rewardType);
		}
		return powerupCardReward;
	}

	private void AddPuzzlesToCards()
	{
		int numMysteryCardsCollected = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageData.stageRef));
		// One puzzle reward is queued while the stage's completed postcards are fewer than its
		// postcard rewards: 2 collected out of 5 adds one, and 5 of 5 adds none.
		if (numMysteryCardsCollected < stageData.postcardRewards.Count)
		{
			solitaireGameData.AddRewardToBePlacedOnCard(new SolitaireCardRewardData(Rank.two, SolitaireCardRewardType.puzzle));
		}
	}

	private void AddCollectiblesToCards()
	{
		List<ContextualGameRewardData> tilesList = GetDistributorTiles(stageData);
		// Ranks run on from 6 across all tiles and their bundles: two items in the first tile and
		// one in the second give ranks 6, 7 and 8.
		int numCollectiblesIndex = 0;
		for (int i = 0; i < tilesList.Count; i++)
		{
			for (int j = 0; j < tilesList[i].bundle.Count; j++)
			{
				int index = 6 + numCollectiblesIndex;
				solitaireGameData.AddRewardToBePlacedOnCard(new CollectibleSolitaireCardRewardData((Rank)index, tilesList[i].bundle[j].item));
				numCollectiblesIndex++;
			}
		}
	}

	/// <summary>
	/// Gets reward distributor tiles defined in the client
	/// </summary>
	/// <returns>The distributor tiles.</returns>
	public static List<ContextualGameRewardData> GetDistributorTiles(StageData stageData)
	{
		List<RewardGroupData> allDistributorRewardsGroupDataList = new List<RewardGroupData>();
		allDistributorRewardsGroupDataList.AddRange(Singleton<BingoPop>.Instance.userController.rewardDistributors.GetStageDistributorRewards(stageData.stageRef, NDRewardDistributors.DistributorType.Global));
		List<ContextualGameRewardData> standardDistributorItems = ContextualGameRewardData.BuildContextualGameRewardData(stageData, allDistributorRewardsGroupDataList, RewardConstants.Context.RewardTile, "inventory");

		List<RewardGroupData> allCollectionRewardsGroupDaraList = new List<RewardGroupData>();
		allCollectionRewardsGroupDaraList.AddRange(Singleton<BingoPop>.Instance.userController.rewardDistributors.GetStageDistributorRewards(stageData.stageRef, NDRewardDistributors.DistributorType.CollectionEvent));
		List<ContextualGameRewardData> eventDistributorItems = ContextualGameRewardData.BuildContextualGameRewardData(stageData, allCollectionRewardsGroupDaraList, RewardConstants.Context.Collectible, "inventory");

		// Global distributor rewards, built under the RewardTile context, come first, and
		// collection event rewards, built under the Collectible context, follow; this order sets
		// the collectible ranks.
		standardDistributorItems.AddRange(eventDistributorItems);

		return standardDistributorItems;
	}

    public UnityEngine.Animator CardAnimator;

    public PowerCardsAnimationEventHandler CardAnimationEventHandler;

    public PowerCardsDrawCount cardDrawDisplay;

}
