/*
 * Computes the player's star total for the current stage and shows it as a fill bar and reward
 * markers. GetStarCount adds up the stars each fish earns from its distribution weight.
 * GetRewardLevelForStarCount maps a total to a reward tier index. Both are static and are also
 * called by the redeem view and the redeem button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoneFishinStarProgressBar : MonoBehaviour
{
    public Image ProgressBar;
    public PrizeDisplay[] Prizes;
    public BPText ProgressText;

    string ProgressStringValue = "{0}/{1}";

    public void SetFishProgressBar()
    {
        // The goal is fixed at 250, so the fill is starCount/250; for example, 100 stars give 0.4.
        int fishingGoal = 250;
        int starCount = GetStarCount();
        float currentProgressAmount = (float)starCount / (float)fishingGoal;

        ProgressBar.fillAmount = currentProgressAmount;
        ProgressText.SetText(String.Format(ProgressStringValue, starCount.ToString(), fishingGoal.ToString()));

        StageData stage = LobbyController.CurrentStage();
        List<int> rewardLevels = stage.goneFishinStageData.starsForReward;
        string spritePath = InventoryHelper.GetInventoryItemSpritePath("dailybonus");
        string prizeText = String.Format("+{0}", 1.ToString());
        string goalText = "10";
        // Prize marker i reads starsForReward[i], so the stage list needs at least as many entries
        // as there are markers.
        for (int i = 0; i < Prizes.Length; i++)
        {
            goalText = rewardLevels[i].ToString();
            if (starCount >= rewardLevels[i])
            {
                Prizes[i].SetPrizeEarned(true);
            }
            else
            {
                Prizes[i].SetPrizeEarned(false);
            }
            Prizes[i].SetPrizeState(spritePath, prizeText, goalText);
        }
    }

    public static int GetStarCount()
    {
        int starCount = 0;
        StageData stage = LobbyController.CurrentStage();

        List<Item> fishOfStage = Singleton<BingoPop>.Instance.itemCatalogue.GetItemsOfCategory(stage.collectionGroupName);

        for (int i = 0; i < fishOfStage.Count; i++)
        {
            Item fishItem = fishOfStage[i];
            float weight = InventoryHelper.GetFishDistributionWeight(fishItem.Ref);
            starCount += GoneFishingCollectionCard.GetStarCountFromWeight(weight);
        }

        return starCount;
    }

    public static int GetRewardLevelForStarCount(int _starCount)
    {
        StageData stage = LobbyController.CurrentStage();

        List<int> rewardLevels = stage.goneFishinStageData.starsForReward;
        int targetIndex = -1;
        for (int i = 0; i < rewardLevels.Count; i++)
        {
            // Keeps the first level the count is still below. With levels 10, 50, 100, a count of
            // 30 gives index 1. A count of 100 or more matches none and falls back to the last
            // index, 2.
            if ((_starCount < rewardLevels[i]) && (targetIndex == -1))
            {
                targetIndex = i;
            }
        }
        if (targetIndex == -1)
        {
            targetIndex = rewardLevels.Count - 1;
        }

        return targetIndex;
    }
}
