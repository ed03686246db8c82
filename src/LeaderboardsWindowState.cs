/*
 * Holds the leaderboard window's selected screen and board and pushes every change to the screen
 * tabs, both LeaderboardScreen instances and the tab layout. Both selections start as unset, and
 * SetState runs only once both have been set; Start picks World and Daily if they are still unset.
 * For stage leaderboards the data is requested again when the theme changes or when the friends
 * flag is raised, with OnLeaderboardComplete restyling the empty view.
 */
using System.Collections.Specialized;
using UnityEngine;
using UnityEngine.UI;
using fastJSON;

// This view acts as a controller class for all of the screens in the stage leaderboard window.

public class LeaderboardsWindowState : WindowState {

	public LeaderboardScreen leaderboardScreen;
	public LeaderboardScreen payoutScreen;
	public LeaderboardEmptyView emptyView;
	public LeaderboardData leaderboard;
	public TabLayoutController tabController;

	public BPText resetCounter;
	public BPText quantityNameLabel;

	public BDLeaderboardScreenTab[] tabs;
	public BDLeaderboardBoardTab[] boardTypes;

	/// <summary>
	/// unset is the value for nothing chosen yet; ScreenOrBoardUnset checks it to hold back
	/// SetState.
	/// </summary>
	public enum Screen { Friends, World, Rewards, unset};
	public enum Board { Daily, Weekly, Alltime, Collection, unset};

	private Screen currentScreen = Screen.unset;
	private Board currentBoard = Board.unset;
	/// <summary>
	/// Raised by OnFriendsChanged and cleared in Update, so the new request is made from Update
	/// rather than from the event handler.
	/// </summary>
	protected bool friendsChangedFlag;
	public bool isStageLeaderboard = true;

	public override void ThemeChanged(object sender, object key, string theme, string oldTheme) {
		if(isStageLeaderboard){
			StageData stageData = BingoPop.Instance.userController.stages.GetStageByKey(theme);
			// The theme string is used as the stage key, the returned data replaces leaderboard,
			// and OnLeaderboardComplete is passed as the callback.
			leaderboard = BingoPop.Instance.userController.stageLeaderboards.GetLeaderboardData(stageData, true, true, OnLeaderboardComplete);
		}
	}

	protected override void Start() {
		base.Start();
		//IF loaded set current screen and board to unset, leaderboard should always start on world daily page.
		if (currentScreen == Screen.unset) {
			SetScreen(Screen.World);
		}
		if (currentBoard == Board.unset) {
			SetBoard(Board.Daily);
		}
	}

	protected override void Update() {
		// Nothing is requested until leaderboard has been assigned; until then the flag stays set.
		if (leaderboard != null && friendsChangedFlag) {
			friendsChangedFlag = false;
			if(isStageLeaderboard){
				// Requests data again for the stage named in the current data, passing false as
				// the third argument where ThemeChanged passes true. The result is not assigned
				// here.
				BingoPop.Instance.userController.stageLeaderboards.GetLeaderboardData(BingoPop.Instance.userController.stages.GetStageByKey(((StageLeaderboardData)leaderboard).stageKey), true, false, OnLeaderboardComplete);
			}
		}
		base.Update();
	}

	public void OnLeaderboardComplete() {
		// The implicit bool check on this is false once the Unity object is destroyed, so a
		// callback that arrives after the window is gone does nothing.
		if(this && emptyView != null) 
			emptyView.Style();
	}

	public bool ScreenOrBoardUnset() {
		if (currentScreen == Screen.unset || currentBoard == Board.unset) {
			return true;
		}
		return false;
	}

	public LeaderboardData.LeaderboardBoardData GetCurrentBoardData() {
		// Looks up the data by key string, so leaderboard must be loaded. With Board.unset the key
		// falls back to "daily".
		return leaderboard.leaderboardBoardData[GetCurrentBoardAsKey()];
	}

	public Screen GetCurrentScreen() {
		return currentScreen;
	}

	public string GetCurrentBoardAsKey() {
		return GetBoardKeyFromBoardType(currentBoard);
	}

	public Board GetCurrentBoard() {
		return currentBoard;
	}

	public bool DoesBoardHaveRewards(Board boardToCheck)
	{
		// unset has no board of its own, so it reports no rewards instead of looking up the
		// fallback key.
		if (boardToCheck == Board.unset)
			return false;
			
		return leaderboard.leaderboardBoardData[GetBoardKeyFromBoardType(boardToCheck)].HasRewards();
	}

	public bool CurrentBoardHasRewards()
	{
		return DoesBoardHaveRewards(currentBoard);
	}

	public void SetScreen(Screen screenType) {
		// Choosing the current screen again does nothing, so the views are not updated twice.
		if (currentScreen == screenType) {
			return;
		}
		currentScreen = screenType;
		// Whichever of the two selections is set first only records its value; the views update
		// once both are set.
		if (ScreenOrBoardUnset()) {
			return;
		}
		SetState();
	}

	public void SetBoard(Board boardType) {
		if (currentBoard == boardType) {
			return;
		}
		currentBoard = boardType;
		if (ScreenOrBoardUnset()) {
			return;
		}
		SetState();
	}

	/// <summary>
	/// The screen tabs are told first, then the list screen and the payout screen, and the tab
	/// layout is updated last.
	/// </summary>
	private void SetState() {
		foreach (BDLeaderboardScreenTab tab in tabs) {
			tab.OnScreenChange(this, currentScreen);
		}

		leaderboardScreen.OnStateChange(this, currentScreen, currentBoard);
		payoutScreen.OnStateChange(this, currentScreen, currentBoard);
		tabController.UpdateTabLayout();

	}

    /// <summary>
    /// Maps a board to its key in leaderboardBoardData; unset and any other value fall back to
    /// "daily".
    /// </summary>
    public static string GetBoardKeyFromBoardType(Board boardType)
    {
        switch (boardType)
        {
            case Board.Daily:
                return "daily";
            case Board.Weekly:
                return "weekly";
            case Board.Alltime:
                return "alltime";
            case Board.Collection:
                return "collection_event";
        }

        return "daily";
    }

	/// <summary>
	/// Only raises the flag; Update makes the request.
	/// </summary>
	private void OnFriendsChanged(object sender, NotifyCollectionChangedEventArgs e) {
		friendsChangedFlag = true;
	}
}
