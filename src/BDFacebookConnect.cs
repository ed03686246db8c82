using UnityEngine;

public class BDFacebookConnect : ButtonDelegate
{
	public BDSplashScreen splashScreenButtonDelegate;

	private float lastClickedTime;

    public override void OnClick()
	{
		// Debounce
		if (lastClickedTime > Time.time - 0.5f)
			return;

		lastClickedTime = Time.time;

		// Show message if not connected to network.
		if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
		{
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
			return;
		}
		
		// If the player is not logged into Facebook, then log them in.
		if (Singleton<BingoPop>.Instance.authenticator.authenticationStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated)
		{
			VelrilixDebug.Log ("Connecting to facebook");
			Singleton<BingoPop>.Instance.authenticator.ConnectFacebook (null);
		}
		// if player is logged into facebook but connect button has splash screen delegate
		// that means they have not logged-in or have not gone through the splash screen yet.
		else if (Singleton<BingoPop>.Instance.authenticator.authenticationStatus == Authenticator.AuthenticationStatus.FacebookAuthenticated && splashScreenButtonDelegate != null)
		{
			splashScreenButtonDelegate.OnClick();
		}
	}
}
