/*
 * Builds and shows lock-icon warning dialogs for level and postcard-star requirements. Both
 * methods share one layout and differ only in their default message and view description key, and
 * each returns the view already shown so callers can adjust it.
 */
using UnityEngine;

public class UnlockWarningHelper
{
	public static GenericWindowView ShowHigherLevelRequiredMessage(string warning = "BP#You must be a higher level to access this feature!", bool localized = true)
	{
		GenericWindowView warningView = GenericWindowView.InstantiateGenericWindowView(warning, ViewDescriptionHelper.GetView("LevelRestrictionDialog"), "Sprites/Icons/iconLock", false, false, "BP#Ok", null, null, null, "Prefabs/Dialogs/GenericWindowView");
		// Tells the view whether the message text is a localization key or literal text to show as
		// is.
		warningView.localizedMessage = localized;
		// Moves the lock icon left and down from its prefab position and scales it 1.6 times in x
		// and y; z stays unchanged.
		warningView.iconImage.transform.localPosition += new Vector3(-0.08f, -0.3f, 0f);
		warningView.iconImage.transform.localScale = new Vector3(1.6f, 1.6f, 1f);
		// The close button is hidden, and auto-close makes Ok dismiss the dialog.
		warningView.showCloseButton = DialogController.ConditionalBool.False;
		warningView.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
		warningView.SetAutoCloseOnConfirm (true);
		warningView.Show();
		return warningView;
	}
	
	public static GenericWindowView ShowMorePostcardStarsRequiredMessage(string warning = "You must have more stars to access this feature!", bool localized = true)
	{
		// Uses the "PostcardStarRestrictionDialog" description, which is registered in
		// ViewDescriptionHelper, so the lookup does not log a warning.
		GenericWindowView warningView = GenericWindowView.InstantiateGenericWindowView(warning, ViewDescriptionHelper.GetView("PostcardStarRestrictionDialog"), "Sprites/Icons/iconLock", false, false, "BP#Ok", null, null, null, "Prefabs/Dialogs/GenericWindowView");
		warningView.localizedMessage = localized;
		warningView.iconImage.transform.localPosition += new Vector3(-0.08f, -0.3f, 0f);
		warningView.iconImage.transform.localScale = new Vector3(1.6f, 1.6f, 1f);
		warningView.showCloseButton = DialogController.ConditionalBool.False;
		warningView.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
		warningView.SetAutoCloseOnConfirm (true);
		warningView.Show();
		return warningView;
	}

}
