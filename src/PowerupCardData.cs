/*
 * Plain data for the power-up card feature: a cost setup selected by costType, and per-reward
 * probabilities for three reels.
 */
using System.Collections.Generic;
using UnityEngine;


public class PowerupCardReelData
{
    public SolitaireCardRewardType rewardType;
    public int reel1Probability;
    public int reel2Probability;
    public int reel3Probability;
}

public class PowerupCardData
{
    /// <summary>
    /// The CostType constants below give the two values, dynamic_coin and static_coin.
    /// </summary>
    public string costType;
    // Static amount deduction when entering the room
    public int cost;
    public int costDynamic;
    // Internal cost mapping that exposes the "usual" static cost utilized inside the game
    public int costMin;
    public int costMax;

    public List<PowerupCardReelData> powerupCardReelData = new List<PowerupCardReelData>();


    public class CostType
    {
        public const string dynamicCoin = "dynamic_coin";
        public const string staticCoin = "static_coin";
    }
}
