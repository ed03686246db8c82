/*
 * XP bar that subscribes to the inventory's xp quantity at Start and unsubscribes when destroyed.
 */
using UnityEngine;

public class LobbyXPProgressBar : XPProgressBar {

	protected override void Start() {
		base.Start();
		AddAsXPObserver();
	}

	void OnDestroy() {
		RemoveAsXPObserver();
	}

	public void AddAsXPObserver() {
		// The subscription is made only if the base Start set initialized.
		if (initialized) {
			BingoPop.Instance.userController.Inventory.AddQuantityObserverForItem("xp", OnXPChanged, true);
		}
	}

	public void RemoveAsXPObserver() {
		// Skipped when BingoPop.Instance is null.
		if (BingoPop.Instance != null) {
			BingoPop.Instance.userController.Inventory.RemoveQuantityObserverForItem("xp", OnXPChanged);
		}
	}
}
