// The game's open-the-power-up-converter button (missing from the first commit): opens the converter, after
// its help page for a player who has never converted.
using UnityEngine;

public class BDOpenPowerupConverter : ButtonDelegate
{
	public override void OnClick()
	{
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

		AnalyticsLogger.Create("lobby", "powerup_converter_open").Send();
		if (PlayerPrefs.GetInt("has_converted_powerups_" + Singleton<BingoPop>.Instance.userController.id, 0) == 0)
		{
			// The help page opens the converter when it closes.
			PowerupConverterHelpView.InstantiateWindowView().Show();
		}
		else
		{
			ShowPowerupConverterView();
		}
	}

	public static void ShowPowerupConverterView()
	{
		PowerupConverterView.InstantiateWindowView().Show();
	}
}
