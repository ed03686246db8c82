/*
 * Drives a redeem button that pulses and is enabled only while enough merged pieces exist to
 * redeem the next postcard tier. Start builds the pulse tween and watches the theme notifier. Each
 * non-null theme value becomes the stage key, which swaps the merged and complete inventory
 * observers. Any quantity change runs UpdateState through HasMergedEnoughToRedeemPostcard. A click
 * opens the redeem window and, if the button was enabled, pauses the pulse and disables the
 * button.
 */
using System;
using UnityEngine;

[Obsolete]
public class BDRedeemPostcard : ButtonDelegate {
    private GoTween pulseAnimation;
    public ThemeNotifier themeNotifier;

    private string stageKey;

    private void Start() {
        // The tween is built on the parent transform and kept, so UpdateState plays and pauses
        // this same instance.
        pulseAnimation = Animated2D.Pulse(transform.parent.transform, 1.0f, new Vector3(1.15f, 1.15f, 1f));

        // The stage key comes from the theme notifier rather than from the lobby's current stage.
        themeNotifier.kv.AddValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged, true);
    }

    private void OnDestroy() {
        // Unsubscribes only if a theme ever set a stage key.
        if (stageKey != null && Singleton<BingoPop>.Instance.userController != null) {
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(stageKey), QuantityChanged);
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(stageKey), QuantityChanged);
        }
    }

    private void UpdateStageKey(string stageKey) {
        if (this.stageKey != null) {
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), QuantityChanged);
            Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), QuantityChanged);
        }

        this.stageKey = stageKey;

        Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), QuantityChanged, true);
        Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), QuantityChanged, true);
    }

    /// <summary>
    /// Public and static, so it can be asked for any stage. With no reward tiers each postcard
    /// needs a fixed number of pieces: for example, 20 pieces with 2 redeemed needs 60 merged.
    /// Otherwise it needs the next tier's cumulative total, and it returns false once every tier is
    /// redeemed.
    /// </summary>
    public static bool HasMergedEnoughToRedeemPostcard(StageData stageData) {
        var mergedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Merged(stageData.stageRef));
        var redeemedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageData.stageRef));
        if (stageData.postcardRewards.Count == 0) {
            if (mergedCount >= (redeemedCount + 1) * stageData.totalPostcardPieces) {
                return true;
            }
            return false;
        }


        if(redeemedCount >= stageData.postcardRewards.Count) {
            return false;
        }

        int nextTier = redeemedCount + 1;
        int nextCount = stageData.GetTotalPieceCountAtTier(nextTier);

        if(mergedCount >= nextCount) {
            return true;
        }
        return false;
    }

    private void UpdateState() {
        StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
        if(HasMergedEnoughToRedeemPostcard(stageData)) {
            this.button.state = BPButton.State.Normal;
            pulseAnimation.play();
        } else {
            Animated2D.PausePulse(this.transform.parent.transform, pulseAnimation);
            this.button.state = BPButton.State.Disabled;
        }
    }

    public void ThemeChanged(object sender, object key, string theme, string oldTheme) {
        // Null theme values are ignored, which leaves the current subscriptions in place.
        if(theme != null) {
            UpdateStageKey(theme);
        }
    }

    public void QuantityChanged(object sender, object key, int quantity, int oldQuantity) {
        UpdateState();
    }

    public override void OnClick() {
        // The window opens whatever the button state. Only the pulse and the state change depend
        // on it.
        PostcardRedeemWindowView.InstantiateWindowView(stageKey, false).Show();

        if (this.button.state == BPButton.State.Normal) {
            Animated2D.PausePulse(this.transform.parent.transform, pulseAnimation);
            this.button.state = BPButton.State.Disabled;
        }
    }
}
