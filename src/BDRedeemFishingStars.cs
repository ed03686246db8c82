/*
 * Handles the milestone redeem button: it refreshes the daily bonus when the star reward level has
 * changed since the stored previous count, then closes the window.
 */
using UnityEngine;

public class BDRedeemFishingStars : ButtonDelegate
{
    public GoneFishingMilestoneRedeemView view;
    public override void OnClick()
    {
        GameDataGoneFishing gameData = (GameDataGoneFishing)Singleton<BingoPop>.Instance.gameController.data;
        int currentCount = GoneFishinStarProgressBar.GetStarCount();
        int previousRewardLevel = GoneFishinStarProgressBar.GetRewardLevelForStarCount(gameData.previousStarCount);
        int currentRewardLevel = GoneFishinStarProgressBar.GetRewardLevelForStarCount(currentCount);
        // Levels are compared rather than raw counts, so extra stars within one tier trigger no
        // refresh.
        if (currentRewardLevel != previousRewardLevel)
        {
            Singleton<BingoPop>.Instance.userController.RefreshDailyBonus();
        }
        view.CloseWindow();
    }
}
