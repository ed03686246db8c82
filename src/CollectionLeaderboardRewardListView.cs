/*
 * Fills its own transform with one row per reward rank band of a leaderboard, and each row holds a
 * prize view for every reward in that band. It populates only once: later RefreshView calls return
 * early, and so do calls for a board with no rewards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionLeaderboardRewardListView : MonoBehaviour
{
    const string listPrefab = "Prefabs/Leaderboards/CollectionLeaderboardRewardListViewItem";
	const string prizePrefab = "Prefabs/Leaderboards/MultiPrizeView";

	private bool populated;

	public void RefreshView(LeaderboardData.LeaderboardBoardData leaderboard)
	{
		// do nothing if there are no rewards or we've already populated the view
		if(!leaderboard.HasRewards() || populated) return;

		// Walks the rank bands by jumping i past each band's upper bound. For example, bands 1-1,
		// 2-5 and 6-10 query ranks 1, 2 and 6, then 11, which returns nothing and ends the loop.
		int i = 1;
		while(true)
		{
			List<LeaderboardData.RewardInfo> rewards = leaderboard.GetRewardsForRank(i);
			if(rewards.Count == 0) break; // we are at the end of the list, stop this
			GameObject listItemObject = GameObject.Instantiate(Resources.Load<GameObject>(listPrefab));
			listItemObject.transform.SetParent(transform, false);
			CollectionLeaderboardRewardListViewItem listItem = listItemObject.GetComponent<CollectionLeaderboardRewardListViewItem>();
			// The row label takes its range from the first reward of the band.
			listItem.Setup(rewards[0].rangeLower, rewards[0].rangeUpper);

			foreach(LeaderboardData.RewardInfo rewardInfo in rewards)
			{
				GameObject prizeObject = GameObject.Instantiate(Resources.Load<GameObject>(prizePrefab));
				prizeObject.transform.SetParent(listItem.prizeParent, false);
				prizeObject.GetComponent<LeaderboardPrizeComponentView>().Setup(rewardInfo);
				i = rewardInfo.rangeUpper + 1;
			}
		}
		populated = true;
	}
}
