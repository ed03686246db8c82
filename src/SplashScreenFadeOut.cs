/*
 * Fades the splash screen images to clear and then destroys the object, but only once two things
 * hold: the view stack has finished loading and the splash controller has left the
 * NotAuthenticated state. Each observer callback sets its flag and calls FadeOutIfFinished, so the
 * fade starts on whichever of the two arrives last. fadingOut keeps the fade from starting twice.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.MiniJSON;

public class SplashScreenFadeOut : MonoBehaviour 
{
	public Image[] imagesToFade;
	private bool authenticated;
	private bool loaded;
	private bool fadingOut;
	static float FadeOutDuration = 0.6f;

	void Start() 
	{
		Singleton<BingoPop>.Instance.viewStackController.kv.AddEventObserver(ViewStackController.Event.LoadComplete, OnLoadComplete);
		Singleton<BingoPop>.Instance.splashScreenController.kv.AddValueObserver<SplashScreenController.State>(SplashScreenController.KV.State, OnStateChange, true);
	}

	void OnDestroy() 
	{
		if (Singleton<BingoPop>.Instance != null) 
		{
			Singleton<BingoPop>.Instance.splashScreenController.kv.RemoveValueObserver<SplashScreenController.State>(SplashScreenController.KV.State, OnStateChange);
			Singleton<BingoPop>.Instance.viewStackController.kv.RemoveEventObserver(ViewStackController.Event.LoadComplete, OnLoadComplete);
		}
	}

	void OnStateChange(object sender, object key, SplashScreenController.State value, SplashScreenController.State oldValue)
	{
		if (value != SplashScreenController.State.NotAuthenticated)
		{
			authenticated = true;
		}
		FadeOutIfFinished();
	}

	void OnLoadComplete(object sender, object key)
	{
		// Load completion is needed only once, so the observer removes itself here.
		Singleton<BingoPop>.Instance.viewStackController.kv.RemoveEventObserver(ViewStackController.Event.LoadComplete, OnLoadComplete);
		loaded = true;
		FadeOutIfFinished();
	}

	void FadeOutIfFinished()
	{
		// Both flags only ever turn true, so once both are set the fade starts on that callback
		// and is never started again.
		if (fadingOut || !loaded || !authenticated)
		{
			return;
		} 
		else 
		{
			fadingOut = true;
			for (int i = 0; i < imagesToFade.Length; i++)
			{
				// Each image gets its own tween and completion callback, so NotifyAndDestroy is
				// called once per image.
				Go.to(imagesToFade[i], FadeOutDuration, new GoTweenConfig()
					.colorProp("color", Color.clear)
					.onComplete(_ => NotifyAndDestroy.Object(gameObject))
				);
			}
		}
	}
}
