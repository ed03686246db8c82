/*
 * Keeps reward groups by name, filled from a downloaded JSON list and from group data that other
 * loaders pass in through AddRewardGroup. A download adds to the existing store rather than
 * replacing it, and a group arriving under a known name replaces the older one, so the latest
 * definition from either source wins.
 */
using System.Collections.Generic;

public class NDRewardGroupsStore : NetworkDataStore
{
    public Dictionary<string, RewardGroupData> rewardGroups = new Dictionary<string, RewardGroupData>();
}

public class NDRewardGroups : NetworkData
{
    /// <summary>
    /// Set by Configure to the store that data pointed to at that moment; GetStageRewardTiles reads
    /// through this field, while GetRewardGroup reads data directly.
    /// </summary>
    NDRewardGroupsStore GroupData;

    public NDRewardGroups(string dataTag, string urlPath)
        : base("NDRewardGroups", dataTag, urlPath, QueryInterval.ThirtyMinutes, true, "NDRewardGroupsStore")
    {
        requestType = VelrilixRequestType.GET;
    }

    public static void Configure(ref NDRewardGroups rewardGroupData, string dataTag, string urlPath)
    {
        if (rewardGroupData == null)
        {
            rewardGroupData = new NDRewardGroups(dataTag, urlPath);
        }
        else
        {
            rewardGroupData.Configure(dataTag, urlPath);
        }

        rewardGroupData.GroupData = rewardGroupData.data as NDRewardGroupsStore;
    }

    #region API Get Methods
    public RewardGroupData GetRewardGroup(string rewardGroupName)
    {
        if ((data as NDRewardGroupsStore).rewardGroups.ContainsKey(rewardGroupName))
        {
            return (data as NDRewardGroupsStore).rewardGroups[rewardGroupName];
        }

        return null;
    }

    /// <summary>
    /// Looks up the stage's rewardTileGroup name among the stored groups; returns null when that
    /// name is not stored.
    /// </summary>
    public RewardGroupData GetStageRewardTiles(string stageRef)
    {
        StageData aStage = BingoPop.Instance.userController.stages.GetStageByKey(stageRef);

        string rewardTileGroupName = aStage.rewardTileGroup;
        if (GroupData.rewardGroups.ContainsKey(rewardTileGroupName))
        {
            return GroupData.rewardGroups[rewardTileGroupName];
        }

        return null;
    }
    #endregion
    // Can be called after downloading NDRewardGroups to create or update Reward Groups
    public void AddRewardGroup(Dictionary<string, object> json)
    {
        // Creates the store on demand so groups can be added before any download has arrived.
        if (data == null)
        {
            data = new NDRewardGroupsStore();
        }

        NDRewardGroupsStore currentData = data as NDRewardGroupsStore;

        // Both "group_name" and "reward_data" must be present; otherwise an error is logged and
        // the store is left unchanged.
        if (!json.ContainsKey("group_name") || !json.ContainsKey("reward_data"))
        {
            VelrilixDebug.LogError("NDRewardGroups: Invalid json sent to AddRewardGroup");
            return;
        }

        string groupName = json["group_name"].ToString();
        List<object> rewardData = json["reward_data"] as List<object>;

        RewardGroupData newRewardGroupData = new RewardGroupData();

        newRewardGroupData.SetupGroup(groupName, rewardData);

        // Removing before adding makes a repeated name replace the stored group instead of
        // throwing.
        if (currentData.rewardGroups.ContainsKey(groupName))
        {
            currentData.rewardGroups.Remove(groupName);
        }

        currentData.rewardGroups.Add(groupName, newRewardGroupData);
    }

    /// <summary>
    /// Unlike the other loaders, this endpoint's reply must be a top-level JSON list of group
    /// objects.
    /// </summary>
    protected override bool ValidateResponse(ref object response)
    {
        List<object> inKeys = response as List<object>;
        if (inKeys == null) // Something went wrong, we were expecting a JSON list
        {
            return false;
        }

        return true;
    }

    public override void ProcessResponse(ref object response)
    {
        base.ProcessResponse(ref response);

        // The store is reused, not recreated, so groups registered earlier, such as those from
        // distributors, survive a download.
        if (data == null)
        {
            data = new NDRewardGroupsStore();
        }

        List<object> config = response as List<object>;

        foreach (object rewardGroupData in config)
        {
            Dictionary<string, object> json = rewardGroupData as Dictionary<string, object>;
            AddRewardGroup(json);
        }
    }

    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDRewardGroupsStore();
    }
}
