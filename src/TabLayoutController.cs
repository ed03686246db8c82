/*
 * Lays out the leaderboard window's tabs after each state change. UpdateTabLayout is called from
 * LeaderboardsWindowState.SetState. It animates the selected screen tab onto the front layer and
 * the others onto the back layer. It shows only the daily, weekly and alltime tabs that have data,
 * and on the rewards screen only those that also have rewards. It then resizes the tab strip and
 * the selector and moves the selector onto the current board's tab. The rewards tab is shown only
 * when the current board has rewards.
 */
using UnityEngine;

public class TabLayoutController : MonoBehaviour {

	public RectTransform referenceBoardTabsFrame;
	public GameObject boardTabs;
	public RectTransform tabsBackParent;
	public RectTransform tabsFrontParent;
	public RectTransform tabsReference;
	public RectTransform boardSelect;

	public GameObject dailyTab;
	public GameObject weeklyTab;
	public GameObject alltimeTab;
	public GameObject friendsTab;
	public GameObject worldTab;
	public GameObject rewardsTab;
	
	public LeaderboardsWindowState leaderboardState;
	public FollowRectTransformView boardTabSelectView;

	/// <summary>
	/// Full duration of a tab move. Raising the selected tab splits it 60/40 between two steps,
	/// 0.21 and 0.14 seconds.
	/// </summary>
	private float screenTabAnimateTime = 0.35f;

	void Start() {
		SetRewardTabVisibility();
	}

	public void UpdateTabLayout() {
		SetScreenTabPlacement();
		SetBoardTabVisibility();
		SetRewardTabVisibility();
		SetBoardSelectPosition();
	}

	private void SetScreenTabPlacement() {
		foreach (BDLeaderboardScreenTab tab in leaderboardState.tabs) {

			//if this is the currently selected tab
			if (tab.screen == leaderboardState.GetCurrentScreen()) {
				RectTransform rectRect = tab.GetRectTransform();

				//if it how isn't on top
				if (rectRect.parent != tabsFrontParent) {

					//chain two tweens together to make the switch
					GoTweenChain chain = new GoTweenChain();

					// A tab not yet initialized moves in 0.01 seconds, so the first layout snaps
					// into place. The first step lifts the tab 2 units above the reference line,
					// and the second settles it on the line.
					GoTween downTween = new GoTween(rectRect, tab.initialized? screenTabAnimateTime * 0.6f: 0.01f, new GoTweenConfig()
					                                .localPosition(new Vector3(rectRect.localPosition.x, tabsReference.localPosition.y + 2, rectRect.localPosition.z), false)
					                                .setEaseType(GoEaseType.CircOut));

					GoTween upTween = new GoTween(rectRect, tab.initialized? screenTabAnimateTime * 0.4f: 0.01f, new GoTweenConfig()
					                              .localPosition(new Vector3(rectRect.localPosition.x, tabsReference.localPosition.y, rectRect.localPosition.z), false)
					                              .setEaseType(GoEaseType.CircOut));

					chain.append(downTween);
					chain.append(upTween);

					
					// The tab switches to the front layer when the first step completes, halfway
					// through the chain.
					downTween.setOnCompleteHandler( (AbstractGoTween _) => 				
						tab.GetRectTransform().SetParent(tabsFrontParent, false));

					chain.play();
				}
			}

			//if this is not the selected tab we can move it back below the others and call it a day
			else {
                RectTransform rectRect = tab.GetRectTransform();
                // An unselected tab changes parent at once while keeping its world position, then
                // slides to 10 units below the reference line.
                tab.GetRectTransform().SetParent(tabsBackParent);

				//chain two tweens together to make the switch
				GoTweenChain chain = new GoTweenChain();
				
				GoTween downTween = new GoTween(rectRect, tab.initialized? screenTabAnimateTime: 0.01f, new GoTweenConfig()
				                                .localPosition(new Vector3(rectRect.localPosition.x, tabsReference.localPosition.y - 10, rectRect.localPosition.z), false)
				                                .setEaseType(GoEaseType.CircOut));
				
				chain.append(downTween);

				chain.play();
			}

			// From the second layout on, every tab animates for the full time.
			tab.initialized = true;
		}
	}

	private void SetBoardSelectPosition() {
		// Collection and unset leave the selector where it was.
		switch (leaderboardState.GetCurrentBoard()) {
			case LeaderboardsWindowState.Board.Daily:
				boardTabSelectView.SetTargetTransform(dailyTab.GetRectTransform());
				break;
			case LeaderboardsWindowState.Board.Weekly:
				boardTabSelectView.SetTargetTransform(weeklyTab.GetRectTransform());
				break;
			case LeaderboardsWindowState.Board.Alltime:
				boardTabSelectView.SetTargetTransform(alltimeTab.GetRectTransform());
				break;
			default:
				break;
		}
	}

	private void SetBoardTabVisibility() {
		float frameWidth = referenceBoardTabsFrame.rect.size.x;
		// Each board tab takes a third of the reference frame's width. For example, a frame 300
		// wide with only daily and weekly shown ends with a frame of 200 and two boards, so the
		// selector is 100 wide.
		float tabWidth = referenceBoardTabsFrame.rect.size.x / 3;
		bool daily = false;
		bool weekly = false;
		bool alltime = false;

		int numBoards = 0;

		// A board counts if its key exists in the data and, on the rewards screen, it also has
		// rewards. The collection_event key matches none of these checks.
		foreach (string board in leaderboardState.leaderboard.leaderboardBoardData.Keys) {
			if (board == "daily" && (leaderboardState.GetCurrentScreen() != LeaderboardsWindowState.Screen.Rewards 
				|| leaderboardState.DoesBoardHaveRewards(LeaderboardsWindowState.Board.Daily))) {
				daily = true;
				numBoards++;
			}
			if (board == "weekly" && (leaderboardState.GetCurrentScreen() != LeaderboardsWindowState.Screen.Rewards 
				|| leaderboardState.DoesBoardHaveRewards(LeaderboardsWindowState.Board.Weekly))) {
				weekly = true;
				numBoards++;
			}
			if (board == "alltime" && (	leaderboardState.GetCurrentScreen() != LeaderboardsWindowState.Screen.Rewards 
				|| leaderboardState.DoesBoardHaveRewards(LeaderboardsWindowState.Board.Alltime))) {
				alltime = true;
				numBoards++;
			}
		}

		// Held at a minimum of 1 so the selector width never divides by zero; with no boards,
		// frameWidth is already 0.
		numBoards = Mathf.Max(numBoards, 1);

		if (daily == false) {
			frameWidth = Mathf.Max(frameWidth - tabWidth, 0);
			dailyTab.SetActive(false);
		}
		else {
			dailyTab.SetActive(true);
		}

		if (weekly == false) {
			frameWidth = Mathf.Max(frameWidth - tabWidth, 0);
			weeklyTab.SetActive(false);
		}
		else {
			weeklyTab.SetActive(true);
		}

		if (alltime == false) {
			frameWidth = Mathf.Max(frameWidth - tabWidth, 0);
			alltimeTab.SetActive(false);
		}
		else {
			alltimeTab.SetActive(true);
		}

		// The strip's sizeDelta is the width difference, so it shrinks by one tab width for each
		// hidden tab; for example, one hidden tab of width 100 gives -100.
		boardTabs.GetRectTransform().sizeDelta = new Vector2(frameWidth - referenceBoardTabsFrame.rect.size.x, 0);
		boardSelect.sizeDelta = new Vector2(frameWidth / numBoards, boardSelect.sizeDelta.y);
	}

	private void SetRewardTabVisibility() {
		if (!leaderboardState.CurrentBoardHasRewards()) {
			rewardsTab.SetActive(false);
		} else {
			rewardsTab.SetActive(true);
		}
	}
}
