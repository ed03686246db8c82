/*
 * Tallies a simulation's outcome: cards sent to the foundation, a count for each reward type and a
 * best move.
 */
using System.Collections.Generic;

public class SimulatorResults
{
    public int cardsToFoundation;
    public Dictionary<SolitaireCardRewardType, int> rewardCountDict;
	public SolitaireCardMove bestMove;
    public SimulatorResults()
    {
        cardsToFoundation = 0;
        rewardCountDict = new Dictionary<SolitaireCardRewardType, int>();
        // Every enum value starts at zero, so incrementReward can use the indexer without checking
        // for a missing key.
        foreach(SolitaireCardRewardType rewardType in System.Enum.GetValues(typeof(SolitaireCardRewardType)))
        {
            rewardCountDict.Add(rewardType, 0);
        }
    }

    public void incrementReward(SolitaireCardRewardType rewardType)
    {
        rewardCountDict[rewardType]++;
    }
}
