/*
 * Adds star-based daily bonus rewards to the default mode. It also replaces quitting with a direct
 * return to flow step 0, without calling the base QuitGame.
 */
using System.Collections.Generic;

public class GameLogicGoneFishing : GameLogicDefault {
	public override void AwardGameRewards() {
		base.AwardGameRewards();
		
		int currentStarCount = GoneFishinStarProgressBar.GetStarCount();
		GameDataGoneFishing goneFishinGameData = (GameDataGoneFishing)gameData;

		StageData stageData = LobbyController.CurrentStage();
		List<int> starsForReward = stageData.goneFishinStageData.starsForReward;
		List<string> dailyBonusReward = stageData.goneFishinStageData.dailyBonusReward;

		// Each threshold crossed since the last game grants one item from the parallel
		// dailyBonusReward list; with thresholds [3,6,9], previous 2 and current 7, indices 0 and
		// 1 are granted.
		if (currentStarCount > goneFishinGameData.previousStarCount) {
			for (int i = 0; i < starsForReward.Count; i++) {
				if (currentStarCount >= starsForReward[i] && goneFishinGameData.previousStarCount < starsForReward[i]) {
					BingoPop.Instance.userController.Inventory.Transaction(dailyBonusReward[i], 1, "daily_bonus_increase", stageData.stageRef);
				}
			}
		}
	}

	public override void QuitGame() {
		gameData.state = GameData.State.Idle;
		BingoPop.Instance.gameFlowController.GoToStep(0);
		BingoPop.Instance.audioManager.SetBackgroundMusic("Audio/Music/MenuMusic");
		BingoPop.ResetCrashPlayerPrefs();
	}
}
