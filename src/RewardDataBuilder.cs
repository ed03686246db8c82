/*
 * Holds reward distribution settings and reward groups, and picks rewards from them. A distributor
 * resolves the reward group for a stage, preferring a stage-specific group name over its default,
 * and looks groups up by name through the user controller. Its activity depends on a UTC time
 * window and on a positive points-per-cherry value, which a stage entry can override. Reward
 * groups are parsed from lists of dictionaries and offer a weighted random pick and a sequential
 * pick based on what the inventory already holds.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

#region Wellbeing
public class RewardGroupData_old
{
    public int id;
    public string name;
    public List<int> rewardSetIds;
}
#endregion;

public class StageRewardDistributionData
{
    public string stageRef;
    public string RewardGroupName;
    /// <summary>
    /// Defaults to -1, so a stage that sets OverridePointsPerCherry without a value ends up
    /// inactive in IsActiveForStage.
    /// </summary>
    public float PointsPerCherry = -1f;
    public bool OverridePointsPerCherry;
}

public class RewardDistributorData
{
    public string defaultRewardGroupName;
    public string distributorType;
    public int globalMinTiles;
    public float pointsPerCherry;
    public DateTime start;
    public DateTime end;
    public string stageBoosterIcon;
    public Dictionary<string, StageRewardDistributionData> stageRewards;
    public string bundle;
    
    public RewardDistributorData()
    {
        stageRewards = new Dictionary<string, StageRewardDistributionData>();
    }

    /// <summary>
    /// A missing or empty stage group name falls back to defaultRewardGroupName, and if that is
    /// empty too the result is null.
    /// </summary>
    public RewardGroupData GetRewardGroup(string stageRef)
    {
        string rewardGroupName = string.Empty;

        if (stageRewards.ContainsKey(stageRef) && !string.IsNullOrEmpty(stageRewards[stageRef].RewardGroupName))
        {
            rewardGroupName = stageRewards[stageRef].RewardGroupName;
        }
        else//default to the distributors reward group
        {
            rewardGroupName = defaultRewardGroupName;
        }

        if (!string.IsNullOrEmpty(rewardGroupName))
        {
            return BingoPop.Instance.userController.rewardGroups.GetRewardGroup(rewardGroupName);
        }

        return null;
    }

    public float GetPointsPerCherryForStage(string stageRef)
    {
        float points = pointsPerCherry;

        if (stageRewards.ContainsKey(stageRef) && stageRewards[stageRef].OverridePointsPerCherry)
        {
            points = stageRewards[stageRef].PointsPerCherry;
        }

        return points;
    }

    public bool IsActiveForStage(string stageRef)
    {
        // Both checks must pass: a stage whose points per cherry is 0 or below is inactive even
        // inside the time window.
        return IsActiveByTime() && GetPointsPerCherryForStage(stageRef) > 0f;
    }

    public void DownloadPackages()
    {
        if (!string.IsNullOrEmpty(bundle))
        {
            BingoPop.Instance.assetController.DownloadAssetBundle(bundle);
        }
    }

    /// <summary>
    /// A distributor with no bundle name counts as not downloaded.
    /// </summary>
    public bool ArePackagesDownloaded()
    {
        if (string.IsNullOrEmpty(bundle))
        {
            return false;
        }

        if (BingoPop.Instance.assetController.IsBundleDownloaded(bundle))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsActiveByTime()
    {
        DateTime now = BingoPop.Instance.time.UtcNow();
        // The extra second keeps the end moment itself active: half a second past end still
        // counts, while a full second past does not.
        return now >= start && now < end.AddSeconds(1);
    }

    /// <summary>
    /// Builds a copy of the stage's group holding exactly globalMinTiles rewards, each picked
    /// uniformly with repeats allowed. The picks share the original's RewardData objects rather
    /// than clones.
    /// </summary>
    public RewardGroupData GetCollectionRewardGroup(string stageRef)
    {
        RewardGroupData originalRewardGroup = GetRewardGroup(stageRef);

        if (originalRewardGroup == null)
        {
            return null;
        }

        RewardGroupData rewardGroup = originalRewardGroup.Clone();
        rewardGroup.Rewards.Clear();

        for (int i = 0; i < globalMinTiles; i++)
        {
            rewardGroup.Rewards.Add(originalRewardGroup.Rewards[Random.Range(0, originalRewardGroup.Rewards.Count)]);
        }

        return rewardGroup;           
    }
}

public class RewardGroupData
{
    public string GroupName;
    public List<RewardData> Rewards;

    /// <summary>
    /// Replaces any existing rewards, parsing each entry as a dictionary into a new RewardData.
    /// </summary>
    public void SetupGroup(string groupName, List<object> data)
    {
        Rewards = new List<RewardData>();
        GroupName = groupName;

        foreach (object d in data)
        {
            Dictionary<string, object> dict = d as Dictionary<string, object>;
            RewardData set = new RewardData();
            set.ParseJson(dict);
            Rewards.Add(set);
        }
    }

    public RewardGroupData Clone()
    {
        RewardGroupData data = new RewardGroupData();
        data.GroupName = GroupName;
        data.Rewards = new List<RewardData>();

        foreach (RewardData reward in Rewards)
        {
            data.Rewards.Add(reward.Clone());
        }

        return data;
    }

    /// <summary>
    /// Picks by cumulative weight: weights 2 and 3 give keys 2 and 5, and a roll of 3.4 lands on
    /// the second reward. The roll is kept 0.001 inside each end of the total.
    /// </summary>
    public RewardData GetRandomReward()
    {
        List<KeyValuePair<float, RewardData>> weightedRewards = new List<KeyValuePair<float, RewardData>>();
        float totalWeight = 0f;

        foreach (RewardData reward in Rewards)
        {
            totalWeight += reward.Weight;
            weightedRewards.Add(new KeyValuePair<float, RewardData>(totalWeight, reward));
        }

        float rand = Random.Range(0.001f, totalWeight - 0.001f);

        for (int x = 0; x < weightedRewards.Count; x++)
        {
            if (weightedRewards[x].Key >= rand)
            {
                return weightedRewards[x].Value;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the lowest-weight reward whose item the inventory holds none of. When all are owned,
    /// it returns the highest-weight reward if repeatLastReward is set, and null otherwise.
    /// </summary>
    public RewardData GetSequentialReward(bool repeatLastReward)
    {
        RewardData lowestReward = null;
        RewardData highestReward = null;
        RewardData lowestNotAcquiredReward = null;

        foreach (RewardData reward in Rewards)
        {
            if (lowestReward == null || reward.Weight < lowestReward.Weight)
            {
                lowestReward = reward;
            }

            if (highestReward == null || reward.Weight > highestReward.Weight)
            {
                highestReward = reward;
            }

            // The inventory is only queried for rewards lighter than the current candidate.
            if (lowestNotAcquiredReward == null || reward.Weight < lowestNotAcquiredReward.Weight)
            {
                double currentAmount = BingoPop.Instance.userController.Inventory.QuantityOfItem(reward.ItemName);

                if (currentAmount == 0)
                {
                    lowestNotAcquiredReward = reward;
                }
            }
        }

        if (lowestNotAcquiredReward != null)
        {
            return lowestNotAcquiredReward;
        }
        else if (repeatLastReward && highestReward != null)
        {
            return highestReward;
        }

        return null;
    }
}

public class RiggedGameData
{
    public int gameNumber;
    public int numberOfBingos;
    public float probability;
}
