/*
 * Video-ad button that grants cherries. While the tutorial locks lobby actions, it shows the
 * finish-tutorial popup and stops; otherwise it requests an ad whose result goes to
 * OnDisplayComplete.
 */
using UnityEngine;

public class BDWatchVideoAdForCherries : BDWatchVideoAdSolitaire
{
    public override void OnClick()
    {
        if (Singleton<BingoPop>.Instance.tutorialController.ShouldLockActionsOnLobbyScreen())
        {
            Singleton<BingoPop>.Instance.tutorialController.ShowFinishTutorialPopup();
            return;
        }

        AdsController.CurrencyReward rewardType = AdsController.CurrencyReward.Cherries;

        Singleton<BingoPop>.Instance.adController.DisplayVideoAd(OnDisplayComplete, rewardType);
    }
}
