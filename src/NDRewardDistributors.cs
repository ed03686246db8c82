/*
 * Loads reward distributors, each with a type, an optional bundle to download, an active time
 * window and per-stage overrides, and works out which distributor supplies a stage's rewards.
 * Parsing also registers any embedded reward group data in the user's reward groups, so
 * downloading distributors changes that shared collection as a side effect. Lookups filter
 * distributors by type, downloaded packages and time, use only the first match, and pick the
 * stage's collection group or normal group depending on the type.
 */
using System;
using System.Collections.Generic;

public class NDRewardDistributorsStore : NetworkDataStore
{
    public List<RewardDistributorData> rewardDistributors = new List<RewardDistributorData>();
}

public class NDRewardDistributors : NetworkData
{
    #region Enum
    /// <summary>
    /// Each value has the same spelling as the distributor_type text that ProcessResponse stores,
    /// which GetActiveDistributors compares against.
    /// </summary>
    public enum DistributorType
    {
        Global,
        CollectionEvent,
    }
    #endregion // Enum

    public NDRewardDistributors(string dataTag, string urlPath)
        : base("NDRewardDistributors", dataTag, urlPath, QueryInterval.ThirtyMinutes, true, "NDRewardDistributorsStore")
    {
        requestType = VelrilixRequestType.GET;
    }

    /// <summary>
    /// Only an existing instance is flagged to force a fresh query before it is reconfigured; a
    /// newly created one is not.
    /// </summary>
    public static void Configure(ref NDRewardDistributors networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDRewardDistributors(dataTag, urlPath);
        }
        else
        {
            networkData.forceQueryUpdateOnConfigure = true;
            networkData.Configure(dataTag, urlPath);
        }
    }

    #region API Get Methods
    /// <summary>
    /// Keeps distributors whose type text equals the requested type, whose packages report as
    /// downloaded and which are active at the current time; the result is a new list and may be
    /// empty.
    /// </summary>
    public List<RewardDistributorData> GetActiveDistributors(DistributorType distributorType)
    {
        string distributorFilterString = "Global";
        if (distributorType == DistributorType.CollectionEvent)
        {
            distributorFilterString = "CollectionEvent";
        }

        List<RewardDistributorData> activeDistributors = new List<RewardDistributorData>();
        foreach (RewardDistributorData distributor in (data as NDRewardDistributorsStore).rewardDistributors)
        {
            if (distributorFilterString == distributor.distributorType &&
                distributor.ArePackagesDownloaded() &&
                distributor.IsActiveByTime())
            {
                activeDistributors.Add(distributor);
            }
        }

        return activeDistributors;
    }

    /*
     This function is a Helper function that will find a Global or Collection Event distributor for a certain Stage. The result will be returned as a list in the standard parameter.
     It will return the standard "stage reward group" for a Global distributor, or the "event reward group" for the Collection Event distributor
    */
    public List<RewardGroupData> GetStageDistributorRewards(string stageRef, DistributorType distributorType)
    {
        // Returns a list of at most one group: empty when no distributor is active or the stage
        // has no group, otherwise the group from the first active distributor.
        List<RewardGroupData> activeRewardList = new List<RewardGroupData>();

        List<RewardDistributorData> activeDistributors = GetActiveDistributors(distributorType);
        // We should ever have 1 Active distributor. If we find more than one, by default it will use the first chosen one
        if (activeDistributors.Count > 0)
        {
            RewardDistributorData distributor = activeDistributors[0];
            RewardGroupData rewards = null;
            if (distributorType == DistributorType.CollectionEvent)
            {
                // This distributor type will use the Event Prize group names
                rewards = distributor.GetCollectionRewardGroup(stageRef);
            }
            else
            {
                // the default distributor type will use normal rulesets
                rewards = distributor.GetRewardGroup(stageRef);
            }

            if (rewards != null)
            {
                activeRewardList.Add(rewards);
            }
        }

        return activeRewardList;
    }
    #endregion
    /// <summary>
    /// Requires a top-level object holding "distributors"; the shape of each entry is only checked
    /// while parsing.
    /// </summary>
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> inKeys = response as Dictionary<string, object>;
        if (inKeys == null) // Something went wrong, we were expecting a JSON object not a list
        {
            return false;
        }
        if (!inKeys.ContainsKey("distributors")) // Something went wrong, we expected these values from this endpoint
        {
            return false;
        }
        return true;
    }

    public override void ProcessResponse(ref object response)
    {
        // A fresh store on each download means a distributor dropped by the server is no longer
        // returned by the lookups.
        data = new NDRewardDistributorsStore();
        NDRewardDistributorsStore store = data as NDRewardDistributorsStore;

        base.ProcessResponse(ref response);

        Dictionary<string, object> config = response as Dictionary<string, object>;

        // Each entry holds a nested "distributor" object with the type and default group, while
        // timing, bundle, points and stage overrides sit on the entry itself.
        foreach (Dictionary<string, object> distributor in (List<object>)config["distributors"])
        {
            RewardDistributorData newDistributorData = new RewardDistributorData();

            // distributor data will be split up. The top part is the labelling and id. The sections below are the packaging and the rewards
            Dictionary<string, object> distributorInfo = (Dictionary<string, object>)distributor["distributor"];

            if (distributorInfo.ContainsKeyAndValueNotNull("distributor_type"))
            {
                newDistributorData.distributorType = distributorInfo["distributor_type"].ToString();
            }
            else
            {
                // all distributors are "Global" distributors unless specified otherwise
                newDistributorData.distributorType = "Global";
            }

            if (distributorInfo.ContainsKeyAndValueNotNull("default_reward_group_name"))
            {
                newDistributorData.defaultRewardGroupName = distributorInfo["default_reward_group_name"].ToString();
            }

            // Group data is registered in the user's reward groups straight away, before this
            // distributor is added to the store.
            if (distributorInfo.ContainsKeyAndValueNotNull("default_reward_group_data"))
            {
                Dictionary<string, object> rewardGroupData = distributorInfo["default_reward_group_data"] as Dictionary<string, object>;
                if (rewardGroupData != null)
                {
                    // Sets up RewardGroup from json packet - if a group with the same name already exists it's overwritten
                    BingoPop.Instance.userController.rewardGroups.AddRewardGroup(rewardGroupData);
                }
            }

            // this is used if the user does not have any tiles unlocked in the stage
            newDistributorData.globalMinTiles = 5;

            if (distributor.ContainsKeyAndValueNotNull("points_per_cherry"))
            {
                newDistributorData.pointsPerCherry = Convert.ToSingle(distributor["points_per_cherry"]);
            }

            if (distributor.ContainsKeyAndValueNotNull("booster_icon"))
            {
                newDistributorData.stageBoosterIcon = distributor["booster_icon"].ToString();
            }

            // Start and end are converted by the game's time service; when absent they keep
            // RewardDistributorData's initial values.
            if (distributor.ContainsKeyAndValueNotNull("start"))
            {
                newDistributorData.start = BingoPop.Instance.time.StringToDateTime(distributor["start"].ToString());
            }

            if (distributor.ContainsKeyAndValueNotNull("end"))
            {
                newDistributorData.end = BingoPop.Instance.time.StringToDateTime(distributor["end"].ToString());
            }

            // The bundle download starts during parsing; until ArePackagesDownloaded reports true,
            // GetActiveDistributors leaves this distributor out.
            if (distributor.ContainsKeyAndValueNotNull("bundle"))
            {
                // at this point, we want to download any bundles associated with distribution
                newDistributorData.bundle = distributor["bundle"].ToString();
                newDistributorData.DownloadPackages();
            }

            // stage_overrides may be absent or null, which leaves no overrides; each key is a stage ref whose
            // StageRewardDistributionData is created once and then filled from its value.
            Dictionary<string, object> stageOverride = distributor.ContainsKeyAndValueNotNull("stage_overrides") ? distributor["stage_overrides"] as Dictionary<string, object> : null;

            foreach (string aStageRef in (stageOverride ?? new Dictionary<string, object>()).Keys)
            {
                Dictionary<string, object> val = stageOverride[aStageRef] as Dictionary<string, object>;

                if (!newDistributorData.stageRewards.ContainsKey(aStageRef))
                {
                    newDistributorData.stageRewards.Add(aStageRef, new StageRewardDistributionData());
                    newDistributorData.stageRewards[aStageRef].stageRef = aStageRef;
                }

                StageRewardDistributionData distribData = newDistributorData.stageRewards[aStageRef];

                // A null override value still leaves an entry for the stage, with default
                // settings.
                if (val != null)
                {
                    // Setting the flag together with the value marks this stage's points per
                    // cherry as overridden.
                    if (val.ContainsKey("override_points_per_cherry"))
                    {
                        distribData.PointsPerCherry = float.Parse(val["override_points_per_cherry"].ToString());
                        distribData.OverridePointsPerCherry = true;
                    }

                    // The group name is recorded only when both keys exist and the data is an
                    // object; otherwise the stage keeps no group name and nothing is registered.
                    if (val.ContainsKey("reward_group") && val.ContainsKey("reward_group_data"))
                    {
                        Dictionary<string, object> rewardGroupData = (val["reward_group_data"] as Dictionary<string, object>);
                        if (rewardGroupData != null)
                        {
                            distribData.RewardGroupName = val["reward_group"].ToString();

                            // Sets up RewardGroup from json packet - if a group with the same name already exists it's overwritten
                            BingoPop.Instance.userController.rewardGroups.AddRewardGroup(rewardGroupData);
                        }
                    }
                }
            }

            store.rewardDistributors.Add(newDistributorData);
        }
    }

    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDRewardDistributorsStore();
    }
}
