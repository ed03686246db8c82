/*
 * Runs one solitaire round. Awake wraps the Unity cards controller in a Klondike controller.
 * NewGame binds the top bar to gameData's counters, prepares the deck, and scores it.
 * HandleWinCondition plays the end-game animation once the win validator reports completion.
 * EndGame recalculates rewards, grants them to the inventory and advances the game flow.
 */
using UnityEngine;

public class SolitaireGameController : MonoBehaviour
{
	public SolitaireGameData gameData { get; private set; }
	public SolitaireTopBarController topBar;
	public UnitySolitaireCardsController cardsController;
	public RectTransform EndGameAnimationContainer;
	public StageData stageData;

	private void Awake()
	{
		cardsController.Initialize(new KlondikeCardsController(this.cardsController));
	}

	public void NewGame(SolitaireGameData aGameData)
	{
		this.gameData = aGameData;
		// The top bar holds the same reference objects, so later recalculations update the display
		// without rebinding.
		topBar.Initialize(gameData.earnedToken, gameData.earnedPuzzles, gameData.earnedXP);
		// PrepareGame overwrites gameData.cardGenerationSeed.
		cardsController.controller.PrepareGame(gameData);

		RecalculateCurrentScore();
    }

    public void EndGame()
    {
    	// Recalculating first makes the awarded totals match the cards claimed by the end of the
    	// round.
    	RecalculateCurrentScore();
    	AwardGameRewards();
    	// The round finished: what it cost is no longer refunded as a crash's loss.
    	BingoPop.ResetCrashPlayerPrefs();
        
		if(Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame))
    	{
        }
    	
		Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
    }

    public void RecalculateCurrentScore()
    {
		gameData.RecalculateRewards(cardsController.controller);
    }

	public void AwardGameRewards()
	{
        // Each reward is a separate inventory transaction tagged "round" with the stage reference.
        Singleton<BingoPop>.Instance.userController.Inventory.Transaction("tokens", this.gameData.earnedToken.value, "round", this.stageData.stageRef);
        Singleton<BingoPop>.Instance.userController.Inventory.Transaction("xp", this.gameData.earnedXP.value, "round", this.stageData.stageRef);
        string postcardKey = ItemConstants.Postcard.Unmerged(Singleton<BingoPop>.Instance.gameController.stageKey);
        Singleton<BingoPop>.Instance.userController.Inventory.Transaction(postcardKey,this.gameData.earnedPuzzles.value, "round", this.stageData.stageRef);

        // Each collected key is granted GetCollectiblesPerCardCount items, and a key collected
        // twice is granted twice.
        for(var i = 0; i < this.gameData.collectedCollectibles.Count;i++)
        {
            Singleton<BingoPop>.Instance.userController.Inventory.Transaction(this.gameData.collectedCollectibles[i],this.gameData.GetCollectiblesPerCardCount(), "round", this.stageData.stageRef);
        }

        // Only stages in this leaderboard category, and only rounds with positive tokens, post an
        // update.
        if(this.stageData.leaderboardCategory == "bingo_cherry_winnings" && this.gameData.earnedToken.value > 0)
        {
            Singleton<BingoPop>.Instance.userController.leaderboards.PostLeaderboardUpdate(this.gameData.earnedToken.value, null, this.stageData.stageRef, null);
        }
	}

	public void ShowEndGamePopup()
	{
        var view = GenericWindowView.InstantiateGenericWindowView("Congratulations, You Win!!", ViewDescriptionHelper.GetView("EndGameView"), "Sprites/Game/chestClosed", false, true, "I'm great", null, null, null, "Prefabs/Dialogs/GenericWindowView", false, null);

        var endGameConfirmButton = view.AddConfirmButtonComponent<BDSolitaireEndGameConfirm>();
        view.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        // The confirm button needs this controller to act when pressed.
        endGameConfirmButton.gameController = this;
        view.SetAutoCloseOnReject(true);
        view.Show();
	}

	public void HandleWinCondition()
	{
		if(cardsController.controller.IsGameComplete())
		{
			var endGameAnimationPrefab = Resources.Load<GameObject>(CascadeClassic.CascadeClassicPrefab);
			var endGameAnimationGameObject = GameObject.Instantiate (endGameAnimationPrefab);
			var endGameAnimation = endGameAnimationGameObject.GetComponent<EndGameAnimation> ();
			// The animation is placed at a fixed world position.
			endGameAnimation.transform.position = new Vector3(-50, 0, 0);
			endGameAnimation.StartAnimation(this);
		}
	}
}
