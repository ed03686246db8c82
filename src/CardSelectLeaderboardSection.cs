/*
 * Shows the daily leaderboard's first reward and a fixed set of leader rows for the current theme.
 * On each theme change it detaches OnRewardsChanged from the old board's rewards collection,
 * fetches data for the new stage, redraws and reattaches, so one subscription is live at a time.
 * BoardExists guards every access to the daily board.
 */
using System;
using System.Linq;
using UnityEngine;

public class CardSelectLeaderboardSection : CardSelectSection
{
    public BPText jackpotTextLabel;
    public StageLeaderboardData leaderboardData;
    public CardSelectLeaderView[] leaderViews;

    /// <summary>
    /// True only when the data, its board dictionary and a "daily" entry all exist.
    /// </summary>
    private bool BoardExists()
    {
        return leaderboardData != null && 
                leaderboardData.leaderboardBoardData != null && 
                leaderboardData.leaderboardBoardData.ContainsKey("daily");
    }

    /// <summary>
    /// Detaches before base cleanup so the rewards collection keeps no handler pointing at a
    /// destroyed section.
    /// </summary>
    protected override void OnDestroy()
    {
        if (BoardExists())
        {
            leaderboardData.leaderboardBoardData["daily"].rewards.CollectionChanged -= OnRewardsChanged;
        }

        base.OnDestroy();
    }

    public override void ThemeChanged(object sender, object key, string theme, string oldTheme)
    {
        base.ThemeChanged(sender, key, theme, oldTheme);

        // Remove prev observer
        if (BoardExists())
        {
            leaderboardData.leaderboardBoardData["daily"].rewards.CollectionChanged -= OnRewardsChanged;
        }

        // Check for board again and set observers
        leaderboardData = Singleton<BingoPop>.Instance.userController.stageLeaderboards.GetLeaderboardData(
            Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(theme),
            true, false, null);

        UpdateView();

        if (BoardExists())
        {
            leaderboardData.leaderboardBoardData["daily"].rewards.CollectionChanged += OnRewardsChanged;
        }
    }

    private void OnRewardsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        UpdateView();
    }

    private void UpdateView()
    {
        // An empty rewards list or a missing board blanks the label.
        if (BoardExists() &&
            leaderboardData.leaderboardBoardData["daily"].rewards.Count > 0)
        {
            jackpotTextLabel.SetText(leaderboardData.leaderboardBoardData["daily"].rewards[0].amount.ToString());
        }
        else
        {
            jackpotTextLabel.SetText(string.Empty, true);
        }

        if (BoardExists())
        {
            var offset = 0;
            // When the first world leader isn't rank 1, rows start from the second entry. E.g. 5
            // rows and 4 leaders with the first at rank 7: rows 0 to 2 show leaders 1 to 3, rows 3
            // and 4 are hidden.
            if (leaderboardData.leaderboardBoardData["daily"].worldLeaders.Count > 0 && 
                leaderboardData.leaderboardBoardData["daily"].worldLeaders[0].rank != 1)
            {
                offset = 1;
            }

            for (int i = 0; i < this.leaderViews.Length; i++)
            {
                if (i + offset < leaderboardData.leaderboardBoardData["daily"].worldLeaders.Count)
                {
                    this.leaderViews[i].gameObject.SetActive(true);
                    this.leaderViews[i].SetLeader(leaderboardData.leaderboardBoardData["daily"].worldLeaders[i+offset]);
                }
                else
                {
                    this.leaderViews[i].gameObject.SetActive(false);
                }
            }    
        }
    }
}
