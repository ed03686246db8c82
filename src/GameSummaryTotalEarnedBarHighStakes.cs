/*
 * Adds the current bet per card to the High Stakes summary bar, after the shared bar setup has
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSummaryTotalEarnedBarHighStakes : GameSummaryTotalEarnedBar
{
    public BPText betPerCardLabel;

    public override void Initialize(GameSummaryView gameSummaryView, Dictionary<string, int> totals)
    {
        base.Initialize(gameSummaryView, totals);

        // The hard cast throws InvalidCastException if the running game's data is not
        // GameDataHighStakes.
        betPerCardLabel.SetText(((GameDataHighStakes)Singleton<BingoPop>.Instance.gameController.data).currentBetPerCard.ToString());
    }
}
