/*
 * Runs the high-stakes mode, where the HUD counts calls left instead of bingos remaining. Prizes
 * scale with the bet per card and the number of bingos on a card. Initialize caches the 1-to-4
 * bingo prizes for the scrolling payout text. EndGame adds rewards for every player card before
 * the base end-of-game logic runs, and each card's reward may also include a jackpot. The round
 * ends when the calls run out or when every card has a mega bingo, as counted in numMegaBingos.
 */
using System;
using System.Linq;
using UnityEngine;

public class GameLogicHighStakes : GameLogic {
	protected NewGameMaster gameMaster;

	/// <summary>
	/// The bet per card and the token prizes for 1, 2, 3 and 4 bingos are read once in Initialize
	/// and shown by the payout text.
	/// </summary>
	private int investment;
	private int bingoPrize;
	private int doubleBingoPrize;
	private int tripleBingoPrize;
	private int megaBingoPrize;

	/// <summary>
	/// Update ends the round when this reaches the number of player cards.
	/// </summary>
	public int numMegaBingos;


	public override string RoundOverTopBarPrefab() {
		return "Prefabs/GameView/TopBarRoundOverViewFinish";
	}

	public override void Initialize() {
		base.Initialize();

		bingoHudCounter.gameObject.SetActive(true);
		SetupGame();

		// Power-ups are used automatically, and the counter's inventory label, if present, is
		// disabled so it no longer follows that inventory value.
		gameData.autoUsePowerup = true;
		powerUpCounter = BingoPop.Instance.gameController.gameSceneController.powerUpCounter.GetComponent<BPText>();
		BPInventoryKVLabel inventoryLabel = powerUpCounter.GetComponent<BPInventoryKVLabel>();

		if (inventoryLabel != null) {
			inventoryLabel.enabled = false;
		}

		BingoPop.Instance.gameController.gameSceneController.powerUpMeterAnchor.SetActive(true);

		// Read after SetupGame, so the prizes use the bet stored in the high-stakes game data.
		investment = ((GameDataHighStakes)gameData).currentBetPerCard;
		bingoPrize = stageData.highStakesStageData.GetBingoCherryAmount(1, investment);
		doubleBingoPrize = stageData.highStakesStageData.GetBingoCherryAmount(2, investment);
		tripleBingoPrize = stageData.highStakesStageData.GetBingoCherryAmount(3, investment);
		megaBingoPrize = stageData.highStakesStageData.GetBingoCherryAmount(4, investment);
	}

	private void SetupGame() {
		VelrilixDebug.Log("GameLogic::Using Simple bots");
		gameMaster = new NewGameMaster();

		// The counter starts at the stage's call limit; CurrentBallChanged lowers it as balls are
		// called.
		bingoHudCounter.title.SetText("BP#Calls Left", true);
		bingoHudCounter.count.SetText(stageData.highStakesStageData.NumberOfCalls.ToString());

		if (gameData.gameType == GameData.Type.Offline || gameData.gameType == GameData.Type.Tutorial) {
			gameMaster.PrepareOfflineGame();
		}
		else if (gameData.gameType == GameData.Type.Online) {
			gameData.gameTime = gameMaster.PrepareTimeUntilStart();
			gameMaster.RequestOnlineGame();

			gameData.log.GameState = GameData.Type.Online.ToString();
			gameData.log.setStageType(stageData.modeKey);

			if (gameData.gameType == GameData.Type.Online) {
				gameData.state = GameData.State.Waiting;
			}
		}

		if (stageData.Mode().HasPowerups()) {
			BingoPop.Instance.gameController.gameSceneController.powerUpMeterAnchor.SetActive(true);
			BingoPop.Instance.gameController.gameSceneController.powerUpMeterButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
		}

		// When a jackpot is available, an enter_jackpot analytics event is sent with the pot value
		// returned by the jackpot event data.
		if (((GameDataHighStakes)BingoPop.Instance.gameController.data).jackpotAvailable) {
			
			JackpotEventData data = BingoPop.Instance.userController.jackpotEvents.GetJackpotEventDataByStageKey(stageData.stageRef);
			AnalyticsEventLog jpLog = AnalyticsLogger.Create("jackpot", "enter_jackpot");
			jpLog.EventData("stage", stageData.stageRef);
			jpLog.EventData("current_pot", data.GetCurrentJackpotValueAndUpdateJackpotBotWinner());
			jpLog.EventData("pot_type", data.winType);
		    jpLog.Send();
		}
	}

	/// <summary>
	/// Calls EndGame only when every card has reached its maximum bingos; the first card still
	/// short of its maximum stops the check. With no card views found, EndGame is called.
	/// </summary>
	public void HandleGameEndBasedOnBingos() {
		bool hasRemainingBingos = true;

		CardView[] cards = BingoPop.Instance.gameController.gameSceneController.cardContainer.GetComponentsInChildren<CardView>();
		foreach (CardView card in cards) {
			CardData data = BingoPop.Instance.gameController.data.GetCardData(card.cardIndex);
			if (data.maxBingos > data.numBingos) {
				hasRemainingBingos = false;
				break;
			}
		}

		if (hasRemainingBingos == true) {
			EndGame();
		}
	}

	protected void NumPlayerBingosLocalChanged(System.Object sender, object key, int num, int oldNum) {
		if (num == gameData.numPlayerCards) {
		}
	}

	/// <summary>
	/// Same as the default mode's handler, without the ten-bingos sound, and it reads the stage
	/// from GameController instead of the field.
	/// </summary>
	protected void BingosRemainingChanged(System.Object sender, object key, int num, int oldNum) {
		num = Math.Max(num, 0);

		bingoHudCounter.count.SetText(String.Format("{0}", num));

		StageData stageData = GameController.CurrentStage();

		if (num < stageData.bingosRemainingWarningCount && num != 0) {
			bingoHudCounter.WarningBG.SetActive(true);
		} else {
			bingoHudCounter.WarningBG.SetActive(false);
		}

		if (num == 0 && gameData.state != GameData.State.ExtraCalls) {
			gameData.gamePaused = true;
			if (gameData.state == GameData.State.InProgress) {
				gameData.state = GameData.State.RoundOver;
			}
		}
	}

	public override void ReportLocalBingo(Action completion) {
		gameMaster.ReportLocalBingo(completion);
	}

	public override void QuitGame() {
		gameData.state = GameData.State.Idle;
		// Free flows, matched case-insensitively on the flow name, fall back to base.QuitGame; all
		// others go straight to flow step 0.
		if (BingoPop.Instance.gameFlowController.getCurrentFlow().ToLower().Contains("free")) {
			base.QuitGame ();
		}
		else {
			BingoPop.Instance.gameFlowController.GoToStep(0);
			BingoPop.Instance.audioManager.SetBackgroundMusic("Audio/Music/MenuMusic");
			BingoPop.ResetCrashPlayerPrefs();			
		}
	}

	public override bool TryBingo(int cardIndex) {
		return cardLogic.TryBingo(cardIndex);
	}

	public override void OnTopBarStateDismissed() {
		// Refreshes the four prize values whenever a payout top-bar state is dismissed.
		if (BingoPop.Instance.gameController.gameSceneController.topBarController.state == TopBarController.State.HighStakesPayout) {
			((TBTextScrollView)BingoPop.Instance.gameController.gameSceneController.topBarController.view).UpdateText(bingoPrize, doubleBingoPrize, tripleBingoPrize, megaBingoPrize);
		}
	}

	[ContextMenu("TestJackpotAnimation")]
	public void PlayJackpotAnimation() {
		// For testing purposes
		JackpotWinningView jackpotWinningPrefab = JackpotWinningView.InstantiateWindowView();

		jackpotWinningPrefab.Show();
	}

	protected override void UpdateTopBar(GameData.State state) {
		base.UpdateTopBar(state);
	}

	protected override void AddBingoRewards(CardData card) {
		// A card with no bingos (only a card win) gets no reward, not even a jackpot check.
		if(card.numBingos == 0) { //don't reward people for getting a cardwin instead of bingo
			return;
		}

		RewardConstants.Context currentBingoContext = RewardConstants.Context.Bingo;

		// The bingo count is clamped to the card's maximum to pick the context; 1, or any count
		// outside 2 to 4, stays Bingo.
		int bingoNum = Mathf.Min(card.numBingos, card.maxBingos);

		switch (bingoNum) {
			case 2:
				currentBingoContext = RewardConstants.Context.DoubleBingo;
				break;
			case 3:
				currentBingoContext = RewardConstants.Context.TripleBingo;
				break;
			case 4:
				currentBingoContext = RewardConstants.Context.MegaBingo;
				break;
		}

		ContextualGameRewardData rewards = ContextualGameRewardData.NewRewardBundle(currentBingoContext, "Card " + card.cardIndex);

		int bet = ((GameDataHighStakes)gameData).currentBetPerCard;
		// The token prize uses card.numBingos as is, while the context above uses the clamped
		// count.
		int tokenPrize = stageData.highStakesStageData.GetBingoCherryAmount(card.numBingos, bet);
		// Cash is the bet times the stage multiplier, capped by the MaxSingleBingoCoinReward
		// setting when set; a bet of 100 with multiplier 5 gives 500, or 300 under a cap of 300.
		int cashReward = bet * stageData.rewardBingoCoinMultiplier;

		if(!String.IsNullOrEmpty(BingoPop.Instance.userController.gameSettings.GetSetting("MaxSingleBingoCoinReward"))){
			int cashRewardCap = Convert.ToInt32(BingoPop.Instance.userController.gameSettings.GetSetting("MaxSingleBingoCoinReward"));
			cashReward = Mathf.Min(cashReward, cashRewardCap);
		}

		// Tokens are always added, even at 0, while cash is added only when positive.
		rewards.bundle.Add(new ContextualGameRewardDataElement(currentBingoContext, "inventory", "tokens", tokenPrize));
		if (cashReward > 0) {
			rewards.bundle.Add(new ContextualGameRewardDataElement(currentBingoContext, "inventory", "cash", cashReward));
		}

		card.AddReward(rewards);

		AddLogGoodBingo(card.cardIndex, rewards.bundle);

		// The jackpot check runs last, with the clamped bingo count.
		AddJackpotReward(card, bingoNum);
	}

	private void AddJackpotReward(CardData card, int bingoContextNumber){
		JackpotEventData jpEventData = BingoPop.Instance.userController.jackpotEvents.GetJackpotEventDataByStageKey(stageData.stageRef);

		if (BingoPop.Instance.userController.jackpotEvents.ShouldRewardJackpot(stageData, (GameDataHighStakes)gameData, card.cardIndex, bingoContextNumber, jpEventData) == true) {
			// The win amount is read from PlayerPrefs by jackpot event id, and Unity's GetInt
			// gives 0 if the key is absent.
			int jpWinAmount = PlayerPrefs.GetInt("last_jackpot_win_amount_"+jpEventData.jackpotEventId);

			// The jackpot goes on the card as its own bundle with Jackpot context, separate from
			// the bingo rewards.
			ContextualGameRewardData rewards = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.Jackpot, string.Empty);
			rewards.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.Jackpot, "inventory", jpEventData.winType, jpWinAmount)); 
			card.AddReward(rewards);

			AnalyticsEventLog jpLog = AnalyticsLogger.Create("jackpot", "won_jackpot");
			jpLog.EventData("stage", stageData.stageRef);
			jpLog.EventData("current_pot", jpWinAmount);
			jpLog.EventData("pot_type", jpEventData.winType);
			jpLog.Send();

			BingoPop.Instance.userController.jackpotEvents.ReportJackpot(jpEventData);
		}
	}

	protected override void EndGame() {
		if (gameData.gameFinished) {
			return;
		}

		// Rewards are added for cards 0 to numPlayerCards-1 before base.EndGame; the gameFinished
		// guard keeps them from being added twice.
		for (int i = 0; i < gameData.numPlayerCards; ++i) {
			AddBingoRewards(gameData.GetCardData(i));
		}

		base.EndGame();
		// Unlike the default mode, this always goes to the summary and never to slots.
		gameData.state = GameData.State.Summary;
	}

	protected override void LogGameStart(bool isTutorial){
		gameData.log.NumberOfCards = gameData.numPlayerCards;
		gameData.log.NumberOfPlayers = gameData.numPlayers;
		gameData.log.StageName = stageData.name;
		gameData.log.StageId = stageData.id;
		gameData.log.GameId = gameData.gameId;
		gameData.log.SpentTokens = gameData.TotalCherryCost(stageData);
		gameData.log.TutorialGame = isTutorial;
		gameData.log.FromGameSummary = BingoPop.Instance.lobbyController.cardSelectFromLastGame;
		// The log's spent tokens end up as the high-stakes cost.
		gameData.log.SpentTokens = ((GameDataHighStakes)gameData).TotalCherryCost(stageData);

		gameData.log.LogHighStakesGameStart();
	}

	public void DisplayScrollingPayoutText() {
		BingoPop.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.HighStakesPayout);
		((TBTextScrollView)BingoPop.Instance.gameController.gameSceneController.topBarController.view).UpdateText(bingoPrize, doubleBingoPrize, tripleBingoPrize, megaBingoPrize);
	}

	public override void Update() {
		base.Update();

		// Checked because Update can run before SetupGame creates the game master.
		if (gameMaster != null) {
			gameMaster.Update();
		}

		// The RoundOver check stops this from firing again each frame once the round has ended.
		if (numMegaBingos == gameData.numPlayerCards && gameData.state != GameData.State.RoundOver) {
			gameData.gamePaused = true;
			gameData.state = GameData.State.RoundOver;
		}
	}

	protected override void CurrentBallChanged(System.Object sender, object key, int index, int lastIndex) {
		// With 30 calls allowed and 30 called this gives 0, which pauses the game and ends an
		// in-progress round.
		int numCallsRemaining = stageData.highStakesStageData.NumberOfCalls - gameData.GetTotalCalled();
		bingoHudCounter.count.SetText(numCallsRemaining.ToString());

		if (numCallsRemaining == 0 && gameData.state == GameData.State.InProgress) {
			gameData.gamePaused = true;
			gameData.state = GameData.State.RoundOver;
		}

		if (powerUps.Count == 0) {
			return;
		}

		// When there are power-ups, each call queues one meter fill to run after powerupFillDelay
		// seconds.
		pendingPowerupIncrements.AddLast(Time.time + powerupFillDelay);
	}

	private bool isBingoContext(RewardConstants.Context context) {
		if (context == RewardConstants.Context.Bingo || context == RewardConstants.Context.DoubleBingo || context == RewardConstants.Context.TripleBingo || context == RewardConstants.Context.MegaBingo) {
			return true;
		}
		return false;
	}

	protected override void TransitionToOfflineGame() {
		gameData.gameType = GameData.Type.Offline;
		gameMaster.TakeOverOnlineGame();
	}
}
