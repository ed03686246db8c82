/*
 * Button delegate that logs an analytics open event and then opens the cherry converter window.
 */
using UnityEngine;

public class BDOpenCherryConverter : ButtonDelegate
{
    public override void OnClick()
	{
        // These are the same guards as on the convert button: no network or a tutorial lock shows
        // a message and stops before anything is logged or opened.
        if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
            return;
        }
        if (Singleton<BingoPop>.Instance.tutorialController.ShouldLockActionsOnLobbyScreen())
        {
            Singleton<BingoPop>.Instance.tutorialController.ShowFinishTutorialPopup();
            return;
        }

		AnalyticsLogger.Create("lobby", "cherry_converter_open").Send();
        CherryConverterView.InstantiateWindowView().Show();
    }
}
