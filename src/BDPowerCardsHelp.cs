/*
 * Opens the power card help window on click, creating it only while none is cached, and raises it
 * above its sibling views.
 */
using UnityEngine;

public class BDPowerCardsHelp : ButtonDelegate 
{
	private PowerCardsHelpView view;

	public static PowerCardsHelpView ShowPowerCardHelp()
	{
		PowerCardsHelpView helpView  = PowerCardsHelpView.InstantiateWindowView("Sprites/Game/help/SOLITAIRE-WILD_powerup_help");
		helpView.Show();
		return helpView;
	}

	public override void OnClick() {

		// Unity's null check also treats a destroyed view as null, so a closed window is created
		// again on the next click.
		if ( view == null) {
			view = ShowPowerCardHelp();
			view.view.transform.SetAsLastSibling();
		}
		base.OnClick ();
	}

	void OnDestroy ()
	{
		if(view != null)
		{
			Destroy (view);
		}
	}
}
