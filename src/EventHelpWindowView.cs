// The game's event help window (missing from the first commit): the help page of a collection event, drawn
// in the event's theme.
using UnityEngine;

public class EventHelpWindowView : WindowController
{
	public static string EventHelpPrefab = "Prefabs/CollectionEvent/EventHelpWindowView";

	public ThemeNotifier themeNotifier;

	// A null title keeps the prefab's own.
	public static EventHelpWindowView InstantiateWindowView(string title, ThemeNotifier theme)
	{
		EventHelpWindowView window = (EventHelpWindowView)WindowController.InstantiateWindowView(EventHelpPrefab, ViewDescriptionHelper.GetView("CollectionHelpView"));
		if (title != null)
		{
			window.SetTitle(title, true);
		}
		if (theme != null)
		{
			window.themeNotifier.theme = theme.theme;
		}
		return window;
	}
}
