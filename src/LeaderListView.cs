/*
 * Binds a scrolling list of leaders through the ObservableCollectionView base to either the
 * friends or the world leader collection of one board, chosen by its screen type and board fields.
 * Each row it creates is told its screen and board, whether it stands for an ellipsis gap, and
 * which image cacher to use, and is then set up. After each layout pass the window's tabs and
 * quantity label are refreshed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class LeaderListView : ObservableCollectionView<LeaderboardData.Leader>
{
	public LeaderboardsWindowState view;
	public LeaderboardsWindowState.Screen leaderboardType;
	public LeaderboardsWindowState.Board leaderboardBoard;
	public BPImageCacher imageCacher;

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected void OnSelfLeaderChange(object sender, object key, LeaderboardData.Leader value, LeaderboardData.Leader oldValue)
	{
		// A change to the player's own entry only sets the base's refresh flag; it does not
		// rebuild the list here.
		listRefreshScheduled = true;
	}

	public override ObservableCollection<LeaderboardData.Leader> GetObservableCollection()
	{
		string boardKey = LeaderboardsWindowState.GetBoardKeyFromBoardType(leaderboardBoard);

		// Returns null until the window state has leaderboard data.
		if(view.leaderboard == null)
		{
			return null;
		}
		switch(leaderboardType)
		{
		case LeaderboardsWindowState.Screen.Friends:
			return view.leaderboard.leaderboardBoardData[boardKey].friendLeaders;
		case LeaderboardsWindowState.Screen.World:
			return view.leaderboard.leaderboardBoardData[boardKey].worldLeaders;
		}
		// Any screen value other than Friends or World falls back to the world leaders.
		return view.leaderboard.leaderboardBoardData[boardKey].worldLeaders;
	}

	public override string PrefabPath()
	{
		return "Prefabs/Leaderboards/GenericLeaderListViewItem";
	}

	protected override ListViewItem InstantiateListViewItem(int index, object item)
	{
		LeaderListViewItem listItem = (LeaderListViewItem) base.InstantiateListViewItem (index, item);
		listItem.screenType = leaderboardType;
		listItem.boardType = leaderboardBoard;

		LeaderboardData.Leader leader = item as LeaderboardData.Leader;
		// Ellipsis entries mark a gap in the ranks, and the row draws them as dots instead of a
		// profile.
		listItem.isDotDotDot = leader.isEllipsis;
		listItem.profilePicture.imageCacher = imageCacher;

		listItem.SetupLeader ();
		return listItem;
	}

	protected override void UpdateLayout(List<object> list)
	{
		base.UpdateLayout(list);

		view.tabController.UpdateTabLayout();

		view.quantityNameLabel.SetText(view.leaderboard.quantityLabel, true, false);
	}
}
