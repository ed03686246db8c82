/*
 * Maps level ranges to reward groups: each server entry gives a max level and a reward group name,
 * stored by max level. BonusesForLevel sorts the max levels and returns the first tier whose max
 * level is at or above the requested level. LevelBonusData resolves its reward group through the
 * user controller's rewardGroups and totals its token and cash rewards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelBonusData
{
    public string RewardGroupName;
    public int MaxLevel;
    public RewardGroupData GetRewardGroup()
    {
        return BingoPop.Instance.userController.rewardGroups.GetRewardGroup(RewardGroupName);
    }
    
    public int GetTotalTokens()
    {
        int tokens = 0;
        int coins = 0;
        // Both totals come from a single pass; this wrapper keeps only the tokens.
        GetTotalTokensAndCoins(out tokens, out coins);
        return tokens;
    }
    
    public int GetTotalCoins()
    {
        int tokens = 0;
        int coins = 0;
        GetTotalTokensAndCoins(out tokens, out coins);
        return coins;
    }
    
    /// <summary>
    /// Sums GetQuantity over rewards named "tokens" and "cash"; other item names add nothing, and
    /// both totals start at zero.
    /// </summary>
    public void GetTotalTokensAndCoins(out int Tokens, out int Coins)
    {
        Tokens = 0;
        Coins = 0;
        RewardGroupData rewardData = GetRewardGroup();
        foreach(RewardData reward in rewardData.Rewards)
        {
            if (reward.ItemName == "tokens")
            {
                Tokens += reward.GetQuantity();
            }
            else if(reward.ItemName == "cash")
            {
                Coins += reward.GetQuantity();
            }
        }
    }
}
public class NDLevelBonusesStore : NetworkDataStore
{
    public Dictionary<int, LevelBonusData> bonuses = new Dictionary<int, LevelBonusData>();
}

public class NDLevelBonuses : NetworkData
{
    static string DataName = "NDLevelBonuses_SD";

    public NDLevelBonuses(string dataTag, string urlPath) : base(DataName, dataTag, urlPath, QueryInterval.Default, true, "NDLevelBonusesStore") { }

    public static void Configure(ref NDLevelBonuses networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDLevelBonuses(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }
    
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> dict = response as Dictionary<string, object>;
        if (dict == null)
        {
            return false;
        }
        
        if (!dict.ContainsKey("data"))
        {
            return false;
        }
        
        return true;
    }
    
    public override void ProcessResponse(ref object response)
    {
        NDLevelBonusesStore data = new NDLevelBonusesStore();
        this.data = data;
        
        base.ProcessResponse(ref response);
        
        List<object> bonuses = (response as Dictionary<string, object>)["data"] as List<object>;
        foreach (object bonusData in bonuses)
        {
            Dictionary<string, object> dict = bonusData as Dictionary<string, object>;

            // Entries without a max_level are not stored.
            if (dict.ContainsKeyAndValueNotNull("max_level")) // we do not store default bonus in the set
            {
                LevelBonusData newBonusData = new LevelBonusData();

                if(dict.ContainsKeyAndValueNotNull("max_level"))
                {
                    newBonusData.MaxLevel = Convert.ToInt32(dict["max_level"]);
                }
                if(dict.ContainsKeyAndValueNotNull("reward_group_name"))
                {
                    newBonusData.RewardGroupName = dict["reward_group_name"].ToString();
                }

                // The dictionary is keyed by max_level, which is also copied into MaxLevel.
                data.bonuses.Add(Convert.ToInt32(dict["max_level"]), newBonusData);
            }
        }
    }
    
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDLevelBonusesStore();
    }
    
    // public methods
    public LevelBonusData BonusesForLevel(int level)
    {
        int lastMaxLevel = -1;
        // With an empty store this blank LevelBonusData is returned, with MaxLevel 0 and no reward
        // group name.
        LevelBonusData bonusData = new LevelBonusData();

        //Sort the bonuses by their max level
        List<int> keys = new List<int>();

        foreach(int levelKey in (data as NDLevelBonusesStore).bonuses.Keys)
        {
            keys.Add(levelKey);
        }
        // Sorting is needed because Dictionary key order is undefined, and the tier search below
        // walks upward.
        keys.Sort();

        //Add the bonuses to this list in the sorted order
        List<KeyValuePair<int, LevelBonusData>> sortedList = new List<KeyValuePair<int, LevelBonusData>>();
        foreach (int key in keys)
        {
            sortedList.Add(new KeyValuePair<int, LevelBonusData>(key, (data as NDLevelBonusesStore).bonuses[key]));
        }

        //bonus is set to the default one if there are any bonuses, otherwise it'll get reset to no bonus if it doesn't exist below
        if (sortedList.Count > 0)
        {
            // The lowest tier is the fallback, so a level above every max level gets the lowest
            // tier.
            bonusData = sortedList[0].Value;
        }

        foreach (KeyValuePair<int, LevelBonusData> entry in sortedList)
        {
            // With tiers 10, 20 and 30, level 15 skips 10 and stops at 20, level 10 matches 10,
            // and level 35 matches none and keeps the tier-10 fallback.
            if(level <= entry.Key && entry.Key > lastMaxLevel)
            {
                bonusData = entry.Value;
                break;
            }
            else
            {
                lastMaxLevel = entry.Key;
            }
        }
        return bonusData;   
    }
}
