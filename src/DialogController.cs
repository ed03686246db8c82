/*
 * Configures and drives a DialogView. Show copies every override that is not Unset onto the view
 * and then shows it with this controller's animation settings, and Hide does the same for hiding.
 * A static queue per name shows one dialog at a time, with index 0 being the one on screen. The
 * title is applied again on every Show, after SetTitle, and on each culture change, localized
 * through LM when the localized flag is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogController : MonoBehaviour
{
	public bool localized;
	public string title;

	/// <summary>
	/// Unset leaves the view's own setting alone, while False and True override it.
	/// </summary>
	public enum ConditionalBool
	{
		Unset = -1,
		False, True
	};
	
	public ConditionalBool showOverlay = ConditionalBool.Unset;
	public ConditionalBool showCloseButton = ConditionalBool.Unset;
	public ConditionalBool showBackButton = ConditionalBool.Unset;
	
	public DialogView.Animation showAnimation;
	public DialogView.AnimationObserver showObservers;
	
	public float showAnimationDuration = 0.3f;
	
	public ConditionalBool animateOverlayOnShow = ConditionalBool.Unset;
	
	public ConditionalBool autoSeamlessOverlay = ConditionalBool.Unset;

	public DialogView.Animation hideAnimation;
	public DialogView.AnimationObserver hideObservers;

	public float hideAnimationDuration = 0.3f;

	public ConditionalBool animateOverlayOnHide = ConditionalBool.Unset;

	[HideInInspector]
	public string currentQueue = string.Empty;
	
	/// <summary>
	/// The queues are shared by all controllers and keyed by name.
	/// </summary>
	protected static Dictionary<string, List<DialogController>> CurrentDialogViewsQueue = new Dictionary<string, List<DialogController>>();
	public DialogView view { get; protected set; }

	public static void ShowInQueue(DialogController dialogController, string queue = "default")
	{
		dialogController.currentQueue = queue;
		if (!CurrentDialogViewsQueue.ContainsKey(queue))
		{
			CurrentDialogViewsQueue.Add(queue, new List<DialogController>());
		}
		CurrentDialogViewsQueue[queue].Add(dialogController);
		
		// Example: if A and then B are queued on "default", A is shown at once and B waits until
		// ShowNextInQueue("default") removes A and shows B.
		if (CurrentDialogViewsQueue[queue].Count == 1)
		{
			dialogController.Show();
		}
	}

	public static void ClearAllQueues()
	{
		CurrentDialogViewsQueue.Clear();
	}
	
	public static void ShowNextInQueue(string queue)
	{
		if (!CurrentDialogViewsQueue.ContainsKey(queue))
		{
			return;
		}
		// With one entry the queue is emptied and nothing else is shown, while the queue name
		// stays as a key.
		if (CurrentDialogViewsQueue[queue].Count == 1)
		{
			CurrentDialogViewsQueue[queue].RemoveAt(0);
		}
		else if (CurrentDialogViewsQueue[queue].Count > 1)
		{
			CurrentDialogViewsQueue[queue].RemoveAt(0);
			CurrentDialogViewsQueue[queue][0].Show();
		}
	}
	
	public static void SwapToNextInQueue(string queue, bool manageOverlays = true)
	{
		// The queue must already exist. This only hides the head, and it does nothing when there
		// are fewer than two entries.
		if (CurrentDialogViewsQueue[queue].Count > 1)
		{
			if (manageOverlays)
			{
				// These overrides stay set on both controllers for their later shows and hides.
				CurrentDialogViewsQueue[queue][1].autoSeamlessOverlay = ConditionalBool.True;
				CurrentDialogViewsQueue[queue][0].animateOverlayOnHide = ConditionalBool.False;
			}
			
			CurrentDialogViewsQueue[queue][0].Hide();
		}
	}
	
	public virtual void Show()
	{
		Show(0f);
	}
	
	public virtual void Show(float delay)
	{	
		RefreshTitle();

		if (showOverlay != ConditionalBool.Unset) { view.showOverlay = showOverlay == ConditionalBool.True; }
		if (showCloseButton != ConditionalBool.Unset) { view.showCloseButton = showCloseButton == ConditionalBool.True; }
		if (showBackButton != ConditionalBool.Unset) { view.showBackButton = showBackButton == ConditionalBool.True; }
		
		if (animateOverlayOnShow != ConditionalBool.Unset) { view.animateOverlayOnShow = animateOverlayOnShow == ConditionalBool.True; }
		if (autoSeamlessOverlay != ConditionalBool.Unset) { view.autoSeamlessOverlay = autoSeamlessOverlay == ConditionalBool.True; }

		view.Show(showAnimation, delay, showObservers, showAnimationDuration, 0);
	}
	
	public virtual void Hide(float delay = 0)
	{		
		if (animateOverlayOnHide != ConditionalBool.Unset) { view.animateOverlayOnHide = animateOverlayOnHide == ConditionalBool.True; }
		view.Hide(hideAnimation, delay, hideObservers, hideAnimationDuration, 0, currentQueue);
	}
	
	public virtual void SwapWith(DialogController dialog)
	{
		// The other dialog hides without animating the overlay, and its hide observer then shows
		// this one with the overlay show animation turned off.
		dialog.view.animateOverlayOnHide = false;
		dialog.view.hideObservers += ReadyToSwap;
		dialog.Hide(0f);
	}
	
	public void ReadyToSwap(DialogView sender)
	{
		view.animateOverlayOnShow = false;
		Show();
	}
	
	public virtual void Start()
	{
		Singleton<BingoPop>.Instance.localizationManager.AddCultureObserver(RefreshCulture);
		RefreshCulture();
	}
	
	public virtual void OnDestroy()
	{
		// The singleton may already be gone during teardown.
		if (Singleton<BingoPop>.Instance != null)
		{
			Singleton<BingoPop>.Instance.localizationManager.RemoveCultureObserver(RefreshCulture);
		}
	}
	
	public void SetTitle(string title, bool localized = true)
	{
		this.title = title;
		this.localized = localized;
		
		RefreshTitle();
	}
	
	void RefreshCulture()
	{
		RefreshTitle();
	}
	
	void RefreshTitle()
	{
		if (localized && view != null)
		{
			// title is used as the lookup key when localized is set.
			view.SetTitle(LM.Text(title, string.Empty));
		}
		else if (view != null)
		{
			view.SetTitle(title);
		}
	}
}
