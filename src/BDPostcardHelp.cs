/*
 * Opens a generic help window with the postcard help view, a fixed message, title and icon, set to
 * close on confirm. The static method returns the shown window, so other code can open it without
 * a click.
 */
using UnityEngine;

public class BDPostcardHelp : ButtonDelegate {

	private const string helpIcon = "Sprites/Postcards/puzzleTip";

	public override void OnClick() {
		ShowPostcardHelp();
	}
	
	public static GenericWindowView ShowPostcardHelp() {
		GenericWindowView window = GenericWindowView.InstantiateGenericWindowView("BP#Get postcard pieces from the Bonus Round Slot Machine!", ViewDescriptionHelper.GetView("PostcardHelpView"), helpIcon);
		window.SetTitle("BP#Collect all pieces for AWESOME REWARDS!");
		window.SetAutoCloseOnConfirm(true);
		window.Show();

		return window;
	}
}
