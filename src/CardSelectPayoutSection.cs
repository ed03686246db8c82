/*
 * Shows the cherry payout range for the themed stage as low-high text; a null theme leaves the
 * text unchanged.
 */
using UnityEngine;

public class CardSelectPayoutSection : CardSelectSection
{
    public BPText payoutText;

    public override void ThemeChanged(object sender, object key, string theme, string oldTheme)
    {
        if (theme != null) 
        {
            var stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(theme);
            var cherryForBingo = stageData.CherryRewardForBingo();
            // Low end is one bingo's reward; the high end is four times it, or twice it when the
            // stage allows at most two cards. E.g. a reward of 50 reads "50-200", or "50-100" for
            // a two-card stage.
            int lowRange = 1 * cherryForBingo;
            int highRange;
                        
            if (stageData.maxNumberOfCards != 2)
            {
                highRange = 4 * cherryForBingo;
            }
            else
            {
                highRange = 2 * cherryForBingo;
            }

            string payoutRange = lowRange.ToString() + "-" + highRange.ToString();
            payoutText.SetText(payoutRange);
        }
    }
}
