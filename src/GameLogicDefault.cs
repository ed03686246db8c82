/*
 * Runs the standard bingo mode: it creates a NewGameMaster, prepares it for an offline, tutorial
 * or online game, and calls its Update every frame. Two key-value observers drive the round. A
 * falling bingos-remaining count updates the HUD and can pause the game and move it to RoundOver.
 * A local bingo count that reaches the number of player cards pauses the game. The observers added
 * in SetupGame are removed in OnDestroyNotification. EndGame runs at most once, then sends the
 * player to the slots step or the summary, depending on whether they hold slot tokens.
 */
using UnityEngine;
using System;
using System.Linq;

public class GameLogicDefault : GameLogic {
	protected NewGameMaster gameMaster;

	/// <summary>
	/// Makes the ten-bingos-left sound play at most once for this logic instance.
	/// </summary>
	private bool tenBingosLeftPlayed = false;

	/// <summary>
	/// When false, quitting skips base.QuitGame and resets to flow step 0 with menu music.
	/// </summary>
	public bool bReturnToLobbyOnQuit = true;

	public override void Initialize() {
		base.Initialize();
		SetupGame();
	}

	private void SetupGame() {
		VelrilixDebug.Log("GameLogic::Using Simple bots");

		gameMaster = new NewGameMaster();

		bingoHudCounter.title.SetText("BP#BiNGOs Left", true);

		// Each observer added here must be removed in OnDestroyNotification with the same key and
		// handler.
		GameController.KV().AddValueObserver<int>(GameData.KV.NumPlayerBingosLocal, NumPlayerBingosLocalChanged);
		GameController.KV().AddValueObserver<int>(GameData.KV.BingosRemaining, BingosRemainingChanged);

		if (gameData.gameType == GameData.Type.Offline || gameData.gameType == GameData.Type.Tutorial) {
			gameMaster.PrepareOfflineGame();
		}
		else if (gameData.gameType == GameData.Type.Online) {
			// Online games take their start time from the game master before the online game is
			// requested.
			gameData.gameTime = gameMaster.PrepareTimeUntilStart();
			gameMaster.RequestOnlineGame();

			gameData.log.GameState = GameData.Type.Online.ToString();
			gameData.log.setStageType(stageData.modeKey);

			if (gameData.gameType == GameData.Type.Online) {
				gameData.state = GameData.State.Waiting;
			}
		}

		// The power-up meter is shown and enabled only for modes that have power-ups.
		if (stageData.Mode().HasPowerups()) {
			BingoPop.Instance.gameController.gameSceneController.powerUpMeterAnchor.SetActive(true);
			BingoPop.Instance.gameController.gameSceneController.powerUpMeterButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
		}
	}

	public override void Update() {
		base.Update();

		gameMaster.Update();
	}

	public override void OnDestroyNotification() {
		base.OnDestroyNotification();
		GameController.KV().RemoveValueObserver<int>(GameData.KV.NumPlayerBingosLocal, NumPlayerBingosLocalChanged);
		GameController.KV().RemoveValueObserver<int>(GameData.KV.BingosRemaining, BingosRemainingChanged);
	}

	public override void ReportLocalBingo(Action completion) {
		gameMaster.ReportLocalBingo(completion);
	}

	public override bool TryBingo(int cardIndex) {
		if (cardLogic.TryBingo(cardIndex)) {
			return true;
		}

		// Each failed bingo claim is counted and logged as a bad bingo.
		gameData.log.daubLog.BadBingos++;
		gameData.log.LogBadBingo();
		return false;
	}

	protected override void AddBingoRewards(CardData card) {
		ContextualGameRewardData rewards = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.Bingo, "Card " + card.cardIndex);
		// Marks bingos won during ExtraCalls, which the summary counts and displays separately.
		rewards.isThreeMoreCalls = gameData.state == GameData.State.ExtraCalls;
		// Casts 0, 1 and 2 to StageData.BingoRewardType and skips any type the stage has no reward
		// for, so the bundle can end up empty.
		for (int i = 0; i < 3; ++i) {
			ContextualGameRewardDataElement elem = stageData.GetRewards((StageData.BingoRewardType)i);
			if (elem != null) {
				rewards.bundle.Add(elem);
			}
		}

		card.AddReward(rewards);
	}

	protected override void TransitionToOfflineGame() {
		gameData.gameType = GameData.Type.Offline;
		gameMaster.TakeOverOnlineGame();
	}

	protected override void UpdateTopBar(GameData.State state) {
		base.UpdateTopBar(state);
		if (state == GameData.State.InProgress) {
			BingoPop.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.Winners);
		}
	}

	protected void BingosRemainingChanged(System.Object sender, object key, int num, int oldNum) {
		// Negative counts are shown and handled as 0.
		num = Math.Max(num, 0);

		bingoHudCounter.count.SetText(String.Format("{0}", num));

		// The warning shows only below the threshold and above zero; with a threshold of 5, a
		// count of 3 shows it and 0 hides it.
		if (num < stageData.bingosRemainingWarningCount && num != 0) {
			bingoHudCounter.WarningBG.SetActive(true);
		} else {
			bingoHudCounter.WarningBG.SetActive(false);
		}

		// Counts at or under 10 trigger the sound, but only while the round is in progress.
		if (num <= 10 && gameData.state == GameData.State.InProgress && !tenBingosLeftPlayed) {
			tenBingosLeftPlayed = true;
			stageData.PlayTenBingosLeftSound();
		}

		// Reaching zero during ExtraCalls does not pause; otherwise the game pauses and only an
		// in-progress round becomes RoundOver.
		if (num == 0 && gameData.state != GameData.State.ExtraCalls) {
			gameData.gamePaused = true;
			if (gameData.state == GameData.State.InProgress) {
				gameData.state = GameData.State.RoundOver;
			}
		}
	}

	/// <summary>
	/// Once every player card has a bingo, the power-up button is disabled and EndGame is scheduled
	/// after the mode's summary animation delay.
	/// </summary>
	protected override void NumPlayerBingosChanged(System.Object sender, object key, int num, int oldNum) {
		if (num == gameData.numPlayerCards) {
			//To prevent player from daubing after everything is won
			BingoPop.Instance.gameController.gameSceneController.powerUpMeterButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
			BPTimerController.ScheduleTimer(stageData.Mode().gameSummaryAnimationDelay, EndGame);
		}
	}

	protected void NumPlayerBingosLocalChanged(System.Object sender, object key, int num, int oldNum) {
		if (num == gameData.numPlayerCards) {
			gameData.gamePaused = true;
		}
	}

	public override void QuitGame() {
		if (bReturnToLobbyOnQuit){
			base.QuitGame ();
		}
		else {
			gameData.state = GameData.State.Idle;
			BingoPop.Instance.gameFlowController.GoToStep(0);
			BingoPop.Instance.audioManager.SetBackgroundMusic("Audio/Music/MenuMusic");
			BingoPop.ResetCrashPlayerPrefs();
		}
	}

	protected override void EndGame() {
		// Guards against EndGame running twice, for example from both a timer and a direct call.
		if (gameData.gameFinished) {
			return;
		}

		base.EndGame();

		// Any slot_tokens in inventory routes to the slots state instead of the summary.
		if (BingoPop.Instance.userController.Inventory.QuantityOfItem("slot_tokens") > 0) {
			gameData.state = GameData.State.Slots;
		} else {
			gameData.state = GameData.State.Summary;
		}
	}
}
