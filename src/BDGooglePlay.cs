/*
 * Options-window button that runs one Google Play games action chosen by its flags, checked in
 * this order: leaderboard UI, achievements UI, logout, then login. Only the first flag that is
 * true takes effect.
 */
using UnityEngine;

public class BDGooglePlay : ButtonDelegate {

	public OptionsWindowView optionsWindowView;
	public bool showLeaderboardUI = true;
	public bool showAchievementUI = false;

	public bool logout = false;
	public bool login = false;

	private bool loading = false;

	void OnEnable() {
		loading = false;
	}

	public override void OnClick() {
		// While a login is pending, clicks are ignored until the login callback clears loading.
		// OnEnable also clears it when the object is enabled again.
		if (loading) {
			return;
		}

		if (showLeaderboardUI == true) {
			UnityEngine.Social.ShowLeaderboardUI();
		}
		else if (showAchievementUI == true) {
			UnityEngine.Social.ShowAchievementsUI();
		}

		else if (logout == true) {
			BingoPop.Instance.userController.LogOutOfGoogleGameServices();
			
			if (optionsWindowView != null) {
				optionsWindowView.SetGoogleConnection(false);
			}
		}
		
		else if (login == true) {
			loading = true;
			// The options view is marked as connected only from the completion callback, not at
			// the moment the request is made.
			BingoPop.Instance.userController.InitializeGoogleGameServices(()=>
			    {
				loading = false;
				if (optionsWindowView != null) {
					optionsWindowView.SetGoogleConnection(true);
				}}

			);
		}
	}
}
