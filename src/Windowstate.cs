/*
 * One state of a window. On transition in it animates its transition views and, if a content
 * prefab is set, creates that prefab once as a nested WindowState under itself, configures it,
 * hands on the theme notifier and transitions it in as well. On transition out it animates the
 * views out and passes the call to the nested state. After transitionOutTime it runs the
 * completion and, if destroyOnTransitionOut is set, destroys the nested content so the next entry
 * builds it again. With goBackOnExitPressed set, Escape moves to goBackState.
 */
using System;
using UnityEngine;

public class WindowState : MonoBehaviour
{
	public bool observeTheme = false;
	public WindowStateButtonDelegate goBackButton;
	public string stateName;
	public TransitionView[] transitionableViews;
	public bool goBackOnExitPressed;
	public GameObject stateContentPrefab;
	public ThemeNotifier externalThemeNotifier;
	public float transitionInTime = 0.6f;
	public float transitionOutTime = 0.6f;
	public bool destroyOnTransitionOut = true;

	public WindowStateController windowStateController { get; set; }
	public WindowState windowState { get; set; }
	public WindowState goBackState { get; set; }

	protected virtual void Start()
	{
		if( observeTheme == true && externalThemeNotifier != null) {
			externalThemeNotifier.kv.AddValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged, true);
		}
	}
	
	/// <summary>
	/// Empty hook for subclasses. It is called on theme changes and once directly when nested
	/// content is created.
	/// </summary>
	public virtual void ThemeChanged(object sender, object key, string theme, string oldTheme)
	{
		
	}
	
	protected virtual void OnDestroy()
	{
		if( externalThemeNotifier != null) {
			externalThemeNotifier.kv.RemoveValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged);
		}
		DestroyWindowState();
	}

	protected virtual void Update()
	{
		// goBackState is assigned by WindowStateController on entry. The check runs every frame.
		if( InputHelper.isEscapedPressed() == true && goBackOnExitPressed == true && goBackState != null ) {
			windowStateController.GoToState(goBackState);
		}
	}
	
	/// <summary>
	/// Removes this state's own theme observer before destroying the nested object; the nested
	/// object's OnDestroy then does its own cleanup.
	/// </summary>
	private void DestroyWindowState()
	{
		if( windowState != null ) {
			if( externalThemeNotifier != null) {
				externalThemeNotifier.kv.RemoveValueObserver<string>(ThemeNotifier.KV.Theme, ThemeChanged);
			}
			
			GameObject.Destroy(windowState.gameObject);
			windowState = null;
		}
	}

	public virtual void TransitionViewsIn(bool animated = true, Action<WindowState> configureWindowStateBlock = null)
	{
		if( goBackButton != null ) {
			// Gives the back button the controller so it can request state changes.
			goBackButton.stateController = windowStateController;
		}
		
		foreach( TransitionView transitionView in transitionableViews ) {
			transitionView.TransitionIn( animated );
		}

		if( stateContentPrefab != null ) {
			if( windowState == null ) {
				// GetComponent takes the first WindowState on the prefab's root object.
				windowState = ((GameObject)GameObject.Instantiate(stateContentPrefab)).GetComponent<WindowState>();
				
				// The configure block runs only when content is freshly created, before theme and
				// parent are set. Content kept from an earlier entry skips it.
				if( configureWindowStateBlock != null ) {
					configureWindowStateBlock(windowState);
				}
							
				windowState.SetThemeNotifier(externalThemeNotifier);
				if( externalThemeNotifier ) {
					// Pushes the current theme right away, with a null old theme, so the content
					// is themed before its own Start registers any observer.
					windowState.ThemeChanged(externalThemeNotifier.gameObject, ThemeNotifier.KV.Theme, externalThemeNotifier.theme, null);
				}
				// Passing false keeps the prefab's local layout under this transform.
				windowState.transform.SetParent(transform, false);
				windowState.windowStateController = windowStateController;
			}
			// Runs on every entry, including when the content was kept from an earlier one.
			windowState.TransitionViewsIn(animated);
		}
	}
	
	public virtual void SetThemeNotifier(ThemeNotifier themeNotifier)
	{
		externalThemeNotifier = themeNotifier;
	}

	public virtual void TransitionViewsOut(Action completion)
	{
		foreach( TransitionView transitionView in transitionableViews ) {
			transitionView.TransitionOut(null);
		}

		// The completion waits transitionOutTime whatever length the view animations have.
		BPTimerController.ScheduleTimer(transitionOutTime, () => {
			TransitionOutComplete(completion);
		}, 0f, "_timer");

		if( windowState != null ) {
			// Nested content gets a null completion, so only this state's timer calls the
			// completion.
			windowState.TransitionViewsOut(null);
		}
	}

	private void TransitionOutComplete(Action completion)
	{
		if( completion != null ) {
			completion();
		}
		
		// With destroyOnTransitionOut false the nested content survives and is reused on the next
		// entry.
		if( destroyOnTransitionOut == true ) {
			DestroyWindowState();
		}
	}
}
