/*
 * Notifications toggle with no effect: setting it does nothing and it always reads as off.
 */
using UnityEngine;


public class BDNotificationsToggle : BDToggleButtonNew {

	protected override void SetButtonValue(bool value) {
	}

	protected override bool GetButtonValue() {
		return false;
	}
}
