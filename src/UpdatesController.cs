/*
 * Holds at most one pending update notice taken from web response headers and shows it as a dialog
 * of the matching kind: maintenance, forced update or suggested update. HandleRequest fills the
 * update field from each response, keeping the first notice unless a forced or maintenance notice
 * arrives. The Show methods check that kind, then go through UpdateAvailable, which builds the
 * message text and opens the right dialog. Suggested updates are throttled by game time, and
 * showingDialog marks that an update dialog was opened.
 */
using UnityEngine;

// A 'update' here could be either a version update or a maintenance update or end of support
// updateType:
//  - maintenance: The user is shown a non-skippable maintenance dialog
//  - forced: The user is prompted to download the latest version before continuing
//  - suggested: The user is prompt to update to the latest version but may skip the update

public class UpdatesController : BaseController
{
	private const string Icon = "Sprites/Dialogs/Modals/updateAvailable";
	private const string MaintenanceIcon = "Sprites/Dialogs/Modals/maintenanceIcon";

	/// <summary>
	/// Null until a response carries an available update; reset to null by Initialize.
	/// </summary>
	public ForcedUpdate update = null;
	public static string mutexViolationMessage = "You have signed in on another device. Please sign in again if you wish to continue playing on this device.";
	public static string inventoryBlockedMessage = "There was a problem getting your save data, please ensure you are online and try again.";
	public static string oldInventoryMessage = "We need to collect your most recent save data.";
	/// <summary>
	/// Starting one interval in the past lets the first check pass at once: at Time.time 0 the test
	/// is 0 &lt; -1800 + 1800, which is false, so the check goes on.
	/// </summary>
	public float lastShownSuggestedUpdateTime = -showSuggestedUpdateInterval;
	public static float showSuggestedUpdateInterval = 1800f;
	public bool showingDialog { get; protected set; }

	public override void Initialize()
	{
		update = null;
	}
	
	// Checks whether the update is an available maintenance update.
	public bool IsForcedMaintenanceMode()
	{
		if (update != null) {
			return update.IsUpdateAvailable() && update.updateType == "maintenance";
		} else {
			return false;
		}
	}

	public bool AreForceUpdatesAvailable()
	{
		if (update != null) {
			return update.IsUpdateAvailable() && update.updateType == "forced";
		} else {
			return false;
		}
	}

	public bool AreSuggestedUpdatesAvailable()
	{
		// After a suggested dialog, no other is offered for 1800 seconds of game time.
		if (Time.time < lastShownSuggestedUpdateTime + showSuggestedUpdateInterval) {
			return false;
		}

		if (update != null) {
			return update.IsUpdateAvailable() && update.updateType == "suggested";
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Only update is read; sender, key and old are passed as null by every caller here.
	/// </summary>
	private void UpdateAvailable(object sender, object key, ForcedUpdate update, ForcedUpdate old)
	{
		if (update != null) {
			showingDialog = true;
			if (update.updateType == "maintenance") {
				string message = "We'll be right back!\nSolitaire is taking a short break for Maintenance and game improvements. Stay tuned!";
				// The maintenance heading is passed through LM.Text; the version update heading
				// and every feature line are used as given.
				message = LM.Text(message, message) + "\n";
				foreach (string feature in update.features) {
					message += "- " + feature + "\n";
				}

				ShowMaintenanceMode(message);
			} else {
				string message = "There is a new version of Solitaire Wild available!\nUpdate now to get all the latest features:\n";
				foreach (string feature in update.features) {
					message += "- " + feature + "\n";
				}

				// Only a suggested update gets a skip label; a forced one is shown with no skip
				// button.
				string skipText = null;

				if (update.updateType == "suggested") {
					skipText = "BP#Skip";
				}

				ShowVersionUpdateMessage(message, skipText, update);
			}
		}
	}
	
	public void ShowForcedLogout(string source, string message)
	{
		AnalyticsLogger.Create(LogNames.ForcedLogout, source).Send();
		ShowForcedLogoutMessage(message);
	}
	
	public void ShowMaintenence() {
		if (IsForcedMaintenanceMode()) {
			UpdateAvailable(null, null, this.update, null);
		}
	}

	public void ShowForcedUpdates() {
		if (AreForceUpdatesAvailable()) {
			UpdateAvailable(null, null, this.update, null);
		}
	}

	public void ShowSuggestedUpdates() {
		if (AreSuggestedUpdatesAvailable()) {
			// The time is stored before the dialog opens, so the interval counts from when it was
			// shown, whether or not the player skips.
			lastShownSuggestedUpdateTime = Time.time;
			UpdateAvailable(null, null, this.update, null);
		}
	}

	public static GenericWindowView ShowForcedLogoutMessage(string message){
		// The confirm button sends the player to the splash screen, and no close button is shown.
		GenericWindowView window = GenericWindowView.InstantiateGenericWindowView(message, ViewDescriptionHelper.GetView("ForcedLogoutView"), Icon, false, true, "BP#OK", null, null, null, "Prefabs/Dialogs/GenericWindowView", false, null);
		window.localizedMessage = false;
		window.showCloseButton = DialogController.ConditionalBool.False;
		window.AddConfirmButtonComponent<BDGoToSplashScreen> ();
		window.SetTitle("BP#New Login Found", true);
		window.SetAlwaysOnTop();
		window.Show();
		return window;
	}

	public void HandleRequest(VelrilixRequest request)
	{
		// Built from the response headers alone; responses with no available update leave the
		// stored notice unchanged.
		ForcedUpdate update = new ForcedUpdate(request.responseHeaders);
		if (!update.IsUpdateAvailable()) {
			return;
		}
		// Stored suggested and new forced replaces it; stored forced and new suggested keeps it;
		// stored maintenance and new forced replaces it, since the stored one is not forced; two
		// notices of the same kind keep the first one.
		if (this.update == null || (this.update.updateType != "forced"
		                            && update.updateType == "forced")
		    || (this.update.updateType != "maintenance"
		        && update.updateType == "maintenance")) {
			this.update = update;
		}
	}
	/// <summary>
	/// Shows a dialog with title, message body and an ignore/skip button
	/// </summary>
	/// <param name="message">message to display in dialog</param>
	/// <param name="skipText">the text of the skip button, or null for none</param>
	/// <param name="update">The current update version</param>
	/// <returns>the GenericWindowView of the dialog box</returns>
	public static GenericWindowView ShowVersionUpdateMessage(string message, string skipText, ForcedUpdate update)
	{
		GenericWindowView window = GenericWindowView.InstantiateGenericWindowView(message,
												ViewDescriptionHelper.GetView("VersionUpdateView"), Icon, false, true,
												"BP#Update", null, skipText, null, "Prefabs/Dialogs/GenericWindowView", false, null);
		window.localizedMessage = false;

		// A forced update has no close button and, since skipText is null for it, no skip button
		// either.
		if (update.updateType == "forced")
		{
			window.showCloseButton = DialogController.ConditionalBool.False;
		}
		else
		{
			// showingDialog is cleared only when a non-forced update dialog is hidden; the forced
			// and maintenance dialogs register no such reset.
			window.hideObservers += (_) =>
			{
				Singleton<BingoPop>.Instance.updatesController.showingDialog = false;
			};
		}
		// The confirm button carries the update object.
		window.AddConfirmButtonComponent<BDUpdateGame>().update = update;
		window.AddRejectButtonComponent<BDCloseButton>().content = window.gameObject;
		window.SetTitle ("BP#Update Available", true);
		window.SetAlwaysOnTop();
		window.Show();
		return window;
	}

	public static GenericWindowView ShowMaintenanceMode(string message){
		// Passes null for every button label and hides the close button below.
		GenericWindowView window = GenericWindowView.InstantiateGenericWindowView(message, ViewDescriptionHelper.GetView("MaintenanceView"), MaintenanceIcon, false, true, null, null, null, null, "Prefabs/Dialogs/GenericWindowView", false, null);
		window.localizedMessage = false;
		window.showCloseButton = DialogController.ConditionalBool.False;
		window.SetTitle("BP#Offline for Maintenance", true);
		window.Show();
		return window;
	}

}
