/*
 * Loads timed collection events from the server, parses each into CollectionData, and clears
 * inventory items left over from an earlier run of an event. The response is a list of event
 * dictionaries. ProcessResponse replaces the store and keys events by name, skipping entries
 * without an event name and logging any that fail to parse. Parsing also registers reward groups
 * with the user's reward groups and starts package downloads, and when an iteration number is
 * present it resets the matching inventory items. GetActiveCollectionEvents returns only events
 * whose packages are downloaded and whose time window is active.
 */
using System;
using System.Collections.Generic;
using fastJSON;
using UnityEngine;

public class NDCollections : NetworkData
{
    public NDCollections(
        string dataTag,
        string urlPath) : base(typeof(NDCollections).Name, dataTag, urlPath, NetworkData.QueryInterval.Default, true, typeof(NDCollectionsStore).Name)
    {
        // Requests are sent as GET.
        requestType = VelrilixRequestType.GET;
    }

    // Constructs the configurable parameters of NDCollections
    public static void Configure(ref NDCollections networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDCollections(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }

    // Verify if response contains any data
    protected override bool ValidateResponse(ref object response)
    {
        // Only checks that the top level is a list; the shape of each entry is dealt with during
        // processing.
        var dict = response as List<object>;
        if (dict == null)
        {
            VelrilixDebug.LogError( "NDCollection response data was invalid.");
            return false;
        }

        return true;
    }

    // Do the processing of the network resopnse, sort it into data for use by the game
    public override void ProcessResponse(ref object response)
    {
        // A new store is made for every response, so events missing from the latest data are
        // dropped.
        data = new NDCollectionsStore();
        NDCollectionsStore store = (NDCollectionsStore)data;
        base.ProcessResponse(ref response);

        // The type is checked again here with an early return and a log, so a non-list response
        // leaves the store empty instead of throwing.
        var myList = response as List<object>;
        if (myList == null)
        {
            VelrilixDebug.LogError("NDCollection response data was invalid.");
            return;
        }

        // Every element must be a dictionary, since the loop casts each entry.
        foreach (Dictionary<string, object> node in myList)
        {
            if (node.ContainsKeyAndValueNotNull("event_name"))
            {
                try
                {
                    var eventData = ParseEventData(node);
                    // Indexing by name means a later event with the same name overwrites an
                    // earlier one. A parse error skips only that event, and side effects already
                    // done, such as reward groups added, remain.
                    store.collections[eventData.name] = eventData;
                }
                catch (System.Exception e)
                {
                    VelrilixDebug.LogError("Error loading JSON from object request: " + e.Message);
                }
            }
        }
    }

    private CollectionData ParseEventData(Dictionary<string, object> node)
    {
        // Every field is optional: a key that is absent or null leaves that CollectionData field
        // at its default.
        var eventData = new CollectionData();

        if (node.ContainsKeyAndValueNotNull("event_name"))
        {
            eventData.name = node["event_name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("currency"))
        {
            eventData.currency = node["currency"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("display_name"))
        {
            eventData.displayName = node["display_name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("currency_display_name"))
        {
            eventData.currencyDisplayName = node["currency_display_name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("mountain_name"))
        {
            eventData.mountainName = node["mountain_name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("mountain_image"))
        {
            eventData.mountainImage = node["mountain_image"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("mountain_images"))
        {
            // The string is split on commas without trimming, so "a.png, b.png" gives "a.png" and
            // " b.png".
            var split = Convert.ToString(node["mountain_images"]).Split(',');

            eventData.mountainImages = new List<string>();

            for (int i = 0; i < split.Length; i++)
            {
                eventData.mountainImages.Add(split[i]);
            }
        }

        if (node.ContainsKeyAndValueNotNull("background_image"))
        {
            eventData.backgroundImage = node["background_image"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("reward_tab_image"))
        {
            eventData.rewardTabImage = node["reward_tab_image"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("collectible_background_image"))
        {
            eventData.collectibleBackgroundImage = node["collectible_background_image"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("scale_factor"))
        {
            eventData.scaleFactor = Convert.ToInt32(node["scale_factor"]);
        }

        if (node.ContainsKeyAndValueNotNull("leaderboard_reward_scale"))
        {
            eventData.leaderboardRewardScale = Convert.ToSingle(node["leaderboard_reward_scale"]);
        }

        if (node.ContainsKeyAndValueNotNull("start"))
        {
            // Dates are parsed from their string form by the game's time service; the same happens
            // for end, reward_start and reward_end.
            eventData.start = Singleton<BingoPop>.Instance.time.StringToDateTime(node["start"].ToString());
        }

        if (node.ContainsKeyAndValueNotNull("end"))
        {
            eventData.end = Singleton<BingoPop>.Instance.time.StringToDateTime(node["end"].ToString());
        }

        if (node.ContainsKeyAndValueNotNull("reward_start"))
        {
            eventData.rewardStart = Singleton<BingoPop>.Instance.time.StringToDateTime(node["reward_start"].ToString());
        }

        if (node.ContainsKeyAndValueNotNull("reward_end"))
        {
            eventData.rewardEnd = Singleton<BingoPop>.Instance.time.StringToDateTime(node["reward_end"].ToString());
        }

        if (node.ContainsKeyAndValueNotNull("collectibles_reward_group_data"))
        {
            var rewardGroupNode = node["collectibles_reward_group_data"] as Dictionary<string, object>;
            // The event's reward group goes into the user's reward groups during parsing, so it
            // stays registered even if a later step throws.
            Singleton<BingoPop>.Instance.userController.rewardGroups.AddRewardGroup(rewardGroupNode);
        }

        if (node.ContainsKeyAndValueNotNull("collectibles_reward_group_name"))
        {
            eventData.collectibleRewardGroupName = node["collectibles_reward_group_name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("has_leaderboard"))
        {
            eventData.hasLeaderboard = Convert.ToBoolean(node["has_leaderboard"]);
        }

        if (node.ContainsKeyAndValueNotNull("hud_image_path"))
        {
            eventData.hudImage = node["hud_image_path"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("popup_window"))
        {
            eventData.popupWindow = node["popup_window"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("stage_shortcut"))
        {
            eventData.stageShortcut = node["stage_shortcut"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("booster"))
        {
            eventData.booster = node["booster"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("bundle"))
        {
            eventData.bundle = node["bundle"].ToString();
            // Setting a bundle starts the package download at once, and GetActiveCollectionEvents
            // leaves the event out until ArePackagesDownloaded is true.
            eventData.DownloadPackages();
        }

        if (node.ContainsKeyAndValueNotNull("show_rewards"))
        {
            eventData.showRewards = Convert.ToBoolean(node["show_rewards"]);
        }

        // Rewards is always a fresh list, empty when the node has none, so sorting and the
        // rollover loop never meet null.
        eventData.rewards = new List<CollectionRewardData>();

        if (node.ContainsKeyAndValueNotNull("rewards"))
        {
            var nodeList = (List<object>)node["rewards"];
            // Each reward entry must be a dictionary. Fields missing from it keep their defaults,
            // so a reward without amount_required sorts as 0.
            foreach (Dictionary<string, object> nodeReward in nodeList)
            {
                var reward = new CollectionRewardData();

                if (nodeReward.ContainsKeyAndValueNotNull("amount_required"))
                {
                    reward.amountRequired = Convert.ToInt32(nodeReward["amount_required"]);
                }

                if (nodeReward.ContainsKeyAndValueNotNull("mountain"))
                {
                    reward.mountain = Convert.ToInt32(nodeReward["mountain"]);
                }

                if (nodeReward.ContainsKeyAndValueNotNull("tier"))
                {
                    reward.tier = Convert.ToInt32(nodeReward["tier"]);
                }

                if (nodeReward.ContainsKeyAndValueNotNull("tier_reward_group_name"))
                {
                    reward.rewardGroupName = nodeReward["tier_reward_group_name"].ToString();
                }

                if (nodeReward.ContainsKeyAndValueNotNull("sequential"))
                {
                    reward.isSequential = Convert.ToBoolean(nodeReward["sequential"]);
                }

                if (nodeReward.ContainsKeyAndValueNotNull("use_scale"))
                {
                    reward.giveScaledReward = Convert.ToBoolean(nodeReward["use_scale"]);
                }

                if (nodeReward.ContainsKeyAndValueNotNull("tier_reward_data"))
                {
                    var rewardGroupNode = nodeReward["tier_reward_data"] as Dictionary<string, object>;
                    // Each tier's reward group is registered with the user's reward groups in the
                    // same way as the event's own group.
                    Singleton<BingoPop>.Instance.userController.rewardGroups.AddRewardGroup(rewardGroupNode);
                }

                eventData.rewards.Add(reward);
            }
        }

        // Sort the reward by amount
        eventData.rewards.Sort(delegate(CollectionRewardData x, CollectionRewardData y)
        {
            // Sorts ascending by amountRequired, e.g. amounts 50, 10 and 30 become 10, 30, 50.
            // List.Sort is not stable, so rewards with equal amounts can come out in any order.
            return x.amountRequired.CompareTo(y.amountRequired);
        });

        int iteration = 0;
        // The rollover runs after the rewards are parsed and the reward groups are registered,
        // because DeleteOldIterationItems walks the rewards and looks up the collectible reward
        // group by name. Without an iteration key, nothing is deleted.
        if (node.ContainsKeyAndValueNotNull("iteration"))
        {
            iteration = Convert.ToInt32(node["iteration"]);
            DeleteOldIterationItems(eventData, iteration, eventData.collectibleRewardGroupName);
        }

        return eventData;
    }

    // Generates an empty data placeholder
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDCollectionsStore();
    }
    
    public void DeleteOldIterationItems(CollectionData eventData, int iteration, string rewardGroupName)
    {
        // With no reward group name, the method logs and returns before anything is cleared,
        // including the currency.
        if (string.IsNullOrEmpty(rewardGroupName))
        {
            VelrilixDebug.LogError("Empty reward group for collection event: " + eventData.name);
            return;
        }

        // Checks the event currency first, then each tier reward item named through
        // RewardItemName, then every item in the collectible reward group, all against the same
        // iteration string.
        DeleteItemIfOutOfDate(eventData.currency, iteration.ToString());

        foreach (var reward in eventData.rewards)
        {
            string itemName = eventData.RewardItemName(reward.mountain, reward.tier);
            DeleteItemIfOutOfDate(itemName, iteration.ToString());
        }

        var rewardGroup = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(rewardGroupName);
        foreach (var reward in rewardGroup.Rewards)
        {
            DeleteItemIfOutOfDate(reward.ItemName, iteration.ToString());
        }
    }

    private void DeleteItemIfOutOfDate(string itemName, string iteration)
    {
        // A missing item is created so the iteration trait can be stored on it.
        var item = Singleton<BingoPop>.Instance.userController.Inventory.GetItem(itemName);
        if (item == null)
        {
            item = Singleton<BingoPop>.Instance.userController.Inventory.CreateItem(itemName);
        }

        bool needsDelete = false;

        // An item with no iteration trait, or a different one, is stamped with the current
        // iteration and emptied. For example, an item tagged 3 loses its whole quantity when
        // iteration 4 arrives, while an item already tagged 4 is left alone, so repeated responses
        // for the same iteration delete nothing more.
        if (!item.ContainsKeyAndValueNotNull("collection_iteration"))
        {
            needsDelete = true;
            Singleton<BingoPop>.Instance.userController.Inventory.SetItemTrait(item.Ref, "collection_iteration", iteration.ToString());
        }
        else if (item["collection_iteration"].ToString() != iteration.ToString())
        {
            needsDelete = true;
            Singleton<BingoPop>.Instance.userController.Inventory.SetItemTrait(item.Ref, "collection_iteration", iteration.ToString());
        }

        if (needsDelete)
        {
            int quantity = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(item.Ref);
            // Removes the full held quantity in one transaction tagged with the rollover reasons;
            // a quantity of zero skips the transaction.
            if(quantity > 0)
            {
                Singleton<BingoPop>.Instance.userController.Inventory.Transaction(item.Ref, -quantity, "collection_event_rollover", "delete_old_iteration_items");
            }
        }
    }

    #region Update the collections list
    public List<CollectionData> GetActiveCollectionEvents()
    {
        var validEvents = new List<CollectionData>();

        // Filters on every call and returns a new list each time, which is empty when no event
        // qualifies.
        foreach (var collection in ((NDCollectionsStore)data).collections.Values)
        {
            if (collection.ArePackagesDownloaded() && collection.IsActiveByTime())
            {
                validEvents.Add(collection);
            }
        }

        return validEvents;
    }
    #endregion
}
