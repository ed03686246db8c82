/*
 * Base for video-ad buttons. A click requests an ad with no currency reward, and the ad controller
 * reports the result to OnDisplayComplete. Subclasses override OnDisplayComplete and
 * UpdateButtonState.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDWatchVideoAdSolitaire : ButtonDelegate
{
    public Button buttonBase;

    public virtual void UpdateButtonState()
    {

    }

    public override void OnClick()
    {
        AdsController.CurrencyReward rewardType = AdsController.CurrencyReward.NoReward;

        Singleton<BingoPop>.Instance.adController.DisplayVideoAd(OnDisplayComplete, rewardType);
    }

    public virtual void OnDisplayComplete(AdsController.AdShowState state)
    {

    }

    protected virtual void OutOfStock()
    {

    }
}
