/*
 * Button delegate that starts the cherry-to-coin conversion in the linked converter view, but only
 * after two guards pass.
 */
using UnityEngine;

public class BDConvertCherriesToCoins : ButtonDelegate
{
	public CherryConverterView cherryConverterView;

    public override void OnClick()
	{
        // Conversion is blocked while offline and while the tutorial locks lobby actions; each
        // case shows its own message and returns without converting.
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

        cherryConverterView.ConvertCherriesToCoins();
	}
}
