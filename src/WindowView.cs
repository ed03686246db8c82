/*
 * A DialogView for framed windows. The factory picks a frame prefab by Style, places it under the
 * canvas, applies the theme name, attaches the content, records the view description and attaches
 * any user decorations. It also hides the title background for empty titles and can toggle the
 * background image.
 */
using UnityEngine;

public class WindowView : DialogView
{
    public GameObject titleBackground;
    public ViewDescription viewDescription;
    public float titleBackgroundPadding = 0.5f;

    /// <summary>
    /// Resource paths, one per Style. Normal uses StyleDefaultPrefab, as does any value the switch
    /// does not list.
    /// </summary>
    public static string StyleDefaultPrefab = "Prefabs/Dialogs/WindowViewDefault";
    public static string StyleBoosterPrefab = "Prefabs/Dialogs/WindowViewBoosterEvent";
    public static string StyleLargePrefab = "Prefabs/Dialogs/LargeWindowView";
    public static string StyleLargeNarrowPrefab = "Prefabs/Dialogs/LargeNarrowWindowView";
    public static string StyleModalPrefab = "Prefabs/Dialogs/ModalView";
    public static string StyleFullscreenPrefab = "Prefabs/Dialogs/FullScreenWindowView";
    public static string StyleTallNarrowPrefab = "Prefabs/Dialogs/TallNarrowWindowView";
    public static string StyleLargeLTOPrefab = "Prefabs/Dialogs/WindowViewLTO";
    public static string StyleEmptyPrefab = "Prefabs/Dialogs/EmptyView";

    public enum Style
    {
        Normal,
        Large,
        LargeNarrow,
        Modal,
        Booster,
        FullScreen,
        TallNarrow,
        LTO,
        Empty
    }

    public enum WindowTheme
    {
        Default,
        HighStakes,
        Platinum,
        Green,
        GoneFishing,
        Unset
    }

    /// <summary>
    /// For example, Style.Large loads LargeWindowView and Style.Normal loads the default frame.
    /// SetParent adds the frame as the last child of the canvas. An overrideSiblingIndex other than
    /// -1 moves it to that position in draw order.
    /// </summary>
    public static WindowView InstantiateWindowView(GameObject content, ViewDescription _viewDescription, Style style = Style.Normal, WindowTheme windowTheme = WindowTheme.Default, int overrideSiblingIndex = -1)
    {
        GameObject windowView;
        string prefabName = StyleDefaultPrefab;
        switch (style) {
            case Style.Booster: prefabName = StyleBoosterPrefab; break;
            case Style.Large: prefabName = StyleLargePrefab; break;
            case Style.LargeNarrow: prefabName = StyleLargeNarrowPrefab; break;
            case Style.Modal: prefabName = StyleModalPrefab; break;
            case Style.FullScreen: prefabName = StyleFullscreenPrefab; break;
            case Style.TallNarrow: prefabName = StyleTallNarrowPrefab; break;
            case Style.LTO: prefabName = StyleLargeLTOPrefab; break;
            case Style.Empty: prefabName = StyleEmptyPrefab; break;
        }

        windowView = (GameObject)Instantiate(Resources.Load(prefabName));
        windowView.transform.SetParent(WindowController.GetCanvas(), false);
        if (overrideSiblingIndex != -1)
        {
            windowView.GetRectTransform().SetSiblingIndex(overrideSiblingIndex);
        }
        WindowView dialog = windowView.GetComponent<WindowView>();
        // The notifier gets the enum member's name, such as "HighStakes".
        dialog.windowThemeNotifier.theme = windowTheme.ToString();
        dialog.SetContentView(content);
        dialog.viewDescription = _viewDescription;

        // Runs after viewDescription is set, because the decorator lookup uses its name.
        dialog.SetupDecorator();

        return dialog;
    }

    /// <summary>
    /// Does nothing when the user controller, its decorators or a matching decorator for this
    /// view's name is missing.
    /// </summary>
    private void SetupDecorator() {
        if (BingoPop.Instance.userController != null && BingoPop.Instance.userController.decorators != null) {

            DecoratorData windowDecorator = BingoPop.Instance.userController.decorators.GetWindowDecorator(viewDescription.name);
            if (windowDecorator != null) {
                
                if (background.gameObject) {
                    ViewDecoratorHelper.AttachDecorations(background.gameObject, background.gameObject, windowDecorator);
                } else {
                    ViewDecoratorHelper.AttachDecorations(dialog, background.gameObject, windowDecorator);    
                }
            }
        }
    }

    public override void Show(Animation animation = Animation.None, float delay = 0, AnimationObserver animationObserver = null, float animationDuration = DefaultAnimationDuration, int animationOptions = 0)
    {
        base.Show(animation, delay, animationObserver, animationDuration, animationOptions);
    }

    /// <summary>
    /// An empty title hides the background as well as the text. A non-empty title does not
    /// reactivate a background hidden earlier.
    /// </summary>
    public override void SetTitle(string title)
    {
        if (title.IsNullOrEmpty() && titleBackground != null)
        {
            titleBackground.SetActive(false);
        }
        base.SetTitle(title);
    }

    /// <summary>
    /// Shows or hides the background image object. A missing background is skipped.
    /// </summary>
    public virtual void ShowStarburstBackground(bool show)
    {
        if (background != null) {
            background.gameObject.SetActive(show);
        }
    }
}
