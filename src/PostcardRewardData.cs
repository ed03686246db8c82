/*
 * Describes one postcard reward slot and looks up its reward group from the user's reward groups
 * on every call. From that group it derives daily-bonus status, item amounts and daily-bonus token
 * totals.
 */
using System;
using UnityEngine;

public class PostcardRewardData
{
    // These fields are deserialized from the json directly
    public int index;
    public string rewardType;
    public int value;
    public string rewardGroupName;
    public int numPieces;
    public bool unlimited;

    public PostcardRewardData(){}
    public PostcardRewardData(string aRewardType, int aValue, string rewardGroup, int anIndex, int puzzleCount, bool _unlimited)
    {
        index = anIndex;
        rewardType = aRewardType;
        value = aValue;
        rewardGroupName = rewardGroup;
        numPieces = puzzleCount;
        unlimited = _unlimited;
    }

    public bool IsLegacyData()
    {
        // Any rewardType other than reward_group, including null, counts as legacy.
        return (rewardType != "reward_group");
    }

    public bool IsDailyBonus() {
        bool isDailyBonus = false;
        RewardGroupData rewards = GetRewards();
        if (rewards == null) { return false; }
        foreach (RewardData reward in rewards.Rewards)
        {
            // Matches by substring, so any item whose name contains puzzle_reward marks the slot
            // as a daily bonus.
            if (reward.ItemName.Contains("puzzle_reward"))
            {
                isDailyBonus = true;
                break;
            }
        }
        return isDailyBonus;
    }

    public RewardGroupData GetRewards()
    {
        return BingoPop.Instance.userController.rewardGroups.GetRewardGroup(rewardGroupName);
    }

    public int GetRewardAmount(string itemName)
    {
        RewardGroupData rewards = GetRewards();
        if (rewards == null) { return 0; }
        foreach (RewardData reward in rewards.Rewards)
        {
            if (reward.ItemName == itemName)
            {
                // Returns the first matching entry only. GetQuantity draws a value in its range,
                // so two calls may differ.
                return reward.GetQuantity();
            }
        }
        return 0;
    }

    public int GetDailyBonusTokenQuantity()
    {
        int tokenAmount = 0;
        RewardGroupData rewards = GetRewards();
        if (rewards == null) { return 0; }
        foreach (RewardData reward in rewards.Rewards)
        {
            // Each puzzle_reward item names a nested reward group through its catalogue entry, and
            // the tokens from all of them are summed: entries fixed at 5 and 10 give 15. A missing
            // nested group is skipped, keeping any tokens already added.
            if (reward.ItemName.Contains("puzzle_reward"))
            {
                DailyBonusItem dbi = new DailyBonusItem(BingoPop.Instance.itemCatalogue.GetItem(reward.ItemName));
                RewardGroupData bonusRewards = BingoPop.Instance.userController.rewardGroups.GetRewardGroup(dbi.RewardGroupName);
                if (bonusRewards == null) { continue; }
                foreach(RewardData bonusReward in bonusRewards.Rewards) {
                    if (bonusReward.ItemName == "tokens") {
                        tokenAmount += bonusReward.GetQuantity();
                    }
                }
            }
        }
        return tokenAmount;
    }
}
