// The leaderboard windows as their prefab files would hold them: the collection event leaderboard's no-prize window
// (three leader rows, each with its prize row) and the stage leaderboard window (its state with the leaders and payout
// screens, the screen and board tabs, and the leader row and payout list it makes) that the bet window's leaderboards
// button opens.
using System.Reflection;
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
		StageLeaderboardWindow();
	}

	// One state (the window's first), observing the window's theme (the stage); its world/friends screen and payout
	// screen; the friends, world and rewards tabs and the daily, weekly and all-time tabs, which the tab layout shows.
	static void StageLeaderboardWindow()
	{
		string path = LeaderboardController.LeaderboardWindowPrefab;
		LeaderboardController controller = ((GameObject)Resources.Load(path)).AddComponent<LeaderboardController>();
		Object.DestroyImmediate(controller.windowStateController.defaultState.gameObject);
		LeaderboardsWindowState state = Child<LeaderboardsWindowState>(controller, path + "/State");
		controller.windowStateController.windowStates = new WindowState[] { state };
		state.observeTheme = true;
		state.stateContentPrefab = null;
		state.leaderboardScreen.screen = LeaderboardsWindowState.Screen.World;
		state.payoutScreen.screen = LeaderboardsWindowState.Screen.Rewards;
		Object.DestroyImmediate(state.payoutScreen.rewardListView);
		state.tabs = new BDLeaderboardScreenTab[3];
		state.boardTypes = new BDLeaderboardBoardTab[3];
		for (int i = 0; i < 3; i++)
		{
			state.tabs[i] = Child<BDLeaderboardScreenTab>(state, path + "/ScreenTab" + i);
			state.tabs[i].screen = (LeaderboardsWindowState.Screen)i;
			state.boardTypes[i] = Child<BDLeaderboardBoardTab>(state, path + "/BoardTab" + i);
			state.boardTypes[i].board = (LeaderboardsWindowState.Board)i;
		}
		TabLayoutController layout = state.tabController;
		layout.friendsTab = state.tabs[0].gameObject;
		layout.worldTab = state.tabs[1].gameObject;
		layout.rewardsTab = state.tabs[2].gameObject;
		layout.dailyTab = state.boardTypes[0].gameObject;
		layout.weeklyTab = state.boardTypes[1].gameObject;
		layout.alltimeTab = state.boardTypes[2].gameObject;
		PointAt(controller.gameObject, state);
		HighStakesCardSelectView select = ((GameObject)Resources.Load(HighStakesCardSelectView.HighStakesCardSelectPrefab)).GetComponent<HighStakesCardSelectView>();
		ClickCall.Add(select.leaderboardsButton, select, "ShowLeaderboards");

		Resources.Load<GameObject>("Prefabs/Leaderboards/GenericLeaderListViewItem").AddComponent<LeaderListViewItem>();
		// The payout list's state is handed to it when the payout screen makes it.
		PointAt(Resources.Load<GameObject>("Prefabs/Leaderboards/StageLeaderboardRewardsView").AddComponent<LeaderboardRewardListView>().gameObject, null);
	}

	// Every reference to a leaderboard state inside the prefab is to its own state: the placeholders filling them go.
	static void PointAt(GameObject prefab, LeaderboardsWindowState state)
	{
		foreach (Component c in prefab.GetComponentsInChildren<Component>(true))
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.FieldType != typeof(LeaderboardsWindowState))
				{
					continue;
				}
				LeaderboardsWindowState placeholder = (LeaderboardsWindowState)f.GetValue(c);
				if (placeholder != null && placeholder != state)
				{
					Object.DestroyImmediate(placeholder.gameObject);
				}
				f.SetValue(c, state);
			}
		}
	}

	static T Child<T>(Component parent, string path) where T : Component
	{
		GameObject go = (GameObject)Resources.Load(path);
		go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}
}
