/*
 * The top-level leaderboard window. InstantiateWindowView builds it from its prefab and registers
 * it with OfflineWarningHelper when onlineOnly is set. The first window state is the entry state:
 * SetThemeNotifier passes the notifier to it, and Show moves to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardController : WindowController
{
	public static string LeaderboardWindowPrefab = "Prefabs/Leaderboards/LeaderboardWindowView";

	public WindowStateController windowStateController;
	public ThemeNotifier themeNotifier;
	public bool onlineOnly = true;

	public static LeaderboardController InstantiateWindowView(WindowView.WindowTheme windowTheme = WindowView.WindowTheme.Unset)
	{
		LeaderboardController instance = (LeaderboardController)WindowController.InstantiateWindowView(LeaderboardWindowPrefab, ViewDescriptionHelper.GetView("LeaderboardWindowView"), -1, windowTheme: windowTheme);
		if(instance.onlineOnly)
		{
			OfflineWarningHelper.RegisterOnlineOnlyWindow(instance);
		}
		return instance;
	}

	public void SetThemeNotifier(ThemeNotifier aThemeNotifier)
	{
		themeNotifier = aThemeNotifier;
		windowStateController.windowStates[0].SetThemeNotifier(aThemeNotifier);
	}

	public override void Show(float delay = 0)
	{
		// Returns to the first state on every Show, before the base show runs.
		windowStateController.GoToState(windowStateController.windowStates[0]);
		base.Show(delay);
	}
}
