/*
 * Transition view that leaves on its own once authentication becomes FacebookAuthenticated, and
 * skips transitioning in when that status is already known. After it has transitioned in, it
 * schedules a repeating wiggle animation through a timer. It cancels that timer whenever it
 * transitions out or transitions in again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LikeTransitionView : TransitionView
{

	public Animation anim;

	BPTimer wiggleTimer;
	/// <summary>
	/// Starts as not authenticated, so TransitionIn plays until the observer reports otherwise.
	/// </summary>
	Authenticator.AuthenticationStatus latestAuthStatus = Authenticator.AuthenticationStatus.NotAuthenticated;

	protected override void Start()
	{
		base.Start();
		Singleton<BingoPop>.Instance.authenticator.kv.AddValueObserver<Authenticator.AuthenticationStatus>(Authenticator.KV.authenticationStatus, OnAuthStatusChange, true);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		if (Singleton<BingoPop>.Instance != null)
		{
			Singleton<BingoPop>.Instance.authenticator.kv.RemoveValueObserver<Authenticator.AuthenticationStatus>(Authenticator.KV.authenticationStatus, OnAuthStatusChange);
		}
	}

	void OnAuthStatusChange(object sender, object key, Authenticator.AuthenticationStatus value, Authenticator.AuthenticationStatus oldValue)
	{
		if (value == Authenticator.AuthenticationStatus.FacebookAuthenticated)
		{
			// The status is stored after the transition starts, so later TransitionIn calls return
			// early.
			TransitionOut(null);
		}
		latestAuthStatus = value;
	}


	public void CancelWiggleTimer()
	{
		if (wiggleTimer != null)
		{
			wiggleTimer.Cancel();
			wiggleTimer = null;
		}
	}

	public override float TransitionOut(System.Action completion = null)
	{
		CancelWiggleTimer();
		return base.TransitionOut(completion);
	}

	public override float TransitionIn(bool animated = true)
	{
		if (latestAuthStatus != Authenticator.AuthenticationStatus.FacebookAuthenticated)
		{
			return base.TransitionIn(animated);
		}
		// A zero duration tells the caller that no transition took place.
		return 0;
	}

	public override void TransitionInComplete()
	{
		CancelWiggleTimer();
		// Any earlier timer is cancelled first, so repeated transitions never leave two wiggle
		// timers running.
		wiggleTimer = BPTimerController.ScheduleTimer(3, () =>
		{
			// A destroyed Unity object compares equal to null, so the callback does nothing once
			// the view is gone.
			if (this != null)
			{
				this.anim.Play();
			}
		}, 3, "LikeTransitionView Wiggle");
	}
}
