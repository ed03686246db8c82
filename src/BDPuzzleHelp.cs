/*
 * Opens the same kind of help window as the postcard help button, with its own message and icon.
 * The static ShowPostcardHelp returns the shown window to its callers.
 */
using UnityEngine;

public class BDPuzzleHelp : ButtonDelegate {
	
	private const string helpIcon = "Sprites/Icons/iconPostcardGold";
	
	public override void OnClick() {
		ShowPostcardHelp();
	}

	public static GenericWindowView ShowPostcardHelp() {
		GenericWindowView window = GenericWindowView.InstantiateGenericWindowView("Get puzzle pieces from your Bingo Cards!", ViewDescriptionHelper.GetView("PostcardHelpView"), helpIcon);
		window.SetTitle("BP#Collect all pieces for AWESOME REWARDS!");
		window.SetAutoCloseOnConfirm(true);
		window.Show();
		
		return window;
	}	
}
