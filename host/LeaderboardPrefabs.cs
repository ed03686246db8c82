// The collection event leaderboard's no-prize window as its prefab file would hold it: three leader rows, each with
// its prize row.
using UnityEngine;

public static class LeaderboardPrefabs
{
	public static void Setup()
	{
		string path = CollectionLeaderboardNoPrizeView.collectionLeaderboardPrefab;
		CollectionLeaderboardNoPrizeView view = ((GameObject)Resources.Load(path)).GetComponent<CollectionLeaderboardNoPrizeView>();
		view.leaderViews = new LeaderListViewItem[3];
		view.prizeContainers = new RectTransform[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject leader = (GameObject)Resources.Load(path + "/Leader" + i);
			leader.transform.SetParent(view.transform, false);
			view.leaderViews[i] = leader.AddComponent<LeaderListViewItem>();
			GameObject prizes = (GameObject)Resources.Load(path + "/Prizes" + i);
			prizes.transform.SetParent(view.transform, false);
			view.prizeContainers[i] = prizes.GetRectTransform();
		}
	}
}
