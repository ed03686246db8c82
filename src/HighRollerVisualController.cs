/*
 * Manages the high-roller lobby's background, foreground and spotlights. InitSpotlights and
 * QuickShowSpotlights move the spotlight container to the stages' parent and create one spotlight
 * per stage at that stage's anchored position. Only InitSpotlights also ties foreground visibility
 * to the lobby scene's transition events, which OnDestroy removes. Show and Hide run every listed
 * transition view, and Hide destroys this object when the first finishes.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections.Generic;

public class HighRollerVisualController : MonoBehaviour
{
	[Header("Placement")]
	public Vector2 SpotlightOffset;
	
	[Header("Project References")]
	public GameObject SpotlightPrefab;
	
	[Header("Local References")]
	public TransitionView[] transitionViews;
	public GameObject Foreground;
	public GameObject BackGround;
	public GameObject SpotlightContainer;
	/// <summary>
	/// Parent of the stage views, taken from the first stage.
	/// </summary>
	private GameObject touch;
	private bool initedSpotlights = false;

	public void InitSpotlights(List<StageView> stages, GameObject touchScreen)
	{
		if(stages.Count >= 1) 
		{
			// Skipped for an empty list, which then also creates no spotlights.
			touch = stages[0].transform.parent.gameObject;
			SpotlightContainer.GetRectTransform().anchoredPosition = touch.GetRectTransform().anchoredPosition;
		}
		for(int i = 0; i < stages.Count; i++) 
		{
			GameObject spotlightObject = Instantiate(SpotlightPrefab);
			spotlightObject.GetRectTransform().SetParent(SpotlightContainer.transform, false);
			
			Vector2 position = stages [i].GetRectTransform ().anchoredPosition;
			// Copying the stage's anchored position relies on the container having been placed at
			// the stages' parent position above.
			spotlightObject.GetRectTransform().anchoredPosition = position;

			spotlightObject.GetComponent<HighRollerSpotlight>().Initialize(stages[i]);
		}

		BingoPop.Instance.lobbyController.lobbySceneController.OnLobbyTransitionIn.AddListener (ShowForeground);
		BingoPop.Instance.lobbyController.lobbySceneController.OnLobbyTransitionOut.AddListener (HideForeground);
		// Tells OnDestroy that spotlights were set up and lobby listeners may need removing.
		initedSpotlights = true;
	}

	public void QuickShowSpotlights(List<StageView> stages, GameObject touchScreen)
	{
		if(stages.Count >= 1) 
		{
			touch = stages[0].transform.parent.gameObject;
			SpotlightContainer.GetRectTransform().anchoredPosition = touch.GetRectTransform().anchoredPosition;
		}
		for(int i = 0; i < stages.Count; i++) 
		{
			Debug.Log ("SPOTS");
			GameObject spotlightObject = Instantiate(SpotlightPrefab);
			spotlightObject.GetRectTransform().SetParent(SpotlightContainer.transform, false);
			
			Vector2 position = stages [i].GetRectTransform ().anchoredPosition;
			spotlightObject.GetRectTransform().anchoredPosition = position;

			spotlightObject.GetComponent<HighRollerSpotlight>().Initialize(stages[i]);
		}

		// The quick path shows the container directly instead of waiting for ShowForeground.
		SpotlightContainer.SetActive (true);
		initedSpotlights = true;
	}

	void OnDestroy ()
	{
		// Each link is checked because the singleton or lobby controllers may already be gone
		// during teardown.
		if (BingoPop.Instance != null && initedSpotlights && BingoPop.Instance.lobbyController != null && BingoPop.Instance.lobbyController.lobbySceneController != null) {
			BingoPop.Instance.lobbyController.lobbySceneController.OnLobbyTransitionIn.RemoveListener (ShowForeground);
			BingoPop.Instance.lobbyController.lobbySceneController.OnLobbyTransitionOut.RemoveListener (HideForeground);
		}
	}


	public void HideForeground ()
	{
		SpotlightContainer.SetActive (false);
		Foreground.GetComponent<TransitionView>().TransitionOut();
	}

	public void ShowForeground ()
	{
		SpotlightContainer.SetActive (true);
		Foreground.GetComponent<TransitionView> ().TransitionIn (true);
	}

	public void Show(bool _animated=true)
	{
		for(int i = 0; i < transitionViews.Length; i++) {
			transitionViews[i].TransitionIn(_animated);
		}
	}
	
	public void Hide()
	{
		for(int i = 0; i < transitionViews.Length; i++) {
			// Only the first view is listened to, so the object is destroyed when that one
			// finishes, whether or not the others have.
			if(i == 0) {
				transitionViews[i].OnTransitionOutComplete.AddListener(TransitionOutComplete);
			}
			transitionViews[i].TransitionOut();
		}
	}

	private void TransitionOutComplete()
	{
		Destroy(this.gameObject);
	}
}
