/*
 * Keeps a window state in use only while the network is up. It refuses to transition in when
 * offline and reacts to a lost connection while it is shown. Aborting either hides the whole
 * window or moves to a named fallback state, and can add an offline warning on top.
 */
using System;
using UnityEngine;

public class OnlineOnlyWindowState : WindowState
{
	public string abortToState;
	public bool closeWindow;
	public WindowController windowController;
	public bool showOfflineWarning;

	protected override void Start()
	{
		base.Start();
		// Registers for network status changes so a connection lost while this state is showing
		// also triggers AbortState.
		Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers += NetworkStatusChanged;
	}

	protected override void OnDestroy()
	{
		// The singleton may already be gone during shutdown, so unsubscribing is guarded.
		if( Singleton<BingoPop>.Instance != null ) {
			Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers -= NetworkStatusChanged;
		}
		base.OnDestroy();
	}
	
	public override void TransitionViewsIn(bool animated = true, Action<WindowState> configureWindowStateBlock = null)
	{
		if(!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())	{
		
			AbortState();
		} else {
			base.TransitionViewsIn(animated, configureWindowStateBlock);
		}
	}
	
	private void AbortState()
	{
		// Acts only while this state is current, so a lost connection while another state shows
		// does nothing here. closeWindow takes precedence over abortToState.
		if( windowStateController != null && windowStateController.currentState == this ) {
			if( closeWindow && windowController != null ) {
				windowController.Hide(0f);
			} else if( !abortToState.IsNullOrEmpty() ) {
				windowStateController.GoToState(abortToState, animated:true);
			}
			if(showOfflineWarning)
			{
				OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true); //Only shows the warning message, does not abort.	
			}
		}
	}
	
	public void NetworkStatusChanged(bool status)
	{
		if( status == false ) {
			AbortState();
		}
	}
}
