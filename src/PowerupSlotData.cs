/*
 * Plain data for the power-up slot: each entry gives one power-up's probabilities on three reels,
 * in normal and premium variants.
 */
using System.Collections.Generic;

public class PowerupSlotReelData
{
    public string powerupID;
    // Normal Reel Probability
    public int reel1Probability;
    public int reel2Probability;
    public int reel3Probability;
    public int reel1PremiumProbability;
    public int reel2PremiumProbability;
    public int reel3PremiumProbability;
}

public class PowerupSlotData
{
    public List<PowerupSlotReelData> powerupSlotReelData = new List<PowerupSlotReelData>();
}
