/*
 * Options-window button whose click does nothing; OnEnable clears the private loading flag each
 * time the object becomes enabled.
 */
using UnityEngine;

public class BDAppleGameCenter : ButtonDelegate {

	public OptionsWindowView optionsWindowView;
	public bool showLeaderboardUI = true;
	public bool showAchievementUI = false;

	public bool login = false;

	private bool loading = false;

	void OnEnable() {
		loading = false;
	}

	public override void OnClick() {

	}
}
