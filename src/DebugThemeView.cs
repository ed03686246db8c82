/*
 * A debug window that switches the game theme. It applies the chosen theme, quits the current game
 * and hides its own dialog.
 */
using UnityEngine;

public class DebugThemeView : WindowController 
{
	public static string DebugThemePrefab = "Prefabs/GameView/DebugThemeView";
	private bool optedIn;

	public static DebugThemeView InstantiateWindowView()
	{
		// The cast assumes the prefab's root WindowController is a DebugThemeView; otherwise it
		// throws InvalidCastException.
		WindowController rval = WindowController.InstantiateWindowView(DebugThemePrefab, ViewDescriptionHelper.GetView("DebugThemeView"), -1, WindowView.WindowTheme.Unset);
		return ((DebugThemeView) rval);
	}

	public void SetTheme(string theme) 
	{
		VelrilixDebug.Log("Setting theme " + theme);
		Singleton<BingoPop>.Instance.gameController.DebugSetTheme (theme);
		// The current game is quit right after the theme is set.
		Singleton<BingoPop>.Instance.gameController.logic.QuitGame();

		var dialog = GetComponentInChildren<DialogController>();
		if (dialog != null)
		{
			dialog.Hide(0);
		}
	}
}
