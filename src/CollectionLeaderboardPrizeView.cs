/*
 * Shows the end-of-event reward window for the collection event: the top three world leaders of
 * the "collection_event" board, the rewards list the caller passes in, and a line naming the
 * player's own placing. InstantiateWindowView builds the window from its prefab, stores the
 * leaderboard and the rewards, then calls Setup, which reads both. Leader rows and prize items are
 * created from prefabs at runtime under their holders, not filled into fixed slots.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class CollectionLeaderboardPrizeView : WindowController 
{
	public static string collectionLeaderboardViewPrefab = "Prefabs/Leaderboards/CollectionLeaderboardPrizeView_V2";
	public static string leaderPrefab = "Prefabs/Leaderboards/CollectionLeaderboardLeaderItem";
	public static string prizePrefab = "Prefabs/Leaderboards/CollectionLeaderboardPrizeItem";

	public Text rewardText;
	public RectTransform leadersHolder;
	public RectTransform prizeHolder;

	public LeaderboardData leaderboardData;
	public List<LeaderboardData.RewardInfo> rewards;

	public static WindowController InstantiateWindowView(LeaderboardData leaderboard, List<LeaderboardData.RewardInfo> Rewards)
	{
		CollectionLeaderboardPrizeView windowController = (CollectionLeaderboardPrizeView)WindowController.InstantiateWindowView(collectionLeaderboardViewPrefab, ViewDescriptionHelper.GetView("CollectionLeaderboardPrizeView"), Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud(), WindowView.WindowTheme.Unset);
		windowController.leaderboardData = leaderboard;
		windowController.rewards = Rewards;
		windowController.Setup();
		return windowController;
	}

	public void Setup()
	{
		List<LeaderboardData.Leader> leaders = leaderboardData.leaderboardBoardData["collection_event"].worldLeaders.ToList();
		int startingIndex = 0;
		// A first entry that isn't ranked 1 is skipped, which shifts the three shown rows to the
		// entries after it.
		if(leaders.Count > 0 && leaders[0].rank != 1)
		{
			startingIndex = 1;
		}
		for(int i = startingIndex; i < 3 + startingIndex; i++)
		{
			// With fewer leaders than rows, the loop stops and no placeholder rows are made.
			if(i >= leaders.Count)
			{
				break;
			}
			GameObject leader = (GameObject)Instantiate(Resources.Load(leaderPrefab));
			leader.transform.SetParent(leadersHolder, false);
			LeaderListViewItem leaderListViewItem = leader.GetComponentInChildren<LeaderListViewItem>();
			leaderListViewItem.data = leaders[i];
			leaderListViewItem.SetupLeader();
		}
		// Rewards come from the caller rather than from a per-rank lookup. Any reward whose scaled
		// amount is zero is skipped.
		foreach(LeaderboardData.RewardInfo rewardInfo in rewards)
		{
			int amount = rewardInfo.GetScaledAmount();
			if(amount == 0) continue;

			GameObject item = (GameObject)Instantiate(Resources.Load(prizePrefab));
			item.transform.SetParent(prizeHolder, false);
			string iconPath = InventoryHelper.GetInventoryItemSpritePath(rewardInfo.reward.ItemName);
			item.GetComponent<LeaderboardPrizeItemView>().Configure(iconPath, amount);
		}
		// The placing comes from selfLeader.rank formatted by TextHelper.GetRanking. The rest of
		// the sentence is a fixed string.
		rewardText.text = "You placed " + TextHelper.GetRanking(leaderboardData.leaderboardBoardData["collection_event"].selfLeader.rank) + " overall in the event! Collect your rewards!";
	}
}
