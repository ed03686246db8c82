/*
 * Controls the high-roller lobby's stages and a separate visual layer, which InitializeVisuals
 * must create before TransitionIn or QuickTransitionIn. The animated path builds stage spotlights
 * when it completes, raises OnTransitionInComplete and may show a one-time promo popup. The quick
 * path creates stage views and spotlights at once. TransitionOut hides the visual layer, which
 * destroys itself when done.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System;
using System.Collections.Generic;

public class HighRollerStagesController : StagesController
{
	public GameObject highRollerVisualControllerPrefab;
	
	private HighRollerVisualController hrVisualController;
	private bool HasSpotlights = false;

	public UnityEvent OnTransitionInComplete = new UnityEvent();

	public void InitializeVisuals (Transform _parent)
	{
		hrVisualController = Instantiate(highRollerVisualControllerPrefab).GetComponent<HighRollerVisualController>();
		hrVisualController.transform.SetParent(_parent, false);
	}
	
	public void TransitionIn()
	{
		// Without this listener, later transitions neither rebuild spotlights nor raise
		// OnTransitionInComplete again.
		if (!HasSpotlights) {
			GetComponent<TransitionView> ().OnTransitionInComplete.AddListener (transitionInComplete);
		}
		GetComponent<TransitionView>().TransitionIn(true);
		hrVisualController.Show(true);
	}

	public void QuickTransitionIn() 
	{
		GetComponent<TransitionView>().TransitionIn(false);
		InitializeStageViews ();
		hrVisualController.Show(false);
		hrVisualController.QuickShowSpotlights (stageViews, this.gameObject);
	}

	private void transitionInComplete()
	{
		GetComponent<TransitionView>().OnTransitionInComplete.RemoveListener(transitionInComplete);

		hrVisualController.InitSpotlights (stageViews, this.gameObject);
		HasSpotlights = true;
		OnTransitionInComplete.Invoke ();

		// Keyed per lobby, so the popup shows once per lobby and only when online; the flag is
		// saved at once.
		string promoSeenKey = "shown_first_time_on_lobby_popup_" + lobbyKey;
		if (PlayerPrefs.GetInt (promoSeenKey, 0) == 0 && BingoPop.Instance.networkStatusCentre.IsNetworkAvailable()) {
			Dictionary<string, object> dict = new Dictionary<string, object> {{ "url" , "https://assets.example/public/10cebb1246704429b779a8cc521b9aa5.jpg" }};
			var alert = new Alert(dict);
			AlertWindowController.InstantiateWindowView(alert).Show();
			PlayerPrefs.SetInt(promoSeenKey, 1);
			PlayerPrefs.Save ();
		}
	}

	public void TransitionOut(Action _completion)
	{
		GetComponent<TransitionView>().TransitionOut(_completion);
		hrVisualController.Hide();
	}
}
