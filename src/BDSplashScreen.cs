using Velrilix.Framework;

using UnityEngine;

public class BDSplashScreen : ButtonDelegate
{
	private bool loadingScene;

	private void Start()
	{
        loadingScene = false;
	}
	
	private void OnDestroy()
	{
	}

	private void OnEnable()
	{
        loadingScene = false;
	}
	
    public override void OnClick()
	{
		/// This click means they are okay with going online.
		if (!Singleton<IOSMigrationHelper>.Instance.migrationPendingOnOnlineStatus)
		{
			// We want to only enter game once.
			if (!loadingScene)
			{
				loadingScene = true;
			}
			Singleton<BingoPop>.Instance.splashScreenController.GoToLobby(true);
		}
		else
		{
			ShowInternetReqOnce();
		}
	}

	// Shows Internet required one time prompt if user doesn't have network.
    public static GenericWindowView ShowInternetReqOnce()
    {
		GenericWindowView one = GenericWindowView.InstantiateGenericWindowView(
           "BP#We're sorry, but you must have an internet connection just this once. Sorry for the inconvenience.",
		   ViewDescriptionHelper.GetView("ShowInternetRequirementView"),
           "Sprites/Icons/iconNoConnection",
           false,
           false,
           "BP#Ok");
		one.SetAutoCloseOnConfirm(true);
        one.Show();

        return one;
    }
}
