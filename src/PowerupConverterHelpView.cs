
/*
 * Opens the powerup converter help window just below the HUD. Once it is hidden, it opens the
 * converter view itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerupConverterHelpView : WindowController {


	public static string PowerupConverterHelpViewPrefab = "Prefabs/LobbyView/PowerupConverterHelpView";
	
	public static PowerupConverterHelpView InstantiateWindowView() {

        PowerupConverterHelpView window = (PowerupConverterHelpView)WindowController.InstantiateWindowView( 
            PowerupConverterHelpViewPrefab,
            ViewDescriptionHelper.GetView("PowerupConverterHelpView"),
            Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud());

        // The handler is the new window's own method, so closing this window leads straight into
        // the converter view.
        window.view.hideObservers += window.ShowPowerupConverterView;

        return (window);
	}

    private void ShowPowerupConverterView(DialogView sender)
    {
        BDOpenPowerupConverter.ShowPowerupConverterView();
    }
}
