/*
 * Hosts a content object inside a dialog frame, can draw a dimming overlay behind it, and slides
 * the dialog in and out. Show starts the DoShow coroutine right away, or, while the component is
 * not active and enabled, stores its arguments so that Update replays them once it is. DoShow sets
 * up the overlay, registers it with the overlay manager, and moves the dialog in, then raises
 * showObservers. Hide runs DoHide, which unregisters the overlay and moves the dialog out, and
 * then DoHideCleanup raises hideObservers, moves a named queue on and passes the GameObject to
 * NotifyAndDestroy. The overlay field is set to null once it is unregistered, so OnDestroy and
 * OnDestroyNotification do not unregister it again.
 */
using System;
using System.Collections;
using Velrilix.Framework.Animation;
using UnityEngine;

public class DialogView : MonoBehaviour
{
    public const float DefaultAnimationDuration = 0.3f;

    /// <summary>
    /// When true, DoShow creates or reuses the overlay and registers it; the hide and destroy paths
    /// unregister it.
    /// </summary>
    public bool showOverlay;
    public GameObject overlay;

    /// <summary>
    /// WindowView.InstantiateWindowView sets its theme to the window theme's enum name.
    /// </summary>
    public ThemeNotifier windowThemeNotifier = null;

    /// <summary>
    /// Only the false case acts: DoShow then deactivates closeButton. showBackButton works the same
    /// way for backButton.
    /// </summary>
    public bool showCloseButton;
    public GameObject closeButton;
    public GameObject title;

    public bool showBackButton;
    public GameObject backButton;

    public GameObject dialog;
    public GameObject content;
    public GameObject foreground;
    public BPDynamicImage background;

    // If true, overlay color will animate in only if dialog is the only one in the queue.
    // i.e. Go straight from clear to dim if no other dialogs are on-screen.
    public bool autoSeamlessOverlay = false;

    public delegate void AnimationObserver(DialogView sender);
    /// <summary>
    /// Multicast lists. DoHideCleanup sets hideObservers to null after raising it, so a hide
    /// observer runs once.
    /// </summary>
    public AnimationObserver showObservers;
    public AnimationObserver hideObservers;

    /// <summary>
    /// The dialogLayer setter sends each write through kv.UpdateKV, so observers added for
    /// KV.DialogLayer, such as WindowController.OnDialogLayerChanged, can be told of the change.
    /// </summary>
    public KVNotifier kv = new KVNotifier();
    public enum KV
    {
        DialogLayer
    }
    private int _dialogLayer;
    public int dialogLayer
    {
        get
        {
            return _dialogLayer;
        }

        set
        {
            kv.UpdateKV(this, KV.DialogLayer, ref _dialogLayer, value);
        }
    }

    /// <summary>
    /// The direction the dialog travels. Show starts one screen width or height away and moves back
    /// to the rest position. Hide moves the same distance onward. For example, with Screen.width
    /// 1080 and the dialog at (0,0,0), MoveLeft shows from (1080,0,0) and hides to (-1080,0,0).
    /// </summary>
    public enum Animation
    {
        None,
        MoveLeft,
        MoveRight,
        MoveUp,
        MoveDown
    }

    /// <summary>
    /// Black at 0.7 alpha by default. It is written to the overlay Image on each DoShow, so changes
    /// made before Show take effect.
    /// </summary>
    public Color overlayColor = new Color(0f, 0f, 0f, 0.7f);
    /// <summary>
    /// SetTitle adds this to the text's preferred width to get the width of the title background.
    /// </summary>
    public float titlePadding = 110.0f;

    /// <summary>
    /// When animateOverlayOnShow is false, the overlay registers with zero duration. When
    /// animateOverlayOnHide is false, DoHide leaves the overlay alone, and OnDestroyNotification
    /// releases it instead.
    /// </summary>
    public bool animateOverlayOnShow = true;
    public bool animateOverlayOnHide = true;

    /// <summary>
    /// Starts with the overlay, title and dialog inactive. DoShow activates the dialog and overlay,
    /// and SetTitle activates the title. dialog must be assigned, because it is used without a null
    /// check.
    /// </summary>
    public virtual void Awake()
    {
        if (overlay != null)
        {
            overlay.SetActive(false);
        }

        if (title)
        {
            title.SetActive(false);
        }

        dialog.SetActive(false);
    }

    /// <summary>
    /// The parameter hides the field, so this.content is the host node. Passing false keeps the
    /// child's local layout instead of its world position.
    /// </summary>
    public void SetContentView(GameObject content)
	{
        content.transform.SetParent(this.content.transform, false);
	}

    public void AddToForeground(GameObject foregroundContent)
    {
        foregroundContent.transform.SetParent(foreground.transform, false);
    }

    /// <summary>
    /// The name of the first child under the content node, used to tag overlay unregistration. It
    /// is an empty string when there is no content.
    /// </summary>
    public string GetDialogContentName()
    {
        string name = String.Empty;
        if (content != null && content.transform.childCount > 0)
            name = content.transform.GetChild(0).name;
        return name;
    }

    /// <summary>
    /// Releases an overlay that no hide path released, with zero duration. The checks cover the
    /// shared instance or its manager already being gone during teardown.
    /// </summary>
    private void OnDestroy()
    {
        if (BingoPop.Instance != null && BingoPop.Instance.overlayManager != null && showOverlay && overlay != null) {
            BingoPop.Instance.overlayManager.UnregisterOverlay(overlay, 0.0f, GetDialogContentName());
            overlay = null;
        }
    }

    /// <summary>
    /// Raises hideObservers on a destroy notification. Dialogs that skip the overlay on hide
    /// release it here instead.
    /// </summary>
    public void OnDestroyNotification() {
        if (hideObservers != null) {
            hideObservers(this);
        }

        if (showOverlay && !animateOverlayOnHide && overlay != null) {
            BingoPop.Instance.overlayManager.UnregisterOverlay(overlay, 0.0f, GetDialogContentName());
            overlay = null;
        }
    }

    /// <summary>
    /// A snapshot of the last deferred Show call. A second call while inactive overwrites the
    /// first.
    /// </summary>
    bool waitingToShow = false;
    Animation pendingAnimation = Animation.None;
    float pendingDelay = 0;
    AnimationObserver pendingObserver = null;
    float pendingDuration = DefaultAnimationDuration;
    int pendingOptions = 0;
    public virtual void Show(Animation animation = Animation.None, float delay = 0, AnimationObserver animationObserver = null, float animationDuration = DefaultAnimationDuration, int animationOptions = 0)
    {
        // A coroutine cannot be started on an inactive object, so the call is deferred to Update.
        if(isActiveAndEnabled == false)
        {
            waitingToShow = true;
            pendingAnimation = animation;
            pendingDelay = delay;
            pendingObserver = animationObserver;
            pendingDuration = animationDuration;
            pendingOptions = animationOptions;
            return;
        }
        // Unity's bool check on the component, which is false once it has been destroyed.
        if (this)
        {
            StartCoroutine(DoShow(animation, delay, animationObserver, animationDuration, animationOptions));
        }
    }

    /// <summary>
    /// Update runs only while the component is enabled, so the stored Show fires on the first frame
    /// after the component becomes active.
    /// </summary>
    void Update()
    {
        if(waitingToShow && isActiveAndEnabled)
        {
            waitingToShow = false;

            // The field is cleared before the replay, so the stored delegate is not held after
            // use.
            AnimationObserver observer = pendingObserver;
            pendingObserver = null;
            Show(pendingAnimation, pendingDelay, observer, pendingDuration, pendingOptions);
        }
    }

    IEnumerator DoShow(Animation animation, float delay, AnimationObserver animationObserver, float animationDuration, int animationOptions)
    {
        if (showOverlay)
        {
            // Created once and made the first sibling, so it is drawn before the dialog content,
            // behind it.
            if (overlay == null)
            {
                overlay = new GameObject("_overlay");
                overlay.transform.SetParent(gameObject.transform, false);
                overlay.transform.SetAsFirstSibling();
            }

            UnityEngine.UI.Image overlayImage = overlay.GetOrAddComponent<UnityEngine.UI.Image>();
            overlayImage.color = overlayColor;
            RectTransform overlayTransform = overlayImage.GetRectTransform();
            // Twice the canvas reference resolution, so it covers the screen with margin. For
            // example, 1920x1080 gives 3840x2160.
            overlayTransform.sizeDelta = ViewStackController.GetCanvas().GetComponent<UnityEngine.UI.CanvasScaler>().referenceResolution * 2.0f;
            // Kept hidden through any delay, so the screen does not dim before the dialog appears.
            overlay.SetActive(false);
        }

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        dialog.SetActive(true);

        if (showOverlay)
        {
            overlay.SetActive(true);

            // The overlay fades with the dialog only when an animation is chosen and
            // animateOverlayOnShow is set. Otherwise it appears at once.
            float overlayAnimationDuration = (animation == Animation.None || !animateOverlayOnShow) ? 0f : animationDuration;
            if (autoSeamlessOverlay && BingoPop.Instance.dialogManager.DialogCount() > 1)
            {
                // Do not animate
                overlayAnimationDuration = 0f;
            }

            if (BingoPop.Instance.overlayManager != null) {
                BingoPop.Instance.overlayManager.RegisterOverlay(overlay, overlayAnimationDuration);
            }
        }

        if (!showCloseButton && closeButton != null)
        {
            closeButton.gameObject.SetActive(false);
        }

        if (!showBackButton && backButton != null)
        {
            backButton.gameObject.SetActive(false);
        }

        if (animationObserver != null)
        {
            showObservers += animationObserver;
        }

        // The rest position. Moving cases start from an offset of it and move back to it.
        Vector3 currentPosition = dialog.transform.localPosition;

        // Animated cases leave the coroutine, and OnShowComplete raises showObservers when the
        // move finishes. None falls through and raises them at once.
        switch (animation)
        {
            case Animation.None:
                break;
            case Animation.MoveLeft:
                BingoPop.Instance.velrilixAnim.TranslateFrom(dialog, new Vector3(Screen.width, 0, 0) + currentPosition, animationDuration, OnShowComplete);

                yield break;
            case Animation.MoveRight:
                BingoPop.Instance.velrilixAnim.TranslateFrom(dialog, new Vector3(-Screen.width, 0, 0) + currentPosition, animationDuration, OnShowComplete);

                yield break;
            case Animation.MoveUp:
                BingoPop.Instance.velrilixAnim.TranslateFrom(dialog, new Vector3(0, -Screen.height, 0) + currentPosition, animationDuration, OnShowComplete);
                yield break;
            case Animation.MoveDown:
                BingoPop.Instance.velrilixAnim.TranslateFrom(dialog, new Vector3(0, Screen.height, 0) + currentPosition, animationDuration, OnShowComplete);
                yield break;
        }

        if (showObservers != null)
            showObservers(this);
    }

    /// <summary>
    /// The completion callback passed to TranslateFrom.
    /// </summary>
    public void OnShowComplete()
    {
        if (showObservers != null)
        {
            showObservers(this);
        }
    }

    /// <summary>
    /// Unlike Show, there is no inactive check here. An empty currentQueue means no queue is moved
    /// on after the hide.
    /// </summary>
    public void Hide(Animation animation = Animation.None, float delay = 0, AnimationObserver animationObserver = null, float animationDuration = DefaultAnimationDuration, int animationOptions = 0, string currentQueue = "")
    {
        StartCoroutine(DoHide(animation, delay, animationObserver, animationDuration, animationOptions, currentQueue));
    }

    IEnumerator DoHide(Animation animation, float delay, AnimationObserver animationObserver, float animationDuration, int animationOptions, string currentQueue)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        // Released when the hide begins, with a fade as long as the move when animated, then set
        // to null so the destroy handlers skip it.
        if (showOverlay && animateOverlayOnHide && overlay != null) {
            if (BingoPop.Instance.overlayManager != null) {
                BingoPop.Instance.overlayManager.UnregisterOverlay(overlay, (animation == Animation.None) ? 0.0f : animationDuration, GetDialogContentName());
            }

            overlay = null;
        }

        if (animationObserver != null)
        {
            hideObservers += animationObserver;
        }

        Vector3 currentPosition = dialog.transform.localPosition;

        // Each moving case runs DoHideCleanup from the move's completion handler, so observers and
        // destruction wait for the move to end.
        switch (animation)
        {
            case Animation.None:
                DoHideCleanup(currentQueue);
                break;
            case Animation.MoveLeft:
                dialog.transform.localPositionTo(animationDuration, new Vector3(-Screen.width, 0, 0) + currentPosition).
                         setOnCompleteHandler(_ =>
                         {
                             DoHideCleanup(currentQueue);
                         });
                break;
            case Animation.MoveRight:
                dialog.transform.localPositionTo(animationDuration, new Vector3(Screen.width, 0, 0) + currentPosition).
                         setOnCompleteHandler(_ =>
                         {
                             DoHideCleanup(currentQueue);
                         });
                break;
            case Animation.MoveUp:
                dialog.transform.localPositionTo(animationDuration, new Vector3(0, Screen.height, 0) + currentPosition).
                         setOnCompleteHandler(_ =>
                         {
                             DoHideCleanup(currentQueue);
                         });
                break;
            case Animation.MoveDown:
                dialog.transform.localPositionTo(animationDuration, new Vector3(0, -Screen.height, 0) + currentPosition).
                         setOnCompleteHandler(_ =>
                         {
                             DoHideCleanup(currentQueue);
                         });
                break;
            // Covers values outside the named members: the dialog is cleaned up without moving.
            default:
                DoHideCleanup(currentQueue);
                break;
        }
    }

    /// <summary>
    /// Null or empty text hides the title. Other text shows it and widens the title's parent to the
    /// preferred width plus titlePadding, keeping its height; for example, 300 + 110 gives 410. The
    /// title must carry a BPText.
    /// </summary>
    public virtual void SetTitle(string titleText)
    {
        if (title != null)
        {
            if (!titleText.IsNullOrEmpty())
            {
                title.SetActive(true);
                var text = title.GetComponent<BPText>();
                text.SetText(titleText, false, false);
                var titleBackgroundTransform = title.transform.parent.gameObject.GetRectTransform();
                titleBackgroundTransform.sizeDelta = new Vector2(text.GetTextComponent().preferredWidth + titlePadding, titleBackgroundTransform.sizeDelta.y);
            }
            else
            {
                title.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Object.Destroy takes effect at the end of the frame, so the old delegate and the new
    /// BDCloseButton exist together until then.
    /// </summary>
    public void SetBackButtonAsCloseButton()
    {
        UnityEngine.Object.Destroy(backButton.GetComponent<WindowStateButtonDelegate>());
        BDCloseButton closeButton = backButton.AddComponent<BDCloseButton>();
        closeButton.content = content;
        closeButton.dialogView = this;
    }

    /// <summary>
    /// Observers run before the queue moves on and before the GameObject is destroyed. A non-empty
    /// queue name triggers DialogController.ShowNextInQueue.
    /// </summary>
    private void DoHideCleanup(string currentQueue)
    {
        if (hideObservers != null)
        {
            hideObservers(this);
            hideObservers = null;
        }
        if (currentQueue != String.Empty)
            DialogController.ShowNextInQueue(currentQueue);

        NotifyAndDestroy.Object(gameObject);
    }
}
