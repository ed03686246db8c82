/*
 * Shows itself only while the selected leader collection (friends or world for the current board)
 * is empty. Style recomputes this on Start, from OnLeadersChanged (which has the shape of a
 * collection-changed handler), and from OnStateChange, which stores the new screen and board
 * before restyling.
 */
using System.Collections.ObjectModel;
using UnityEngine;

public class LeaderboardEmptyView : MonoBehaviour
{
	public LeaderboardsWindowState view;
	public LeaderboardsWindowState.Screen leaderboardType;
	public LeaderboardsWindowState.Board leaderboardBoard;

	void Start()
	{
		Style();
	}

	ObservableCollection<LeaderboardData.Leader> GetLeaderCollection()
	{
		string boardKey = LeaderboardsWindowState.GetBoardKeyFromBoardType(leaderboardBoard);

		switch(leaderboardType)
		{
		case LeaderboardsWindowState.Screen.Friends:
			return view.leaderboard.leaderboardBoardData[boardKey].friendLeaders;
		case LeaderboardsWindowState.Screen.World:
			return view.leaderboard.leaderboardBoardData[boardKey].worldLeaders;
		}
		return view.leaderboard.leaderboardBoardData[boardKey].worldLeaders;
	}
	
	void OnLeadersChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		Style();
	}

	public void Style()
	{
		// Does nothing once the object is destroyed or before leaderboard data exists, so
		// visibility stays unchanged.
		if(this && view != null && view.leaderboard != null)
		{
			// A count of zero shows the empty view; a single leader or more hides it.
			gameObject.SetActive(GetLeaderCollection().Count <= 0);
		}
	}

	public void OnStateChange(object sender, LeaderboardsWindowState.Screen newScreenType, LeaderboardsWindowState.Board newBoardType)
	{
		leaderboardType = newScreenType;
		leaderboardBoard = newBoardType;

		Style();
	}
}
