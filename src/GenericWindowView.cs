/*
 * Builds a general message window: a message label, an optional icon (a sprite, or a prefab loaded
 * and placed where the image was), an optional starburst and up to two buttons, inside a window
 * made by WindowController.InstantiateWindowView. The factories store the raw texts on the view.
 * Start registers RefreshCulture with the localization manager and runs it, so labels are
 * rewritten on each culture change, and OnDestroy removes it. ShowComplete is added to the
 * dialog's showObservers, so the icon animator and starburst start only after the window has
 * shown. ShowTransactionResult maps a purchase result to a preset window, and the helpers attach
 * close behaviour or an auto-close timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Animation;

public class GenericWindowView : WindowController
{
    /// <summary>
    /// The default for SetAutoCloseOnDelay.
    /// </summary>
    private const float showForSecondsDefault = 5.0f;
    /// <summary>
    /// The wait after the show completes before the starburst animator is enabled.
    /// </summary>
    private float animationDelay = 0.5f;

    public BPDynamicImage iconImage;
	public GameObject iconAnimation;
	public BPText messageLabel;
    public BPUIButton confirmButton;
    public BPUIButton rejectButton;
    public Animator starburst;
    public RectTransform iconImageLocation;
    /// <summary>
    /// Set by the factory. Start then moves the icon to iconImageLocation.
    /// </summary>
    bool shiftImageUp;
    public GameObject pixel;
    public float imageBoarderSize;
    public GameObject pulseContainer;
	protected bool postcard;
	protected float shiftTextBy;

    private bool showStarburst;

    /// <summary>
    /// confirmButtonTransform is where the confirm button goes when a reject button is also shown.
    /// messageLabelNoIconTransform is where the label goes when there is no icon.
    /// </summary>
    public Transform confirmButtonTransform;
    public Transform messageLabelNoIconTransform;

	/// <summary>
	/// The raw strings are kept so RefreshCulture can apply them again. The matching flags choose
	/// whether each one goes through localization.
	/// </summary>
	string message;
    public bool localizedMessage = true;

    string confirmButtonText;
    public bool localizedConfirmButtonText = true;
    string rejectButtonText;
    public bool localizedRejectButtonText = true;

	/// <summary>
	/// Cancelled and any unlisted result share one branch. Failed, for example, opens
	/// "PurchaseFailedView" and closes itself after 3. InProgress sets dismissTime to 0, so that
	/// window stays until it is closed elsewhere.
	/// </summary>
	public static GenericWindowView ShowTransactionResult(TalleTec.VelrilixPurchaseResult transactionResult)
	{
		string message = string.Empty;
        string viewName = string.Empty;
		int dismissTime = 3;

        switch (transactionResult) {
            case TalleTec.VelrilixPurchaseResult.Success:
                message = "BP#Transaction Successful.\\nYou will receive your items momentarily.";
                viewName = "PurchaseResultsView";
                break;

            case TalleTec.VelrilixPurchaseResult.Failed:
                message = "BP#Transaction Failed.\\nPlease try again.";
                viewName = "PurchaseFailedView";
                break;

            case TalleTec.VelrilixPurchaseResult.InProgress:
                message = "Please wait while we contact the store.";
                viewName = "PurchasePendingView";
                dismissTime = 0;
                break;

            case TalleTec.VelrilixPurchaseResult.Cancelled:
            default:
                message = "BP#Transaction Cancelled.\\nYou were not charged.";
                viewName = "PurchaseCancelledView";
                break;
        }

        // The sixth argument is confirmButtonText. Passing null with no image names leaves both
        // buttons inactive, so these windows have no buttons.
        GenericWindowView generic = InstantiateGenericWindowView(message, ViewDescriptionHelper.GetView(viewName), "Sprites/LobbyView/Store/shoppingBag", false, false, null);

        if(dismissTime > 0)
            generic.SetAutoCloseOnDelay(dismissTime);

        generic.Show();
        return generic;
	}
		
    /// <summary>
    /// Button visibility depends on null, not emptiness: "" still shows a button but keeps the
    /// prefab's text. With only the default confirm text, one button stays in place. Adding
    /// rejectButtonText shows both and moves confirm to confirmButtonTransform.
    /// </summary>
    public static GenericWindowView InstantiateGenericWindowView(string message, ViewDescription viewName, string iconName = null, bool isAnimation = false, bool showStarburst = false, string confirmButtonText = "BP#Ok", string confirmButtonImageName = null, string rejectButtonText = null, string rejectButtonImageName = null, string windowViewGenericPrefab = "Prefabs/Dialogs/GenericWindowView", bool shiftImageUp = false, Sprite iconSprite = null)
    {
        GenericWindowView view = (GenericWindowView)InstantiateWindowView(windowViewGenericPrefab, viewName);
        // Subscribed before Show, so the first show completion reaches it.
        view.showObservers += view.ShowComplete;
        view.message = message;
		view.shiftImageUp = shiftImageUp;

        if (iconName != null) {
            if (!isAnimation) {
                // iconSprite takes priority, but iconName must still be non-null for any icon to
                // appear.
                if (iconSprite != null) {
                    view.iconImage.SetSprite(iconSprite);
                } else {
                    view.iconImage.SetBaseSprite(iconName, true, true);
                }

                view.iconImage.gameObject.SetActive(true);
            } else {
                view.iconImage.gameObject.SetActive(false);

                // iconName is a prefab path here. The instance takes the static image's sibling
                // index and local position, so it sits where the image would have been.
                ResourceHelper.LoadGameObject(iconName, (bool success, GameObject gameObj) => {
                    GameObject anim = GameObject.Instantiate(gameObj);
                    anim.transform.SetParent(view.transform, false);
                    anim.GetRectTransform().SetSiblingIndex(view.iconImage.GetRectTransform().GetSiblingIndex());

                    view.iconAnimation = anim;
                    view.iconAnimation.transform.localPosition = view.iconImage.transform.localPosition;
                });
            }
        } else {
            // There is no icon on this window, so recenter its position at whatever is closer to the middle
            view.messageLabel.gameObject.transform.position = view.messageLabelNoIconTransform.position;
        }

        view.confirmButtonText = confirmButtonText;
        if (confirmButtonImageName != null) {
            view.confirmButton.SetIcon(confirmButtonImageName);
        }

        if (!String.IsNullOrEmpty(confirmButtonText)) {
            view.confirmButton.SetText(confirmButtonText, false);
        }

        if (confirmButtonText != null || confirmButtonImageName != null) {
            view.confirmButton.gameObject.SetActive(true);
        } else {
            view.confirmButton.gameObject.SetActive(false);
        }

        view.rejectButtonText = rejectButtonText;
        if (rejectButtonImageName != null) {
            view.rejectButton.SetIcon(rejectButtonImageName);
        }

        if (!String.IsNullOrEmpty(rejectButtonText)) {
            view.rejectButton.SetText(rejectButtonText, false);
        }

        if (rejectButtonText != null || rejectButtonImageName != null) {
            view.rejectButton.gameObject.SetActive(true);
            // Center the confirm button
            view.confirmButton.transform.position = view.confirmButtonTransform.position;
        } else {
            view.rejectButton.gameObject.SetActive(false);
        }

        // When true, the starburst keeps its prefab state until ShowComplete activates it. When
        // false, it is hidden now.
        if (showStarburst) {
            view.showStarburst = showStarburst;
        } else {
            view.starburst.enabled = false;
            view.starburst.gameObject.SetActive(false);
        }

        return view;
    }

    // The named-argument form (its parameters after the third are meant to be named): hideClose hides the close
    // button, hideBG the dimming overlay; the window goes under parentPanel or parentCanvas when given.
    public static GenericWindowView InstantiateGenericWindowView(string message, ViewDescription viewName, string iconName, Canvas parentCanvas, GameObject parentPanel, bool hideClose, bool hideBG, string confirmLabelText, string closeLabelText, string prefabPath, bool addClickSound, Color? backgroundColor)
    {
        // Reuses the main factory with no starburst or button images. closeLabelText becomes the
        // reject button's text.
        GenericWindowView view = InstantiateGenericWindowView(message, viewName, iconName, false, false, confirmLabelText, null, closeLabelText, null, prefabPath);
        if (hideClose)
        {
            view.showCloseButton = DialogController.ConditionalBool.False;
        }
        if (hideBG)
        {
            view.showOverlay = DialogController.ConditionalBool.False;
        }
        view.confirmButton.PlaySound = addClickSound;
        // Takes effect on show, because DoShow writes overlayColor to the overlay Image.
        if (backgroundColor.HasValue)
        {
            view.view.overlayColor = backgroundColor.Value;
        }
        // parentPanel wins over parentCanvas. Passing false keeps the window's local layout.
        if (parentPanel != null || parentCanvas != null)
        {
            view.view.transform.SetParent(parentPanel != null ? parentPanel.transform : parentCanvas.transform, false);
        }
        return view;
    }

    /// <summary>
    /// Runs RefreshCulture once right away, so labels have text before any culture change occurs.
    /// </summary>
    public override void Start()
    {
        base.Start();

        BingoPop.Instance.localizationManager.AddCultureObserver(RefreshCulture);
        RefreshCulture();

        // Make the screenshot fill up the placeholder
        if (shiftImageUp) {
            iconImage.GetRectTransform().localPosition = iconImageLocation.localPosition;
        }
	}

    /// <summary>
    /// Removes the observer so the localization manager does not call into a destroyed window. The
    /// null check covers the shared instance being gone during shutdown.
    /// </summary>
    public override void OnDestroy()
	{
        base.OnDestroy();

		if (BingoPop.Instance != null) {
            BingoPop.Instance.localizationManager.RemoveCultureObserver(RefreshCulture);
        }
	}

    /// <summary>
    /// Buttons with null or empty text are skipped and keep their prefab labels. Button text that
    /// is flagged as localized is looked up through LM.Text before it is set.
    /// </summary>
    private void RefreshCulture()
    {
        if (localizedMessage) {
            messageLabel.SetText(message);
        } else {
            messageLabel.SetText(message, false);
        }

        if (!confirmButtonText.IsNullOrEmpty()) {
            if (localizedConfirmButtonText) {
                confirmButton.SetText(LM.Text(confirmButtonText, string.Empty), false);
            } else {
                confirmButton.SetText(confirmButtonText, false);
            }
        }

        if (!rejectButtonText.IsNullOrEmpty()) {
            if (localizedRejectButtonText) {
                rejectButton.SetText(LM.Text(rejectButtonText, string.Empty), false);
            } else {
                rejectButton.SetText(rejectButtonText, false);
            }
        }
    }

    /// <summary>
    /// Runs from showObservers once the dialog finishes showing. The timer callback checks this, so
    /// a window destroyed within the delay is skipped.
    /// </summary>
    public void ShowComplete(DialogView dialog) {
        Animator objAnimator = iconAnimation.GetComponent<Animator>();
        if(objAnimator != null) {
			objAnimator.enabled = true;
		}

		if (this.showStarburst) {
            this.starburst.gameObject.SetActive(true);

            // With animationDelay 0.5, the starburst appears at once and starts animating half a
            // unit of the timer's time later.
            BPTimerController.ScheduleTimer(animationDelay, () => {
                if (this && this.starburst != null) {
                    this.starburst.enabled = true;
                }
            });
		} else {
			this.starburst.enabled = false;
			this.starburst.gameObject.SetActive(false);
		}
    }

    #region Component helper methods

    /// <summary>
    /// Dynamically add any Component type to the Confirm button
    /// The returned component can then be configured further
    /// </summary>
    public T AddConfirmButtonComponent<T>() where T : Component
    {
        return confirmButton.gameObject.AddComponent(typeof(T)) as T;
    }

    /// <summary>
    /// Dynamically add any Component type to the Reject button
    /// The returned component can then be configured further
    /// </summary>
    public T AddRejectButtonComponent<T>() where T : Component
    {
        return rejectButton.gameObject.AddComponent(typeof(T)) as T;
    }

    #endregion

    #region Convenience methods to register auto events on buttons

    /// <summary>
    /// Automatically clicks the dialog out
    /// </summary>
    public void SetAutoCloseOnConfirm(bool shouldCloseOnExitPressed = true)
    {
        SetAutoCloseOnButton(confirmButton, shouldCloseOnExitPressed);
    }

    /// <summary>
    /// Automatically clicks the dialog out
    /// </summary>
    public void SetAutoCloseOnReject(bool shouldCloseOnExitPressed = true)
    {
        SetAutoCloseOnButton(rejectButton, shouldCloseOnExitPressed);
    }

    /// <summary>
    /// Automatically closes this after the delay
    /// </summary>
	public void SetAutoCloseOnDelay(float delay = showForSecondsDefault)
	{
		// This is WindowController.Hide, which does nothing while a hide is already under way.
		Hide(delay);
	}

    /// <summary>
    /// Both components go on the dialog view. AlwaysShowOverlay is then linked back to that view.
    /// </summary>
    public void SetAlwaysOnTop()
    {
        this.view.gameObject.AddComponent<AlwaysOnTop>();
        this.view.gameObject.AddComponent<AlwaysShowOverlay>();
        AlwaysShowOverlay always = (AlwaysShowOverlay) this.view.gameObject.GetComponent(typeof(AlwaysShowOverlay));
        always.view = this.view;
    }

    private void SetAutoCloseOnButton(BPUIButton button, bool shouldCloseOnExitPressed = true)
    {
        BDCloseButton closeButton = button.gameObject.AddComponent<BDCloseButton>();
        closeButton.dialogView = this.view;

        closeButton.closeOnExitPressed = shouldCloseOnExitPressed;
        // The controller is parented under the dialog's content node by SetContentView, so content
        // here is that node.
        closeButton.content = transform.parent.gameObject;
    }

    #endregion
}
