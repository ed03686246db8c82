// The game's own: the high-stakes bet: the bet per card within the stage's limits, the postcards it earns and the cost of the round.
using UnityEngine;

public class HighStakesBiddingController : MonoBehaviour
{
	private const string BetIntervalPrefsKey = "high_stakes_bet_interval_";

	public BPText betPerCardLabel;
	public BPText postcardsPerCardLabel;
	public BPText totalCostLabel;
	public BDBetPerCard incrementButton;
	public BDBetPerCard decrementButton;

	/// <summary>
	/// A round is played with one card.
	/// </summary>
	public int numberOfCards = 1;

	private StageData stageData
	{
		get { return LobbyController.CurrentStage(); }
	}

	/// <summary>
	/// The steps above the stage's smallest bet, kept in the round's data.
	/// </summary>
	private int betInterval
	{
		get { return Singleton<BingoPop>.Instance.gameController.solitaireGameData.currentBetInterval; }
		set { Singleton<BingoPop>.Instance.gameController.solitaireGameData.currentBetInterval = value; }
	}

	/// <summary>
	/// The bet per card at the given step above the stage's smallest bet.
	/// </summary>
	public static int CalculateCurrentBetPerCardCount(StageData stage, int betInterval)
	{
		HighStakesStageData data = stage.highStakesStageData;
		return data.betPerCardMin + betInterval * data.betPerCardIncrementValue;
	}

	public static int CalculateCurrentPostcardsPerCard(StageData stage, int betInterval)
	{
		HighStakesStageData data = stage.highStakesStageData;
		return Mathf.FloorToInt(data.postcardPerBetMin + betInterval * data.postcardPerBetIncrementValue);
	}

	/// <summary>
	/// Takes the current stage and the bet last played on it.
	/// </summary>
	public void Initialize()
	{
		betInterval = Mathf.Clamp(PlayerPrefs.GetInt(BetIntervalPrefsKey + stageData.stageRef, 0), 0, stageData.highStakesStageData.betPerCardIncrements);
		ApplyBet();
	}

	public void IncrementBetPerCard(bool playSound, AudioClip sound)
	{
		ChangeBet(1, playSound, sound);
	}

	public void DecrementBetPerCard(bool playSound, AudioClip sound)
	{
		ChangeBet(-1, playSound, sound);
	}

	private void ChangeBet(int change, bool playSound, AudioClip sound)
	{
		int newInterval = Mathf.Clamp(betInterval + change, 0, stageData.highStakesStageData.betPerCardIncrements);
		if (newInterval == betInterval)
		{
			return;
		}

		betInterval = newInterval;
		ApplyBet();
		if (playSound && sound != null)
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(sound);
		}
	}

	/// <summary>
	/// Puts the bet into this round's data and shows it with its limits.
	/// </summary>
	private void ApplyBet()
	{
		GameController gameController = Singleton<BingoPop>.Instance.gameController;
		GameDataHighStakes gameData = (GameDataHighStakes)gameController.data;
		gameData.numPlayerCards = numberOfCards;
		gameData.currentBetPerCard = CalculateCurrentBetPerCardCount(stageData, betInterval);
		gameData.currentPostcardsPerCard = CalculateCurrentPostcardsPerCard(stageData, betInterval);
		gameController.solitaireGameData.currentBetPerCard = gameData.currentBetPerCard;

		betPerCardLabel.SetText(gameData.currentBetPerCard.ToString(), false);
		postcardsPerCardLabel.SetText(gameData.currentPostcardsPerCard.ToString(), false);
		totalCostLabel.SetText(gameData.TotalCherryCost(stageData).ToString(), false);
		incrementButton.SetInteractable(betInterval < stageData.highStakesStageData.betPerCardIncrements);
		decrementButton.SetInteractable(betInterval > 0);
	}

	/// <summary>
	/// True where the player has the cherries for the round at this bet; otherwise offers more cherries.
	/// </summary>
	public bool HandlePlayButtonClicked()
	{
		ApplyBet();
		GameDataHighStakes gameData = (GameDataHighStakes)Singleton<BingoPop>.Instance.gameController.data;
		if (gameData.TotalCherryCost(stageData) > Singleton<BingoPop>.Instance.userController.Inventory.Tokens)
		{
			CardSelectView.ShowNotEnoughCherries();
			return false;
		}
		SaveBetPerCardPrefs();
		return true;
	}

	public void SaveBetPerCardPrefs()
	{
		PlayerPrefs.SetInt(BetIntervalPrefsKey + stageData.stageRef, betInterval);
		PlayerPrefs.Save();
	}
}
