/*
 * Rate-us button: with no network it shows the internet-required message and returns; otherwise it
 * hands off to the rating helper's network-gated prompt.
 */
using UnityEngine;

public class BDRateUs : ButtonDelegate {

    public override void OnClick() {
        if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable()) {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
            return;
        }
        UniRate.Instance.RateIfNetworkAvailable();
    }
}
