/*
 * Holds either the common ("default") lobby's stages or the high-roller lobby's stages and
 * switches between them. Start chooses by the current stage's lobby key and creates the matching
 * controller. A switch plays a sound, logs analytics, blocks touches on the outgoing stages and
 * hides the scene UI; once hidden, the incoming controller is created if needed and transitions
 * in. The outgoing controller is destroyed and the UI revealed when that transition-in completes.
 * On the default lobby, Update moves the background with the stage scroll.
 */
using UnityEngine;
using UnityEngine.Events;

using System;
using System.Collections.Generic;

public class LobbyStagesController : MonoBehaviour
{
	/// <summary>
	/// Set to the requested key when a switch starts, then to the incoming controller's own
	/// lobbyKey.
	/// </summary>
	public string currentLobbyKey { get; private set; }

	public HighRollerStagesController highRollerStagesControllerPrefab;
	public GameObject commonStagesControllerPrefab;
	public GameObject background;

	private HighRollerStagesController highRollerStagesController;
	private StagesController commonStagesController;
	private HighRollerVisualController hrVisualController;

	public float commonParallaxDepth = 1.0f;
	/// <summary>
	/// Background x swings between plus and minus this value as the common stages scroll.
	/// </summary>
	public float commonBGParallaxMoveRange = 70.0f;
	public float foregroundParallaxMoveRange = 1.0f;
	
	private void Start() 
	{
		if (!BingoPop.Instance.lobbyController.currentStageKey.IsNullOrEmpty ()) {
			StageData stage = BingoPop.Instance.userController.stages.GetStageByKey (BingoPop.Instance.lobbyController.currentStageKey);
			currentLobbyKey = stage.lobbyKey;

			// Any key other than "default" takes the high-roller path.
			if (currentLobbyKey == "default") {
				commonStagesController = Instantiate (commonStagesControllerPrefab).GetComponent<StagesController> ();
				commonStagesController.transform.SetParent (transform, false);
				// Replaced with the prefab's own key, which Update and GetCurrentStageController
				// compare to "default".
				currentLobbyKey = commonStagesController.lobbyKey;
			} else {
				highRollerStagesController = Instantiate (highRollerStagesControllerPrefab);
				highRollerStagesController.InitializeVisuals (background.transform);
				highRollerStagesController.transform.SetParent (transform, false);
				// No common controller exists yet, so this runs the quick transition path.
				transitionToHighRollerLobby ();
			}
		} else {
			commonStagesController = Instantiate(commonStagesControllerPrefab).GetComponent<StagesController>();
			commonStagesController.transform.SetParent(this.transform, false);
			currentLobbyKey = commonStagesController.lobbyKey;
		}
	}

	private void Update()
	{
		if(currentLobbyKey == "default") {
			DoParallaxHackCommon();
		}
	}

	public StagesController GetCurrentStageController()
	{
		if(currentLobbyKey == "default") {
			return commonStagesController;
		} else {
			return highRollerStagesController;
		}
	}

	public void SwitchLobbyStage(string nextLobbyKey)
	{
		// Requesting the current lobby does nothing. A key that is neither value skips sound and
		// analytics but still hides the UI, and UIHidden then treats it as high-roller.
		if(currentLobbyKey != nextLobbyKey) 
		{
			currentLobbyKey = nextLobbyKey;
			if(currentLobbyKey == "default") 
			{
				BingoPop.Instance.audioManager.PlayAudio("lobby_swap_default", "menu_general");
				AnalyticsLogger.Create("lobby","classic_path_button").Send();
				// Blocks touch on the outgoing lobby's stages while the swap runs.
				HandleStageViewsTransitionToNextLobby(highRollerStagesController.stageViews);
			} 
			else if(currentLobbyKey == "high_roller") 
			{
				BingoPop.Instance.audioManager.PlayAudio("lobby_swap_highroller", "menu_general");
				AnalyticsLogger.Create ("lobby", "high_stakes_path_button").Send ();
				HandleStageViewsTransitionToNextLobby(commonStagesController.stageViews);
			}
			// The switch continues in UIHidden once the scene UI is hidden.
			BingoPop.Instance.lobbyController.lobbySceneController.HideUI(UIHidden);
		}
	}

	private void HandleStageViewsTransitionToNextLobby(List<StageView> stages)
	{
		foreach(StageView stageView in stages) {
			stageView.DisallowTouchForTwoSeconds();
		}

	}

	private void UIHidden()
	{
		if(currentLobbyKey == "default") 
		{
			// Rebuilt when missing or destroyed, since the previous one is destroyed and nulled
			// after each swap.
			if(commonStagesController == null || !commonStagesController) 
			{
				commonStagesController = Instantiate(commonStagesControllerPrefab).GetComponent<StagesController>();
				commonStagesController.transform.SetParent(this.transform, false);
				StagesTransitionView transitionView = commonStagesController.GetComponent<StagesTransitionView>();
				transitionView.initializeInOutPosition = true;
			}
			transitionToCommonLobby();
		} 
		else 
		{
			if(highRollerStagesController == null || !highRollerStagesController)
			{
				highRollerStagesController = Instantiate(highRollerStagesControllerPrefab);
				highRollerStagesController.InitializeVisuals(background.transform);
				highRollerStagesController.transform.SetParent(this.transform, false);
			}
			transitionToHighRollerLobby();
		}
	}

	private void transitionToHighRollerLobby()
	{
		// With a common lobby on screen it animates out while the high-roller lobby animates in,
		// and is destroyed when that finishes; at startup there is none, so the quick path runs.
		if(commonStagesController != null) {
			commonStagesController.GetComponent<TransitionView>().TransitionOut();

			highRollerStagesController.OnTransitionInComplete.AddListener(DestroyCommon);
			highRollerStagesController.TransitionIn();
		} else {
			highRollerStagesController.QuickTransitionIn();
		}
		currentLobbyKey = highRollerStagesController.lobbyKey;
	}

	private void transitionToCommonLobby()
	{
		// No completion is passed; the high-roller controller is destroyed once the common
		// transition-in finishes.
		highRollerStagesController.TransitionOut(null);

		commonStagesController.GetComponent<TransitionView>().TransitionIn(true);
		commonStagesController.GetComponent<TransitionView>().OnTransitionInComplete.AddListener(DestroyHighRollers);
		
		currentLobbyKey = commonStagesController.lobbyKey;
	}

	private void DoParallaxHackCommon()
	{
		if(commonStagesController == null || commonStagesController.stageViews == null || commonStagesController.stageViews.Count <= 0)
			return;

		// Parent x of 0 gives background x of plus range and -6400 gives minus range; e.g. -3200
		// with depth 1 and range 70 gives 0.5, so x is 0.
		float max = 6400f;
		float parallaxScrollDistance = commonStagesController.stageViews[0].transform.parent.localPosition.x / -max;
		float parallaxDist = parallaxScrollDistance * commonParallaxDepth;

		Vector3 pos = background.gameObject.transform.localPosition;
		pos.x = Mathf.Lerp(commonBGParallaxMoveRange, -commonBGParallaxMoveRange, parallaxDist);
		background.gameObject.transform.localPosition = pos;
	}

	private void DestroyHighRollers()
	{
		commonStagesController.GetComponent<TransitionView>().OnTransitionInComplete.RemoveListener(DestroyHighRollers);
		// Reveal and destruction are skipped when the singleton is missing.
		if(BingoPop.Instance != null) {
			BingoPop.Instance.lobbyController.lobbySceneController.RevealUI();
			Destroy(highRollerStagesController.gameObject);
			highRollerStagesController = null;
		}
	}

	private void DestroyCommon()
	{
		// Removed first so it fires once per switch.
		highRollerStagesController.OnTransitionInComplete.RemoveListener(DestroyCommon);
		if(BingoPop.Instance != null) {
			BingoPop.Instance.lobbyController.lobbySceneController.RevealUI();
			Destroy(commonStagesController.gameObject);
			commonStagesController = null;

			// Stage views are initialised only after the common lobby is gone.
			highRollerStagesController.InitializeStageViews();
		}
	}
}
