/*
 * Tracks windows that need a network connection and closes them when the network status centre
 * reports the connection is lost, showing an internet-required message first. Windows join the
 * list through the static RegisterOnlineOnlyWindow, which forwards to the instance held by the
 * BingoPop singleton. Each window leaves the list again when its view reports it was hidden.
 * LoadContent subscribes to status changes and Dispose unsubscribes, so only changes between those
 * two calls reach NetworkStatusChanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class OfflineWarningHelper : BaseController
{
    private List<WindowController> onlineOnlyWindows = new List<WindowController>();

    /// <summary>
    /// Builds a generic window with the no-connection icon, enlarged and nudged down-left, no close
    /// button and centred text. The window closes itself on confirm, and the shown window is
    /// returned to the caller.
    /// </summary>
    public static GenericWindowView ShowInternetRequiredMessage(
        string warning = "BP#You need an internet connection\\nto access this feature!",
        bool localized = true)
    {
        GenericWindowView window = GenericWindowView.InstantiateGenericWindowView(
            warning, 
            ViewDescriptionHelper.GetView("ShowInternetRequiredView"),  
            "Sprites/Icons/iconNoConnection", 
            false, 
            false);
        
        window.localizedMessage = localized;
        window.iconImage.transform.localPosition += new Vector3(-0.08f, -0.3f, 0.0f);
        window.iconImage.transform.localScale = new Vector3(1.6f, 1.6f, 1.0f);
        window.showCloseButton = DialogController.ConditionalBool.False;
        window.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        window.SetAutoCloseOnConfirm(true);
        window.Show();
        return window;
    }

    protected override void Dispose(bool disposing)
    {
        Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers -= NetworkStatusChanged;
        base.Dispose(disposing);
    }

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void LoadContent()
    {
        base.LoadContent();
        Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers += NetworkStatusChanged;
    }

    public static void RegisterOnlineOnlyWindow(WindowController window)
    {
        Singleton<BingoPop>.Instance.offlineWarningHelper.DoRegisterOnlineOnlyWindow(window);
    }

    void DoRegisterOnlineOnlyWindow(WindowController window)
    {
        onlineOnlyWindows.Add(window);
        // Hooking the view's hide event means a window the player closes by hand drops out of the
        // list and is not hidden again later.
        window.view.hideObservers += OnlineOnlyWindowHidden;
    }

    public void OnlineOnlyWindowHidden(DialogView sender)
    {
        // Matches are gathered first and removed afterwards, because removing from a List while a
        // foreach walks it throws InvalidOperationException.
        List<WindowController> toBeRemoved = new List<WindowController>();
        
        foreach (WindowController window in onlineOnlyWindows)
        {
            if (window.view == sender)
            {
                toBeRemoved.Add(window);
            }
        }

        foreach (WindowController window in toBeRemoved)
        {
            onlineOnlyWindows.Remove(window);
        }
    }

    public void NetworkStatusChanged(bool status)
    {
        if (!status)
        {
            if (onlineOnlyWindows.Count > 0)
            {
                // The message appears once per drop in connection, however many windows are open,
                // and not at all when none are registered.
                ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!");
            }

            while (onlineOnlyWindows.Count > 0)
            {
                // Each window is taken out of the list before Hide. If hiding fires
                // OnlineOnlyWindowHidden, the window is then already gone, and index 0 still
                // points at the next one.
                WindowController window = onlineOnlyWindows[0];
                onlineOnlyWindows.RemoveAt(0);
                window.Hide();
            }

            onlineOnlyWindows.Clear();
        }
    }
}
