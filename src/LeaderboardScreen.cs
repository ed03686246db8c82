/*
 * Drives one screen of the leaderboard window, either the rewards (payouts) screen or a list
 * screen shared by Friends and World, according to its screen field. LeaderboardsWindowState calls
 * OnStateChange with the new screen and board. Each screen then sets its own visibility, builds
 * the rewards list from a prefab on first use, and refreshes its list when the board changes.
 * Update runs the optional countdown to the current board's end time, and hides the countdown
 * background while that end time equals the epoch value.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class LeaderboardScreen : MonoBehaviour {
	
	public LeaderboardsWindowState leaderboardController;
	public LeaderboardsWindowState.Screen screen;
	public LeaderboardsWindowState.Board board;

	public LeaderListView listView;

	public BPText countdownTimer;

	public GameObject rewardListView;
	public LeaderboardEmptyView emptyView;
	public BPText payoutText;
	public GameObject countdownTimerBackground;

	public RectTransform rewardParent;

	/// <summary>
	/// Collection boards use a separate rewards prefab; every other board uses the stage prefab.
	/// </summary>
	private const string collectionRewardPrefab = "Prefabs/Leaderboards/CollectionLeaderboardRewardsView";
	private const string stageRewardPrefab = "Prefabs/Leaderboards/StageLeaderboardRewardsView";

	public void OnStateChange( object sender, LeaderboardsWindowState.Screen newScreenType, LeaderboardsWindowState.Board newBoardType) {
		//if this is the payouts screen
		if (screen == LeaderboardsWindowState.Screen.Rewards) {
			//if there's no reward view create one
			if (rewardListView == null) {
				// The rewards list is created once, on the first state change, and the board in
				// that change decides which prefab is used.
				var prefabPath = stageRewardPrefab;
				if(newBoardType == LeaderboardsWindowState.Board.Collection)
					prefabPath = collectionRewardPrefab;
				
				rewardListView = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(prefabPath));
				rewardListView.transform.SetParent(rewardParent, false);
				// The new list becomes the ScrollRect's content, so it scrolls inside
				// rewardParent.
				rewardParent.GetComponent<ScrollRect>().content = rewardListView.GetRectTransform();

				//configure components for stage ones
				if (newBoardType != LeaderboardsWindowState.Board.Collection) {
					// Stage reward lists are given the controller and the scroll transform here,
					// while the collection list receives its data through RefreshView below.
					var listView = rewardListView.GetComponent<LeaderboardRewardListView>();
					listView.controller = leaderboardController;
					listView.scrollRectTransform = rewardParent;
				}
			}
			
			// The rewards screen is visible only when Rewards is requested, yet it still tracks
			// board changes below while hidden.
			gameObject.SetActive(screen == newScreenType);

			if (newScreenType == LeaderboardsWindowState.Screen.Rewards) {
				//refresh payout text
				var boardKey = TextHelper.UnderscoresToSpaces(LeaderboardsWindowState.GetBoardKeyFromBoardType(newBoardType));
				// The heading is built from the board's key string, so its wording follows
				// GetBoardKeyFromBoardType.
				payoutText.SetText(TextHelper.ToUpperFirstCharacter(boardKey + " Payouts"), true, false);
			}

			//if changing boards, new list
			if (board != newBoardType) {
				if (newBoardType == LeaderboardsWindowState.Board.Collection) {
					var listView = rewardListView.GetComponent<CollectionLeaderboardRewardListView>();
					listView.RefreshView(leaderboardController.GetCurrentBoardData());
				} else {
					var listView = rewardListView.GetComponent<LeaderboardRewardListView>();
					listView.RefreshListView();
				}

				board = newBoardType;
			}
		}
		//if this is a world/fb screen
		else if (screen == LeaderboardsWindowState.Screen.Friends || screen == LeaderboardsWindowState.Screen.World) {
			//only set active if its the new screen
			if (newScreenType == LeaderboardsWindowState.Screen.Friends || newScreenType == LeaderboardsWindowState.Screen.World) {
				// One list screen serves both Friends and World, so it takes on whichever of the
				// two was requested and refreshes for it.
				screen = newScreenType;
				board = newBoardType;
				listView.leaderboardType = newScreenType;
				listView.leaderboardBoard = newBoardType;

				listView.RefreshListView();
				// The empty-state view receives the same screen and board after the list has been
				// refreshed.
				emptyView.OnStateChange(this, newScreenType, newBoardType);
				this.gameObject.SetActive(true);
			} else {
				this.gameObject.SetActive(false);
			}
		}
	}

	void Update() {
		if (countdownTimer != null) {
			// The end time is read from the current board's data on every frame, so switching
			// boards moves the countdown to the new board.
			DateTime endTime = leaderboardController.GetCurrentBoardData().endTime;
			// An end time equal to the game's epoch value is treated as having no end, which hides
			// the timer background.
			if (!DateTime.Equals(endTime, BingoPop.Instance.time.Epoch)) {
				if (!countdownTimerBackground.gameObject.activeInHierarchy) {
					countdownTimerBackground.gameObject.SetActive(true);
				}
				UpdateTimer(endTime);
			} else {
				countdownTimerBackground.gameObject.SetActive(false);
			}
		}
	}

	void UpdateTimer(DateTime endTime) {
		// Remaining time is measured against the game's UTC clock.
		TimeSpan remainingTime = endTime - BingoPop.Instance.time.UtcNow();

		// The format depends on how much time is left. Past the end it shows zero; over 48 hours
		// it shows days and hours; over 1 and up to 48 hours it shows hours and minutes; 1 hour or
		// less shows minutes and seconds. For example, 30 hours left uses hours and minutes.
		if (remainingTime.TotalSeconds < 0) {
			countdownTimer.SetText("Refreshes in: " + BingoPop.Instance.time.TimeSpanToMinutesSecondsString(new TimeSpan(0)), false, false);
		}

		else if (remainingTime.TotalHours > 48) {
			countdownTimer.SetText("Refreshes in: " + BingoPop.Instance.time.TimeSpanToDaysHoursString(remainingTime), false, false);
		}

		else if (remainingTime.TotalHours <= 48 && remainingTime.TotalHours > 1) {
			countdownTimer.SetText("Refreshes in: " + BingoPop.Instance.time.TimeSpanToHoursMinutesString(remainingTime), false, false);
		}

		else {
			countdownTimer.SetText("Refreshes in: " + BingoPop.Instance.time.TimeSpanToMinutesSecondsString(remainingTime), false, false);
		}
	}
}
