// The game's "connect with Facebook" button of the options window: connects the account, then closes the window.
public class FacebookLogin : ButtonDelegate
{
	public DialogView dialogView;

	public override void OnClick()
	{
		if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
		{
			OfflineWarningHelper.ShowInternetRequiredMessage();
			return;
		}
		Singleton<BingoPop>.Instance.authenticator.ConnectFacebook(delegate(bool success)
		{
			if (success && dialogView != null)
			{
				dialogView.Hide();
			}
		});
	}
}
