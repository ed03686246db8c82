/// <summary>
/// Game data with a per-card bet. Cherry cost is currentBetPerCard times numPlayerCards, plus the
/// power-up cost under dynamic cherries, and zero when the current flow name contains "free". Coin
/// cost follows the base rule. IsMaxBet compares the bet with the stage's maximum.
/// </summary>
public class GameDataHighStakes : GameData
{
  public int currentBetPerCard;
	public int currentPostcardsPerCard;

	public bool jackpotAvailable;

  public override int TotalCherryCost(StageData stageData) {
		if(Singleton<BingoPop>.Instance.gameFlowController.getCurrentFlow().ToLower().Contains("free")){
			return 0;
		}
    if (stageData.powerupCostType == StageData.PowerupCostType.dynamicCherries)
    {
      return totalPowerupCost + (currentBetPerCard * numPlayerCards);
    }
    return currentBetPerCard * numPlayerCards;
  }

  public override int TotalCoinCost(StageData stageData)
  {
    if (stageData.powerupCostType == StageData.PowerupCostType.dynamicCherries)
    {
      return 0;
    }
    return totalPowerupCost;
  }

	public bool IsMaxBet(StageData stageData) {
		return currentBetPerCard >= stageData.highStakesStageData.MaxBet();
	}
}
