/*
 * Restore-purchases button: with no network it shows the internet-required message and returns;
 * otherwise it asks the purchase controller to restore, passing null as the argument.
 */
using UnityEngine;

public class BDRestorePurchases : ButtonDelegate {

    public override void OnClick() {
        if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable()) {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
            return;
        }
        Singleton<BingoPop>.Instance.purchaseController.RestorePurchases(null);
    }
}
