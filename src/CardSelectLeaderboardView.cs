/*
 * Fills leader rows from the current stage's daily leaderboard, shows a no-data object when every
 * row is empty, and hides the whole view in Start when no daily board exists. UpdateView is also
 * handed to GetLeaderboardData.
 */
using System;
using UnityEngine;

public class CardSelectLeaderboardView : MonoBehaviour 
{
	public LeaderListViewItem[] leaderViews;
	public GameObject NoDataVis;

	private StageData stageData;
	private StageLeaderboardData leaderboardData;

	// MonoBehaviour
	void Start ()
	{
		stageData = LobbyController.CurrentStage();
		leaderboardData = Singleton<BingoPop>.Instance.userController.stageLeaderboards.GetLeaderboardData(stageData, true, false, UpdateView);

		if(!leaderboardData.leaderboardBoardData.ContainsKey("daily"))
		{
			// Hide screen. There's not much!
			gameObject.SetActive(false);
		}
		else
		{	
			this.UpdateView();
		}
	}

	private bool BoardExists()
	{
		return leaderboardData != null && 
				leaderboardData.leaderboardBoardData != null && 
				leaderboardData.leaderboardBoardData.ContainsKey("daily");
	}

	private void UpdateView()
	{
		if (this.BoardExists())
		{
			var offset = 0;
			// Skips the first leader when it isn't rank 1, so the first row starts at the second
			// entry.
			if (leaderboardData.leaderboardBoardData["daily"].worldLeaders.Count > 0 && 
				leaderboardData.leaderboardBoardData["daily"].worldLeaders[0].rank != 1)
			{
				offset = 1;
			}

			// Reset on every filled row, so it counts only trailing empty rows and reaches the row
			// count only when no row was filled.
			int missingLeaders = 0;
                        
			for(int i = 0; i < this.leaderViews.Length; i++)
			{
				if (i + offset < leaderboardData.leaderboardBoardData["daily"].worldLeaders.Count)
				{
					this.leaderViews[i].gameObject.SetActive(true);
					this.leaderViews[i].data = leaderboardData.leaderboardBoardData["daily"].worldLeaders[i + offset];
					this.leaderViews[i].SetupLeader();
					missingLeaders = 0;
				}
				else
				{
					this.leaderViews[i].gameObject.SetActive(false);
					missingLeaders++;
				}
			}

			// NoDataVis is optional; both branches check it before use.
			if(missingLeaders >= leaderViews.Length && NoDataVis != null)
			{
				NoDataVis.SetActive(true);
			}
			else if(NoDataVis != null)
			{
				NoDataVis.SetActive(false);
			}
		}
	}
}
