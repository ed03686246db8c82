// The game's open-the-store button (missing from the first commit): opens the coin, cherry or general
// store that storeType names, when the network is up and the tutorial allows it.
using UnityEngine;

public class BDShowStore : ButtonDelegate
{
	public BPStore.StoreType storeType;

	public override void OnClick()
	{
		if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
			return;
		}

		if (Singleton<BingoPop>.Instance.tutorialController.ShouldLockActionsOnLobbyScreen())
		{
			Singleton<BingoPop>.Instance.tutorialController.ShowFinishTutorialPopup();
			return;
		}

		switch (storeType)
		{
			case BPStore.StoreType.Cash:
				Singleton<BingoPop>.Instance.lobbyController.ShowCashStore();
				break;
			case BPStore.StoreType.Tokens:
				Singleton<BingoPop>.Instance.lobbyController.ShowCherryStore();
				break;
			default:
				Singleton<BingoPop>.Instance.lobbyController.ShowGeneralStore();
				break;
		}
	}
}
