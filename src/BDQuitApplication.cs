/*
 * A click sends an app_quit analytics event, then quits the application.
 */
using UnityEngine;

public class BDQuitApplication : ButtonDelegate
{
	public override void OnClick()
	{
		AnalyticsLogger.Create("application", "app_quit").Send();
		Application.Quit();
	}
}
