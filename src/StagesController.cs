/*
 * Builds the lobby's horizontal carousel of stage cards, one StageView per carousel stage of
 * lobbyKey, ordered by sortOrder and then cost and laid out from two template positions. Every
 * refreshStagesInterval seconds, Update compares the sorted stage list with the built views and
 * rebuilds them behind the transition view when they differ. While enabled, it listens for the
 * lobby's SnapToStage event and auto-scrolls to the current stage. Rebuilds must set stageViews to
 * null first, because InitializeStageViews builds only from a null list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StagesController : MonoBehaviour
{
	public string lobbyKey = null;
	public List<StageView> stageViews { get; set; }
	public BPScrollPanel touchScroll = null;
	public RectTransform stagePosition1 = null;
	public RectTransform stagePosition2 = null;
	public GameObject stageViewPrefab = null;
	public StagesTransitionView transitionView = null;

	/// <summary>
	/// Static, so every instance shares this interval.
	/// </summary>
	public static float refreshStagesInterval = 3.0f;
	private float lastRefreshStagesTime = 0.0f;

	/// <summary>
	/// World-space x distance between the two templates, used as the step between neighbouring
	/// cards.
	/// </summary>
	public float stageSpacing {
		get {
			return stagePosition2.position.x - stagePosition1.position.x;
		}
	}

	void Start()
	{
		InitializeStageViews();
		UpdateBoosterIcons();
		ScheduleStageRefresh();
		BingoPop.Instance.lobbyController.SnapToStage(string.Empty);
	}

	void Update()
	{
		// Runs the check once the interval has elapsed; HandleLiveStageUpdates restarts the timer
		// whether or not anything changed.
		if(lastRefreshStagesTime + refreshStagesInterval < Time.time) {
			HandleLiveStageUpdates();
		}
	}

	private void ScheduleStageRefresh() {
		lastRefreshStagesTime = Time.time;
	}

	private void HandleLiveStageUpdates() {
		DoCheckForStageChanges(true, new Action(ReinitializeStageViews));
		ScheduleStageRefresh();
	}

	/// <summary>
	/// Passes onlyIn as false so the check runs even when the transition view sits in its out
	/// position. It rebuilds without an out transition and also refreshes booster icons.
	/// </summary>
	public void HandleOnTransitionIn() {
		DoCheckForStageChanges(false, new Action(() => {
				foreach (StageView view in stageViews) {
					Destroy(view.gameObject);
				}
				stageViews = null;
				InitializeStageViews();
				UpdateBoosterIcons();
		}));
	}

	/// <summary>
	/// Sorts by ascending sortOrder, breaking ties by ascending cost. For example, (1,50), (1,20),
	/// (0,99) as (sortOrder, cost) become (0,99), (1,20), (1,50).
	/// </summary>
	protected void SortStages(ref List<StageData> allStages) {
		allStages.Sort(delegate(StageData x, StageData y) {
			return x.sortOrder == y.sortOrder ? x.cost.CompareTo(y.cost) : x.sortOrder.CompareTo(y.sortOrder);
		});
	}
	
	/// <summary>
	/// Observer for SnapToStage; sender and key are ignored. The content x cancels out, so the
	/// target is the negated card anchored x, minus half the content width, plus half the viewport
	/// width. A card at 600 with content 2000 and viewport 1000 gives -1100, and index 0 scrolls to
	/// 0.
	/// </summary>
	public void SnapToCurrentStage(object sender, object key) {
		if(String.IsNullOrEmpty(BingoPop.Instance.lobbyController.currentStageKey)) {
			return;
		}

		StageView stage = stageViews.Find((stageview => { return stageview.stageKey.Equals(BingoPop.Instance.lobbyController.currentStageKey); } ));
		
		if(stage == null) {
			return;
		}
		
		float scrollTargetX = 0.0f;

		if(stage.stageIndex != 0) {
			float initialOffsetX = touchScroll.content.anchoredPosition.x - stage.GetRectTransform().anchoredPosition.x; // get the offset of 0 position on scroll
			scrollTargetX = -1.0f * touchScroll.content.anchoredPosition.x + initialOffsetX - (touchScroll.content.rect.width * 0.5f) + (touchScroll.scrollRect.GetRectTransform().rect.width * 0.5f);
		}
		
		touchScroll.SetAutoScrollTarget(scrollTargetX);
	}
	
	/// <summary>
	/// Skips when there are no views, a transition is running, the transition view is
	/// uninitialized, or onlyIn is set while the view is out. A count change, or any index whose
	/// stageRef or sortOrder differs after sorting, fires completion at most once. Index matching
	/// works because the views were added in the same sorted order.
	/// </summary>
	private void DoCheckForStageChanges(bool onlyIn, Action completion = null) {
		if(this.stageViews == null) {
			return;
		}

		if(transitionView.IsTransitionInProgress || (transitionView.isInOutPosition && onlyIn) || !transitionView.initalized) {
			return;
		}

		List<StageData> allStages = BingoPop.Instance.userController.stages.AllCarouselStages(this.lobbyKey);
		
		if(this.stageViews.Count != allStages.Count) {
			if(completion != null) {
				completion();
			}
		} else {
			SortStages(ref allStages);
			for(int i = 0; i < allStages.Count; i++) {
				if(this.stageViews[i].stage.stageRef != allStages[i].stageRef ||
				   this.stageViews[i].stage.sortOrder != allStages[i].sortOrder) {
					if(completion != null) {
						completion();
					}
					break;
				}
			}
		}
	}

	private void ReinitializeStageViews() {		
		// The views are destroyed and rebuilt inside the TransitionOut callback, after which a
		// quick transition in plays.
		transitionView.TransitionOut(() => {
			foreach (StageView view in stageViews) {
				Destroy(view.gameObject);
			}
			stageViews = null;
			InitializeStageViews();
			transitionView.DoQuickTransitionIn(true);
		});
	}
	
	public virtual void OnEnable()
	{
		BingoPop.Instance.lobbyController.stageSnapNotifier.AddEventObserver(LobbyController.Event.SnapToStage, SnapToCurrentStage);
		// Restarting the timer here makes the first live check wait a full interval after the
		// component is enabled.
		ScheduleStageRefresh();
	}
	
	public virtual void OnDisable()
	{
		// BingoPop.Instance may be null during teardown, and then unregistering is skipped.
		if(BingoPop.Instance != null) {
			BingoPop.Instance.lobbyController.stageSnapNotifier.RemoveEventObserver(LobbyController.Event.SnapToStage, SnapToCurrentStage);
		}
	}
	
	public virtual void InitializeStageViews()
	{
		// Views that are already built are left alone, but the templates are still hidden below.
		if(this.stageViews == null) {
			stageViews = new List<StageView>();
			List<StageData> allStages = BingoPop.Instance.userController.stages.AllCarouselStages(this.lobbyKey);
			SortStages(ref allStages);
			int i = 0;
			if(allStages.Count > 0) {
				/*the first stage card is a prefab that is set via Unity GUI.
				* It is not based off stagePosition1 or stagePosition2
				* all other cards are instantiated either as position 1 prefab or position 2 prefab
				*/
				StageView firstStageCard = GameObject.Instantiate(stageViewPrefab).GetComponent<StageView>();
				
				//calculate content sizing
				Vector2 szDelta = touchScroll.scrollRect.content.sizeDelta;
				float fullCardWidth = stagePosition2.anchoredPosition.x - stagePosition1.anchoredPosition.x;
				float stageSpacing = this.stageSpacing;
				// With a viewport of 1000 and a card width of 300, firstStageWidth is 415, and
				// with 5 stages sizeDelta.x becomes -1000 + 1200 + 415 = 615. firstCardAdjustment
				// rescales that width by the ratio of world spacing to anchored spacing.
				float firstStageWidth = (touchScroll.GetRectTransform().rect.width - (fullCardWidth * 1.95f)); //1.95 so the card almost fills the opening
				float firstCardAdjustment = firstStageWidth / (fullCardWidth / stageSpacing);
				szDelta.x = (-1.0f * touchScroll.GetRectTransform().rect.width) + ((allStages.Count - 1) * fullCardWidth) + firstStageWidth;
				touchScroll.scrollRect.content.sizeDelta = szDelta;
				
				foreach (StageData stage in allStages) {
					Vector3 position;
					// Even indices take y and z from the first template and odd indices from the
					// second, giving a zigzag; x is recomputed for every card.
					if(i % 2 == 0) { //even
						position = this.stagePosition1.position;
					} else { // odd
						position = this.stagePosition2.position;
					}
					position.x = this.stagePosition1.position.x + (stageSpacing * i) + (firstCardAdjustment * 0.5f);
					// Index 0 reuses the card made before the loop, which gets an immediate
					// progress-marker update.
					StageView stageView = i != 0 ? GameObject.Instantiate(stageViewPrefab).GetComponent<StageView>() : firstStageCard;
					
					if(i == 0) {
						stageView.GetComponent<StageView>().UpdateProgressMarkersDirect();
					}
					
					// The parent is set without keeping the world position, and the world position
					// is then assigned explicitly.
					stageView.transform.SetParent(this.stagePosition1.parent, false);
					stageView.transform.position = position;
					stageView.stageIndex = i;
					stageView.Initialize(stage, this);
					stageViews.Add(stageView);
				
					i++;
				}
			}
			
			foreach(StageView stageView in stageViews) {
				stageView.UpdateProgressMarkers();
			}
		}
		
		// The templates only supply positions, so they stay hidden.
		stagePosition1.gameObject.SetActive(false);
		stagePosition2.gameObject.SetActive(false);
	}
	
	public void UpdateStageProgress() {
		if(stageViews == null) {
			return;
		}
		
		foreach(StageView sv in stageViews) {
			// Destroyed Unity objects compare equal to null, so this skips them.
			if(sv != null) {
				sv.UpdateProgressMarkers();
			}
		}
	}
	
	/// <summary>
	/// Each card's icon starts hidden. The first active booster event that boosts the stage adds
	/// its icon, and every collection distributor that gives more than zero points per cherry there
	/// and has an icon adds another.
	/// </summary>
	public void UpdateBoosterIcons() {
		if (stageViews == null) {
			return;
		}
		
		List<EventData> boosterEvents = BingoPop.Instance.userController.events.GetActiveEventsOfType("booster");
		List<RewardDistributorData> distributors = BingoPop.Instance.userController.rewardDistributors.GetActiveDistributors(NDRewardDistributors.DistributorType.CollectionEvent);
		foreach (StageView sv in stageViews) {
			sv.stageBoosterIcon.gameObject.SetActive(false);
			foreach(EventData eventData in boosterEvents) {
				if(eventData.boosterEvent.boostsStage(sv.stageKey)) {
					sv.stageBoosterIcon.gameObject.SetActive (true);
					sv.stageBoosterIcon.AddImage(eventData.boosterEvent.boosterIcon);
					break;
				}
			}
			foreach(RewardDistributorData distributor in distributors) {
				if(distributor.GetPointsPerCherryForStage(sv.stageKey) > 0 && !String.IsNullOrEmpty(distributor.stageBoosterIcon)) {
					sv.stageBoosterIcon.gameObject.SetActive (true);
					sv.stageBoosterIcon.AddImage(distributor.stageBoosterIcon);
				}
			}
		}
	}
}
