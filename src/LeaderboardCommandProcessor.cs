/*
 * Handles collection_leaderboard. It fetches the named leaderboard fresh from the server, then
 * shows a prize dialog when the player's rank earns rewards, or a no-prize dialog unless the
 * no-prize expiry has passed. Process, HandleLeaderboardData and OnDialogClose run in that order
 * across callbacks and share the fields set along the way. In the dialog branches, rewards are
 * granted and the command acknowledged only when the dialog closes, so the next command waits for
 * the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardCommandProcessor : CommandProcessorBase
{
    private string leaderboardName;
    private LeaderboardData leaderboard;
    private System.DateTime expiry;
    private List<LeaderboardData.RewardInfo> rankRewards;

    public LeaderboardCommandProcessor()
    {
    }
    
    public override void Process()
    {
        rankRewards = new List<LeaderboardData.RewardInfo>();
        var obj = JSONHelper.Parse(Command.data);
        Dictionary<string, object> dict = (Dictionary<string, object>)obj;
        // The leaderboard key is required; if it is missing, the throw is caught by
        // ProcessNextCommand and the command is skipped as bad.
        leaderboardName = dict["leaderboard"].ToString();

        // When the expiry is missing or unparsable, expiry stays at default(DateTime).
        // HandleLeaderboardData treats that as never expiring, so the no-prize dialog is always
        // shown.
        if (dict.ContainsKeyAndValueNotNull("expiry_for_no_prize") && 
            System.DateTime.TryParse(dict["expiry_for_no_prize"].ToString(), out expiry) == false)
        {
            expiry = default(System.DateTime);
        }

        Singleton<BingoPop>.Instance.userController.leaderboards.GetLeaderboardData(leaderboardName, new List<string>() {"collection_event"}, HandleLeaderboardData, metaBucketFilter: true, refreshFromServer: true);
    }

    private void HandleLeaderboardData(LeaderboardData leaderboardData)
    {
        leaderboard = leaderboardData;

        // False when the player has no entry on the board (selfLeader is null) or when their rank
        // maps to no rewards. For example, rank 3 with two rewards gives true.
        bool hasRewards = leaderboardData.leaderboardBoardData["collection_event"].selfLeader != null ? leaderboardData.leaderboardBoardData["collection_event"].GetRewardsForRank(leaderboardData.leaderboardBoardData["collection_event"].selfLeader.rank).Count > 0 : false;

        if (hasRewards)
        {
            rankRewards = leaderboardData.leaderboardBoardData["collection_event"].GetRewardsForRank(leaderboardData.leaderboardBoardData["collection_event"].selfLeader.rank);
            CollectionLeaderboardPrizeView prizeDialog = (CollectionLeaderboardPrizeView)CollectionLeaderboardPrizeView.InstantiateWindowView(leaderboardData, rankRewards);
            prizeDialog.hideObservers += OnDialogClose;
            DialogController.ShowInQueue(prizeDialog, "default");
        }
        else
        {
            System.DateTime time = Singleton<BingoPop>.Instance.time.UtcNow();
            // Once the expiry has passed, no dialog is shown: the acknowledgement goes out as a
            // direct POST and the next command runs immediately.
            if (expiry != default(System.DateTime) && time.CompareTo(expiry) > 0)
            {
                //expired
                CommandQueue.AcknowledgeCommand(Command);
                CommandQueue.ProcessNextCommand();
            }
            else
            {
                //show the awesome failure
                CollectionLeaderboardNoPrizeView noPrizeDialog = (CollectionLeaderboardNoPrizeView)CollectionLeaderboardNoPrizeView.InstantiateWindowView(leaderboardData);
                noPrizeDialog.hideObservers += OnDialogClose;
                DialogController.ShowInQueue(noPrizeDialog, "default");
            }
        }
    }

    /// <summary>
    /// Grants each rank reward at its scaled amount, logs the grants, force-sends the inventory,
    /// acknowledges atomically and continues. The fields are reset afterwards. In the no-prize path
    /// rankRewards is empty, so only the acknowledgement happens.
    /// </summary>
    private void OnDialogClose(DialogView sender)
    {
        var selfLeader = leaderboard.leaderboardBoardData["collection_event"].selfLeader;

        if (rankRewards.Count > 0)
        {
            AnalyticsEventLog log = AnalyticsLogger.Create("collection_event_leaderboard", leaderboardName + "_leaderboard");
            log.EventData("points", selfLeader.score);
            log.EventData("position", selfLeader.rank);
            log.EventData("event_name", leaderboardName);

            // Reward fields are numbered from 1: two rewards add item_1, amount_1, item_2 and
            // amount_2 to the same event.
            for (int i = 0; i < rankRewards.Count; i++)
            {
                Singleton<BingoPop>.Instance.userController.Inventory.Transaction(rankRewards[i].reward.ItemName, rankRewards[i].GetScaledAmount(), "collection_leaderboard", leaderboardName);

                log.EventData("item_" + (i + 1).ToString(), rankRewards[i].reward.ItemName);
                log.EventData("amount_" + (i + 1).ToString(), rankRewards[i].GetScaledAmount());
            }

            Singleton<BingoPop>.Instance.userController.Inventory.ForceSendInventory(true);
            
            log.Send();
        }

        CommandQueue.AcknowledgeCommand(Command, true);
        Singleton<BingoPop>.Instance.atomicRouteController.DispatchRequest(() => { CommandQueue.ProcessNextCommand(); });

        leaderboardName = string.Empty;
        rankRewards.Clear();
        leaderboard = null;
    }
}
