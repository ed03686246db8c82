// The game's lobby HUD buttons (missing from the first commit): a button to switch to each other lobby,
// one for each active event that has a button (limited-time offers, boosters, stage shortcuts,
// collections, popups) and one for each current dynamic limited-time offer, kept in step with the
// events and offers each time they are refreshed.
using System.Collections.Generic;
using UnityEngine;

public class EventHudController : MonoBehaviour
{
	public static string ToggleHudPrefab = "Prefabs/LobbyView/Hud/ToggleHudView";
	public static string GenericHudPrefab = "Prefabs/LobbyView/Hud/GenericHudView";

	public Transform hudContainer;
	public List<HudView> hudViews = new List<HudView>();

	private LobbyStagesController stageController;

	public void SetStageControllerReference(LobbyStagesController lobbyStagesController)
	{
		stageController = lobbyStagesController;
	}

	void Start()
	{
		RefreshEventButtons(false);
	}

	void Update()
	{
		// A lobby's switch button shows only while the player is in another lobby.
		foreach (HudView hudView in hudViews)
		{
			ToggleHudView toggle = hudView as ToggleHudView;
			if (toggle != null && stageController != null)
			{
				toggle.gameObject.SetActive(toggle.lobbyKey != stageController.currentLobbyKey);
			}
		}
	}

	public void RefreshEventButtons(bool animated)
	{
		List<string> wanted = new List<string>();

		if (stageController != null)
		{
			HashSet<string> lobbyKeys = BingoPop.Instance.userController.stages.GetAllLobbyKeys();
			lobbyKeys.Add(StageData.LobbyKey.CommonLobby);
			foreach (string lobbyKey in lobbyKeys)
			{
				wanted.Add(lobbyKey);
				if (FindHudView(lobbyKey) == null)
				{
					ToggleHudView toggle = (ToggleHudView)NewHudView(ToggleHudPrefab, typeof(ToggleHudView));
					toggle.Initialize(stageController, lobbyKey);
				}
			}
		}

		foreach (EventData eventData in BingoPop.Instance.userController.events.GetSortedActiveButtonEvents())
		{
			wanted.Add(eventData.eventName);
			if (FindHudView(eventData.eventName) == null)
			{
				GenericHudView hud = (GenericHudView)NewHudView(GenericHudPrefab, typeof(GenericHudView));
				// An event that keeps its timer on the lobby hands itself on for the button's countdown.
				hud.Initialize(eventData.iconImageName, eventData.RequiresTimerLabel() ? eventData : null, (data, view) => OnEventClicked(eventData), eventData.eventName, false, animated);
			}
		}

		foreach (DynamicLimitedOfferData offer in BingoPop.Instance.userController.limitedOffers.getCurrentOffers())
		{
			string identifier = offer.name + offer.id;
			wanted.Add(identifier);
			if (FindHudView(identifier) == null)
			{
				GenericHudView hud = (GenericHudView)NewHudView(GenericHudPrefab, typeof(GenericHudView));
				hud.Initialize(offer.HudImage, offer, OnOfferClicked, identifier, true, animated);
			}
		}

		// Buttons whose event or offer has gone (an offer past its end is no longer current) are removed. A button's
		// IsExpired is not asked here: an offer's button counts as expired until its last hour has begun.
		for (int i = hudViews.Count - 1; i >= 0; i--)
		{
			HudView hudView = hudViews[i];
			if (hudView == null || !wanted.Contains(hudView.identifier))
			{
				if (hudView != null)
				{
					Destroy(hudView.gameObject);
				}
				hudViews.RemoveAt(i);
			}
		}
	}

	private HudView FindHudView(string identifier)
	{
		return hudViews.Find(hudView => hudView != null && hudView.identifier == identifier);
	}

	private HudView NewHudView(string prefab, System.Type type)
	{
		GameObject hudObject = (GameObject)Instantiate(Resources.Load<GameObject>(prefab));
		hudObject.transform.SetParent(hudContainer != null ? hudContainer : transform, false);
		HudView hudView = (HudView)hudObject.GetComponent(type);
		if (hudView == null)
		{
			hudView = (HudView)hudObject.AddComponent(type);
		}
		hudViews.Add(hudView);
		return hudView;
	}

	private void OnEventClicked(EventData eventData)
	{
		if (eventData.HasEventType(NDEvents.EventType.limitedTimeOffer))
		{
			LimitedTimeOfferView.InstantiateWindowView(eventData).Show();
		}
		else if (!string.IsNullOrEmpty(eventData.stageKey))
		{
			BingoPop.Instance.lobbyController.SnapToStage(eventData.stageKey);
		}
		else if (!string.IsNullOrEmpty(eventData.popupImageName))
		{
			ImageWindowView.InstantiateImageWindowView(eventData.popupImageName, ViewDescriptionHelper.GetView("ImageWindowView")).Show();
		}
	}

	private void OnOfferClicked(object data, GenericHudView hud)
	{
		LTOView.ShowAfterDownloads((DynamicLimitedOfferData)data, hud);
	}
}
