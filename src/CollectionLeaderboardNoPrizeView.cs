/*
 * Builds a podium-style window for the collection event that shows the top three world leaders of
 * the "collection_event" board and the prizes each of their ranks earns. The static
 * InstantiateWindowView creates the window from its prefab, stores the leaderboard data and only
 * then runs Setup, which reads that data. Setup fills three placed leader views and prize
 * containers slot by slot, and hides any slot that has no leader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionLeaderboardNoPrizeView : WindowController
{
	public static string collectionLeaderboardPrefab = "Prefabs/Leaderboards/CollectionLeaderboardNoPrizeView";
	public static string prizePrefab = "Prefabs/Leaderboards/CollectionLeaderboardPrizeItem_V2";

	public RectTransform[] prizeContainers;
	public LeaderListViewItem[] leaderViews;
	public LeaderboardData leaderboardData;

	public static WindowController InstantiateWindowView(LeaderboardData leaderboard)
	{
		CollectionLeaderboardNoPrizeView windowController = (CollectionLeaderboardNoPrizeView)WindowController.InstantiateWindowView(collectionLeaderboardPrefab, ViewDescriptionHelper.GetView("CollectionLeaderboardPrizeView"), Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud(), WindowView.WindowTheme.Unset);
		windowController.leaderboardData = leaderboard;
		windowController.Setup();
		return windowController;
	}

	public void Setup()
	{
		List<LeaderboardData.Leader> leaders = leaderboardData.leaderboardBoardData["collection_event"].worldLeaders.ToList();
		int startingIndex = 0;
		// A first entry that isn't rank 1 is skipped. For example, ranks [7, 1, 2, 3] give
		// startingIndex 1, so slots 0 to 2 show ranks 1, 2 and 3.
		if(leaders.Count > 0 && leaders[0].rank != 1)
		{
			startingIndex = 1;
		}
		// The slot index i - startingIndex always runs from 0 to 2, so leaderViews and
		// prizeContainers each need at least three entries.
		for(int i = startingIndex; i < 3 + startingIndex; i++)
		{
			// When there are fewer leaders than slots, the unfilled slot's leader view and prize
			// container are both hidden.
			if(i >= leaders.Count)
			{
				leaderViews[i - startingIndex].gameObject.SetActive(false);
				prizeContainers[i - startingIndex].gameObject.SetActive(false);
				continue;
			}
			leaderViews[i - startingIndex].data = leaders[i];
			leaderViews[i - startingIndex].SetupLeader();
			List<LeaderboardData.RewardInfo> rewards = leaderboardData.leaderboardBoardData["collection_event"].GetRewardsForRank(leaders[i].rank);
			foreach(LeaderboardData.RewardInfo rewardInfo in rewards)
			{
				int amount = rewardInfo.GetScaledAmount();
				// A reward whose scaled amount is zero gets no prize item.
				if(amount == 0) continue;
				GameObject item = (GameObject)Instantiate(Resources.Load(prizePrefab));
				item.transform.SetParent(prizeContainers[i - startingIndex], false);
				string iconPath = InventoryHelper.GetIconPath(rewardInfo.reward.ItemName);
				item.GetComponent<LeaderboardPrizeItemView>().Configure(iconPath, amount);
			}
		}
	}
}
