/*
 * Credits a video-ad reward at most once per component instance. A "tokens" name credits tokens
 * using the cherry reward amount from settings, and any other name credits "cash" using the coin
 * amount. The credit starts from this button's position and hides the confirmation window on
 * completion.
 */
using UnityEngine;

public class BDCollectVideoAdReward : ButtonDelegate {
    public VideoAdConfirmationWindowView view;
    bool HasBeenClicked;

    public string lastRequestedVideoAdCurrencyName = "tokens";

    public override void OnClick()
    {
        if(!HasBeenClicked)
        {
            if(lastRequestedVideoAdCurrencyName == "tokens")
            {
                int numberOfThings = NDGameSettings.GetCherryVideoAdViewReward();
                Singleton<BingoPop>.Instance.rewardWalletController.CreditToRewardWallet("tokens", numberOfThings, transform.position, "ad_view", "ad_view", HideView);
            }
            else
            {
                int numberOfThings = NDGameSettings.GetCoinVideoAdViewReward();
                Singleton<BingoPop>.Instance.rewardWalletController.CreditToRewardWallet("cash", numberOfThings, transform.position, "ad_view", "ad_view", HideView);
            }

            // Set after the credit call, so any later click on this instance does nothing even if
            // the window is still open.
            HasBeenClicked = true;
        }
    }

    private void HideView()
    {
        view.view.Hide(DialogView.Animation.None, 0f, null);
    }
}
