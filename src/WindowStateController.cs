/*
 * Switches a window among its child states. A target is found by name or reference, and an
 * online-only target is blocked with a warning while offline. Otherwise the current state
 * transitions out, and its completion deactivates it and then transitions the new state in. Each
 * change of current state is published through the key-value notifier under KV.State.
 */
using System;
using UnityEngine;

public class WindowStateController : MonoBehaviour
{
	public WindowController WindowControllerRef;
	public WindowState[] windowStates;
	public WindowState[] onlineOnlyStates;
	public WindowState defaultState;


	public KVNotifier kv = new KVNotifier();
	public enum KV
	{
		State
	}
	
	private WindowState _currentState;
	public WindowState currentState
	{
		get { return _currentState; }
		private set	{ kv.UpdateKV(this, KV.State, ref _currentState, value, true); }
	}
	
	public void Awake()
	{	
		// Sets the default through the notifier but does not activate it or transition it in.
		currentState = defaultState;
	}
	
	public void GoToState(string stateName, bool animated = true, Action<WindowState> configureWindowStateBlock = null)
	{
		// Compares stateName exactly and takes the first match. A name with no match does nothing.
		foreach( WindowState state in windowStates ) {
			if( state.stateName == stateName ) {
				GoToState(state, animated, configureWindowStateBlock);
				break;
			}
		}
	}
	
	public void GoToState(WindowState state, bool animated = true, Action<WindowState> configureWindowStateBlock = null)
	{
		// Online-only targets are refused before anything else, so the current state stays shown.
		if(!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
		{
			foreach(WindowState wState in onlineOnlyStates)
			{
				if(wState == state)
				{
					OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
					return;
				}
			}
			
		}
		if( currentState != null ) {
			currentState.TransitionViewsOut(() => {
				// currentState here is read when the callback runs. It still holds the outgoing
				// state, because only DoGoToState reassigns it.
				currentState.gameObject.SetActive(false);
				DoGoToState(state, animated, configureWindowStateBlock);
			});
		} else {

			DoGoToState(state, animated, configureWindowStateBlock);
		}
	}

	private void DoGoToState(WindowState state, bool animated = true, Action<WindowState> configureWindowStateBlock = null)
	{
			currentState = state;
			currentState.gameObject.SetActive(true);
			// Every state that is entered gets the default state as its back target, so Escape in
			// WindowState returns there.
			currentState.gameObject.GetComponent<WindowState>().goBackState = defaultState;
			// Set before TransitionViewsIn so the state can wire its back button and nested
			// content to this controller.
			state.windowStateController = this;
			state.TransitionViewsIn(animated: animated, configureWindowStateBlock: configureWindowStateBlock);
	}
}
