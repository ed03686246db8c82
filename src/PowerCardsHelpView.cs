/*
 * A help window that loads its prefab under the registered "PowerCardsHelpView" description and
 * shows a sprite loaded from Resources by path.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerCardsHelpView : WindowController
{
	public Image image;
	public static string PowerCardsHelpPrefab = "Prefabs/LobbyView/PowerCards/PowerCardsHelpView";

	public static PowerCardsHelpView InstantiateWindowView(string imageName) {
		PowerCardsHelpView helpView = (PowerCardsHelpView)WindowController.InstantiateWindowView(PowerCardsHelpPrefab, ViewDescriptionHelper.GetView("PowerCardsHelpView"), -1, WindowView.WindowTheme.Unset);
		// Resources.Load returns null for a path it cannot find, which leaves the image without a
		// sprite.
		helpView.image.sprite = Resources.Load<Sprite>(imageName);
		return helpView;
	}
}
