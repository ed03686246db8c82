/*
 * Plays a button sound on click and opens a help window about combining treasure temple gems. The
 * window is built from a fixed prefab and a view description and has a single confirm button that
 * closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDTreasureTempleCollectionHelp : ButtonDelegate
{
	public override void OnClick ()
	{
			Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Menu/buttonPress3", "sound_effects");

			ShowTreasureTempleCollectionHelp ();
	}

	static string helpPrefab = "Prefabs/CollectionView/TreasureTemple/TreasureTempleCollectionHelp";

	/// <summary>
	/// Static and returning the window, so callers other than the click can open the help and keep
	/// a handle to it.
	/// </summary>
	public static GenericWindowView ShowTreasureTempleCollectionHelp()
	{
		string description = "BP#Combine 1 diamond with 10 rainbow gems for CHERRIES!";

		GenericWindowView window = GenericWindowView.InstantiateGenericWindowView (
			                           description, 
			                           ViewDescriptionHelper.GetView ("TreasureTempleCollectionHelp"), 
			                           helpPrefab, 
			                           true, false, "BP#Got It!", null, null, null);
		window.SetTitle ("BP#Combine 9 gems to create a rainbow gem!", true);
		window.SetAutoCloseOnConfirm (true);
		// After creation the icon is moved down by 0.39 and scaled to 65%, adjusting the shared
		// window layout for this prefab.
		window.iconImage.transform.localPosition += new Vector3 (0f, -0.39f, 0f);
		window.iconImage.transform.localScale = new Vector3 (0.65f, 0.65f, 1f);
		window.windowView.ShowStarburstBackground (false);
		window.Show ();

		return window;
	}
}
