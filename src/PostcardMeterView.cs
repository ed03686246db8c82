/*
 * Converts the stage's merged and redeemed counts into a 0-to-1 progress value for the current
 * tier and passes it to UpdateProgress.
 */
using System;
using UnityEngine;

[Obsolete]
public class PostcardMeterView : ProgressMeterView {

    public void UpdatePostcardMeter(StageData stageData) {
        string mergedItem = ItemConstants.Postcard.Merged(stageData.stageRef);
        string redeemedItem = ItemConstants.Postcard.Complete(stageData.stageRef);

        double mergedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(mergedItem);
        double redeemedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(redeemedItem);
        int currentPostcardPieceCount = stageData.CurrentPostcardPieceCount();

        float progress;
        // A zero piece count gives 0 instead of dividing by zero.
        if(currentPostcardPieceCount == 0) {
            progress = 0;
        } else if(redeemedCount == 0) {
            progress = Mathf.Clamp01((float) mergedCount / currentPostcardPieceCount);
        } else if (redeemedCount >= stageData.postcardRewards.Count) {
            progress = 1;
        } else {
            // Progress counts only the merged pieces beyond the cumulative total of the tiers
            // already redeemed. Example: 1 redeemed, tier 1 totals 20, 30 merged and 20 current
            // pieces give (30 - 20) / 20 = 0.5.
            int lastTotal = stageData.GetTotalPieceCountAtTier((int)redeemedCount);
            double currentCount = mergedCount - lastTotal;
            progress = Mathf.Clamp01((float)currentCount / currentPostcardPieceCount);
        }
        
        UpdateProgress(progress);
    }
}
