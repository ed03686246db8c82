/*
 * Window for a collection event. InstantiateWindowView loads the prefab and registers it as
 * online-only. It then stores the HUD views, enters and configures the first window state, sets
 * the theme, and swaps in theme-specific frame and header sprites when they exist. Show and Hide
 * log analytics with the theme name and attach or detach the network observer, and a lost
 * connection hides the window.
 */
using System;
using UnityEngine;

/// <summary>
/// Unity adds a ThemeNotifier along with this component, but the themeNotifier field still has to
/// be linked.
/// </summary>
[RequireComponent(typeof(ThemeNotifier))]
public class CollectionWindowView : WindowController
{
	public ThemeNotifier themeNotifier;
	public WindowStateController stateController;

	public static String WindowPrefab = "Prefabs/CollectionView/CollectionWindowView";

    public HudItemView cherriesHud { get; set; }
    public HudItemView coinsHud { get; set; }

	public static CollectionWindowView InstantiateWindowView(HudItemView cherriesHud, HudItemView coinsHud, ViewDescription viewDescription, String theme)
	{
        CollectionWindowView windowController = (CollectionWindowView)CollectionWindowView.InstantiateWindowView(WindowPrefab, viewDescription);
        OfflineWarningHelper.RegisterOnlineOnlyWindow(windowController);
        windowController.cherriesHud = cherriesHud;
        windowController.coinsHud = coinsHud;

        // The state must be entered before the cast below, which reads the current window state
        // and requires it to be a CollectionWindowState.
        windowController.stateController.GoToState(windowController.stateController.windowStates[0]);
        ((CollectionWindowState)(windowController.stateController.currentState.windowState)).Configure(cherriesHud, coinsHud, windowController);
        // Configure passed no group name, so the state's collection lookup uses the theme set
        // here.
        windowController.themeNotifier.theme = theme;
        
        // set main frame and header via naming convention.
        String filename = "Sprites/Dialogs/theme/" + theme + "/mainframe";
        // A theme of summer loads Sprites/Dialogs/theme/summer/mainframe from Resources; if the
        // sprite is missing, the prefab's default stays.
        Sprite mainframe = Resources.Load<Sprite>(filename);
        if (mainframe != null)
        {
            windowController.view.background.image.sprite = mainframe;
        }
        
        String tabname = "Sprites/Dialogs/theme/" + theme + "/headerTab";
        Sprite tab = Resources.Load<Sprite>(tabname);
        if (tab != null)
        {
            // The header sprite goes onto the BPDynamicImage of the title background.
            windowController.windowView.titleBackground.GetComponent<BPDynamicImage>().image.sprite = tab;
        }
        
        return windowController;
	}

    public override void Hide(float delay = 0)
    {
		// The close event is logged before unsubscribing, so it is also sent when a lost
		// connection closes the window.
		LogCollectionEvent("event_collection_close");
		// Removing a new delegate for the same method detaches the one added in Show.
		Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers -= new NetworkStatusObserver(this.NetworkStatusChanged);
        base.Hide(delay);
    }

    public override void Show(float delay = 0)
    {
		LogCollectionEvent("event_collection_open");
        Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers += new NetworkStatusObserver(this.NetworkStatusChanged);

        base.Show(delay);
    }

	public virtual new void NetworkStatusChanged(bool status)
	{
        if (!status)
        {
            Hide(0f);
        }
	}

	void LogCollectionEvent(string eventName)
	{
		// The caller supplies the event name, and the current theme is attached as
		// collection_event_name.
		AnalyticsLogger.Create("collection_event", eventName)
			.EventData("collection_event_name", themeNotifier.theme)
			.Send();
	}
}
