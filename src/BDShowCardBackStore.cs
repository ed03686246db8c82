/*
 * Opens the card back store after three gates, each of which returns early. Without a network it
 * shows an internet-required message. Under a tutorial lock it shows the finish-tutorial popup.
 * When the feature flag for the configured store type is off, it silently does nothing.
 */
using UnityEngine;

public class BDShowCardBackStore : ButtonDelegate {
    public BPStore.StoreType storeType;

    public override void OnClick() {
        if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable()) {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
            return;
        }

        if (Singleton<BingoPop>.Instance.tutorialController.ShouldLockActionsOnLobbyScreen()) {
            Singleton<BingoPop>.Instance.tutorialController.ShowFinishTutorialPopup();
            return;
        }

        // Each store type has its own flag; any other store type skips this check and opens the
        // store.
        if ((storeType == BPStore.StoreType.Cash && !Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("android_store_cash")) ||
            (storeType == BPStore.StoreType.Tokens && !Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("android_store_tokens")) ||
            (storeType == BPStore.StoreType.All && !Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("android_store_general"))) {

            return;
        }

        Singleton<BingoPop>.Instance.lobbyController.ShowCardBackStore();
    }
}
