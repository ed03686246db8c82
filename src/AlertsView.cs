// The game's lobby alerts (missing from the first commit): shows the player's unseen alerts one after the
// other, each in an alert window.
using UnityEngine;

public class AlertsView : MonoBehaviour
{
	public const string AlertQueue = "alerts";

	public void ShowAlerts()
	{
		IAlertsProvider provider = BingoPop.Instance.userController;
		if (provider.Alerts == null)
		{
			return;
		}
		foreach (Alert alert in provider.Alerts)
		{
			if (!alert.Seen)
			{
				DialogController.ShowInQueue(AlertWindowController.InstantiateWindowView(alert), AlertQueue);
			}
		}
	}
}
