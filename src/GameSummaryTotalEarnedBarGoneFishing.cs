/*
 * Fills the stars label from the round totals, then runs the shared summary-bar setup. The label
 * is optional; totals must hold a "stars" entry when it is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSummaryTotalEarnedBarGoneFishing : GameSummaryTotalEarnedBar
{
    public BPText totalStars;

    public override void Initialize(GameSummaryView gameSummaryView, Dictionary<string, int> totals)
    {
        if (totalStars != null)
        {
            totalStars.SetText(totals["stars"].ToString());
        }
        base.Initialize(gameSummaryView, totals);
    }
}
