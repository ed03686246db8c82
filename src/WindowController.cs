/*
 * Sits on a window's content prefab and wraps it in a WindowView picked by windowStyle and
 * windowtheme. It passes show and hide events on to UnityEvents and, for StoreHud windows, to the
 * HUD item manager. InstantiateWindowView loads the content, resolves the theme, builds the view,
 * hides its title, watches its dialog layer and moves the listed objects into the foreground.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WindowController : DialogController
{
    public WindowView.Style windowStyle;
    public WindowView windowView { get { return view as WindowView; } }
    public WindowView.WindowTheme windowtheme;

    public enum HudVisibility { None, StoreHud }
    public HudVisibility showHUDItems = HudVisibility.None;

    public UnityEvent OnShowComplete = new UnityEvent();
    public UnityEvent OnHideStarted = new UnityEvent();
    public GameObject[] objectsForForegroundOnInstantiate;

    public static WindowController InstantiateWindowView(string contentPrefab, ViewDescription viewDescription, int overrideSiblingIndex = -1, WindowView.WindowTheme windowTheme = WindowView.WindowTheme.Unset)
    {
        GameObject contentPrefabObject = (GameObject)Instantiate(Resources.Load(contentPrefab));
        WindowController controller = contentPrefabObject.GetComponent<WindowController>();
        // An explicit argument overrides the prefab's theme, and Unset falls back to Default. For
        // example, a prefab set to Green with an Unset argument stays Green, and both Unset gives
        // Default.
        if (windowTheme != WindowView.WindowTheme.Unset)
            controller.windowtheme = windowTheme;
        if (controller.windowtheme == WindowView.WindowTheme.Unset)
            controller.windowtheme = WindowView.WindowTheme.Default;
        
        controller.view = WindowView.InstantiateWindowView(contentPrefabObject, viewDescription, controller.windowStyle, controller.windowtheme, overrideSiblingIndex);
        // The title stays hidden until SetTitle is given non-empty text.
        controller.windowView.title.SetActive(false);
        // Layer changes reach OnDialogLayerChanged, which refreshes HUD depth for StoreHud
        // windows.
        controller.view.kv.AddValueObserver<int>(WindowView.KV.DialogLayer, controller.OnDialogLayerChanged);

        if (controller.objectsForForegroundOnInstantiate != null && controller.objectsForForegroundOnInstantiate.Length > 0)
        {
            for (int i = 0; i < controller.objectsForForegroundOnInstantiate.Length; i++)
            {
                controller.view.AddToForeground(controller.objectsForForegroundOnInstantiate[i]);
            }
        }

        return controller;
    }

    public static RectTransform GetCanvas()
    {
        return ViewStackController.GetCanvas().transform as RectTransform;
    }

    public void InstantiateInForground(string foregroundPrefab)
    {
        GameObject foregroundObject = (GameObject)Instantiate(Resources.Load(foregroundPrefab));
        view.AddToForeground(foregroundObject);
    }

    public void ToggleContentMask(bool masked)
    {
        var contentMask = view.content.GetComponent<Mask>();
        var contentMaskImage = view.content.GetComponent<Image>();

        contentMask.enabled = masked;
        contentMaskImage.enabled = masked;
    }

    /// <summary>
    /// StoreHud windows bring the HUD items to the front before showing. ShowComplete is added to
    /// the view's showObservers on each call.
    /// </summary>
    public override void Show(float delay = 0)
    {
        if (showHUDItems == HudVisibility.StoreHud) {
            BingoPop.Instance.hudItemManager.BringItemsToFront();
        }

        view.showObservers += ShowComplete;
        base.Show(delay);
    }

    /// <summary>
    /// Set on the first Hide, which makes later calls return without raising OnHideStarted. It is
    /// cleared only in HideComplete, which only StoreHud windows subscribe.
    /// </summary>
    bool isHiding = false;
    public override void Hide(float delay = 0)
    {
        if(isHiding)
        {
            return;
        }
        OnHideStarted.Invoke();
        if (showHUDItems == HudVisibility.StoreHud)
        {
            view.hideObservers += HideComplete;
        }
        isHiding = true;
        base.Hide(delay);
    }

    /// <summary>
    /// Runs when the dialog's hide completes and sends the HUD items behind again.
    /// </summary>
    private void HideComplete(DialogView sender)
    {
        isHiding = false;
        BingoPop.Instance.hudItemManager.SendItemsToBack();
    }

    void ShowComplete(DialogView sender)
    {
        OnShowComplete.Invoke();
    }

    void OnDialogLayerChanged(object sender, object key, int layerId, int oldLayerId)
    {
        if (showHUDItems == HudVisibility.StoreHud)
        {
            BingoPop.Instance.hudItemManager.RefreshHUDDepth();
        }
    }
}
