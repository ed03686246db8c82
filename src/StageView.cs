/*
 * Shows one stage bubble in the lobby and opens that stage when clicked. Initialize must run
 * before Start, because Start and most other members read the stage it sets; Initialize also
 * builds the stage's list of asset bundles. Each frame, Update derives a state from the unlock
 * rules and bundle download status and applies animator triggers through SetState. Postcard stages
 * also observe inventory quantities to show stars and an unmerged-pieces notification. Clicks are
 * throttled through a static timestamp shared by all stage views before DoOpenStage checks the
 * tutorial, unlock and download conditions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageView : ButtonDelegate
{
    public BPDynamicImage stageSprite;
    public BPDynamicImage stageButton;
    public ImageCycler stageBoosterIcon;
    public BPDynamicImage badgeImage;
    public JackpotTimerControllerLobby jackpotTimerController;
    public GameObject stageLock;
    public BPText unlockLevel;
    public BPText levelLockedLabel;
    public Image stageDownloadProgress;
    public GameObject stagePostcard;
    public GameObject postcardContainer;
    public BPText postcardProgress;
    public PostcardStarsLobby PostcardStars;
    public GameObject unmergedNotification;
	public Transform unmergedNotificationOther;
    public GameObject cardSelectPrefab;
    public Animator stageAnimator;


    /// <summary>
    /// Name of the last animator trigger set, or "none" before the first, so the previous trigger
    /// can be reset before a new one is set.
    /// </summary>
    private string activeAnimationState = "none";
    private Vector3 lastPosition;
	
	protected StagesController stageController;
	/// <summary>
	/// Lets SetPostcardObserving add and remove the inventory observers once each, even though
	/// OnEnable, OnDisable and OnDestroy all call it.
	/// </summary>
	private bool observingPostcardChanges;
	private GameObject tutorialArrow;

	/// <summary>
	/// Cached unlock result; Update watches for it turning true and then refreshes the animation
	/// once.
	/// </summary>
	private bool isUnlocked;
	/// <summary>
	/// Last player level seen by Update; any change in level triggers UpdateAnimationState.
	/// </summary>
	private int currentLevel;

    public string stageKey;

    public int stageIndex { get; set; }
    public StageData stage { get; private set; }

    private GameObject notificationIcon;

    #region States

    /// <summary>
    /// Unknown is only a starting value that matches no real state, so the next SetState call
    /// always applies its visuals.
    /// </summary>
    private enum StageState { Unknown, Ready, Downloading, PendingDownload, Locked };

    /// <summary>
    /// Last state applied by SetState; once it is Ready, UpdateStageState stops re-evaluating.
    /// </summary>
    private StageState currentState;
    private StageState newState;

    private bool useText;

    #endregion

    #region MonoBehaviour

    protected override void Awake()
    {
        base.Awake();
        // Starting from Unknown makes the first SetState call apply its trigger.
        currentState = StageState.Unknown;

        if(stageBoosterIcon != null)
            stageBoosterIcon.gameObject.SetActive(false);

        badgeImage.gameObject.SetActive(false);
    }

    public virtual void Start()
    {
        // Reads stage, so Initialize must already have been called on this view.
        isUnlocked = stage.IsStageUnlocked();
        if(isUnlocked)
            UpdateAnimationState();        
        
        // Non-postcard stages hide the postcard container and move the notification to the
        // reference transform's local position.
        if(stage.collectionMode == "collection_mode_postcard")
            SetPostcardObserving(true);
        else
        {
        	postcardContainer.SetActive(false);

        	// Align the notification icon in the center
			// Due to prefab vs. editor settings I can't move this into OnEnable, which would be a lot cleaner. 
        	unmergedNotification.transform.localPosition = unmergedNotificationOther.transform.localPosition;
        }

        lastPosition = Vector3.zero;
    }

    public virtual void UpdateProgressMarkers()
    {
    }

    /// <summary>
    /// Non-virtual entry point that dispatches to whichever UpdateProgressMarkers override the
    /// subclass provides.
    /// </summary>
    public void UpdateProgressMarkersDirect()
    {
        UpdateProgressMarkers();
    }

    public virtual void AddFriendsProgress(GameObject friendProgress, int xp)
    {
    }

    public virtual void ClearFriendsProgress()
    {
    }

    void OnEnable()
    {
        // Reset on each enable; without it a view that was Ready before being disabled would never
        // re-apply its state, because UpdateStageState returns early on Ready.
        currentState = StageState.Unknown;

        // SetPostcardObserving returns early while stage is null, so an enable before Initialize
        // adds no observers.
        SetPostcardObserving(true);
    }

    public virtual void OnDisable()
    {
    	// Skips unsubscribing when the game singleton is already gone.
    	if (Singleton<BingoPop>.Instance != null)
	    	SetPostcardObserving(false);
    }

    void OnDestroy()
    {
    	// Unsubscribes only when both the singleton and its user controller exist; the tutorial
    	// arrow is removed in either case.
    	if(Singleton<BingoPop>.Instance != null && Singleton<BingoPop>.Instance.userController != null)
    	{
			SetPostcardObserving(false);
        }

    	RemoveArrow();
    }

    /// <summary>
    /// Static, so one click throttles every stage bubble; DisallowTouchForTwoSeconds pushes it into
    /// the future.
    /// </summary>
    public static float lastStageClickTime = 0;

    private void SetPostcardObserving(bool observe)
    {
		// Only initialized postcard stages observe; every other case returns without touching the
		// flag.
		if(stage == null || stage.collectionMode != "collection_mode_postcard")
			return;
		
    	if(observe)
    	{
            if(!observingPostcardChanges)
            {
                if(Singleton<BingoPop>.Instance != null)
                {
                    // Hidden before subscribing; OnPostcardChanged decides whether to show it
                    // again.
                    unmergedNotification.SetActive(false);
                
				    Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Merged(stageKey), OnPostcardChanged, true);
				    Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Complete(stageKey), OnPostcardChanged, true);
                }
    
				observingPostcardChanges = true;
            }
    	}
    	else
    	{
            // Observers are removed only if this view added them, keeping add and remove paired.
            if (observingPostcardChanges)
            {
                if (Singleton<BingoPop>.Instance != null)
                {
                    Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(stageKey), OnPostcardChanged);
                    Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(stageKey), OnPostcardChanged);
                }

                observingPostcardChanges = false;
            }
        }
	}

	private void RemoveArrow()
	{
		// The arrow reference is cleared only when the singleton exists to remove it.
		if(tutorialArrow != null && Singleton<BingoPop>.Instance != null)
		{
			Singleton<BingoPop>.Instance.tutorialController.RemoveArrow(TutorialController.TutorialStep.ClickedJakesShakes, tutorialArrow);

			tutorialArrow = null;
		}
	}

    public void Initialize(StageData aStage, StagesController controller)
    {
        // The jackpot timer gets the stage data before this view's own stage field is set.
        jackpotTimerController.assignedStageData = aStage;
        jackpotTimerController.InitializeTimer();

        stageController = controller;
        stage = aStage;

        stageKey = stage.stageRef;

        string tmpStageKeyForSprite = stageKey;
        // Stage17 in the high-roller lobby uses its own sprite key, so it loads
        // "stage17HighRollerBubble.png" instead of "stage17Bubble.png".
        if(stageKey == "stage17" && stage.lobbyKey == BingoPop.LOBBY_HIGH_ROLLER)
            tmpStageKeyForSprite = "stage17HighRoller";

        stageSprite.SetBaseSprite("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + tmpStageKeyForSprite + "Bubble.png");
        stageButton.SetBaseSprite("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + tmpStageKeyForSprite + "Bubble.png");

		// An arrow appears only on the tutorial stage and only until the clicked tutorial step is
		// complete; an arrow left by an earlier Initialize is removed first, so repeated calls
		// keep one.
		if(stageKey == Singleton<BingoPop>.Instance.tutorialController.tutorialStageKey &&
			!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.ClickedJakesShakes))
		{
			if(tutorialArrow != null)
			{
				Singleton<BingoPop>.Instance.tutorialController.RemoveArrow(TutorialController.TutorialStep.ClickedJakesShakes, tutorialArrow);

				tutorialArrow = null;
			}

			tutorialArrow = Singleton<BingoPop>.Instance.tutorialController.InstantiateArrow(TutorialController.TutorialStep.ClickedJakesShakes, 0, 0, 90);
			tutorialArrow.transform.SetParent(transform, false);
			// Moves the arrow right by three quarters of this bubble's width; a 200-unit-wide
			// bubble shifts it by 150.
			tutorialArrow.GetRectTransform().anchoredPosition = new Vector2(tutorialArrow.GetRectTransform().anchoredPosition.x + this.GetRectTransform().rect.width * 0.75f, tutorialArrow.GetRectTransform().anchoredPosition.y);
		}

        if (stageKey != null)
            UpdateStyle();

        // Any mode other than high stakes or normal gets the special-mode badge.
        if(stage.modeKey != BingoPop.MODE_HIGH_STAKES && stage.modeKey != BingoPop.MODE_NORMAL)
        {
            badgeImage.gameObject.SetActive(true);
            badgeImage.SetBaseSprite("Assets/Resources/Sprites/MultiBingo/specLobby.png");
        }

        // Rebuilt on every call, with the stage's own bundle first and then each additional bundle
        // by name; StartDownload and UpdateStageState check that all entries are valid before
        // using them.
        stage.bundleDatas = new List<AssetBundleData>();
        stage.bundleDatas.Add(Singleton<BingoPop>.Instance.assetController.GetBundle(stage.stageRef));
        foreach(string bundleName in stage.additonalBundles)
            stage.bundleDatas.Add(Singleton<BingoPop>.Instance.assetController.GetBundle(bundleName));
    }

    private void UpdateStyle()
    {
        // No icon is made when the prefab path is empty, the prefab is null, or the stage is in
        // event collection mode, and notificationIcon then stays unset.
        if(StringExtensions.IsNullOrEmpty(stage.notificationIconPrefabPath) || stage.NotificationIconPrefab() == null || stage.collectionMode == "collection_mode_event")
            return;

        notificationIcon = Instantiate(stage.NotificationIconPrefab());

		// Postcard stages tie the icon's visibility to the unmerged postcard item; other stages
		// clear that key and, for a recipe view built from scratch, point it at this stage's
		// collection group.
		if(stage.collectionMode == "collection_mode_postcard")
			notificationIcon.GetComponent<BPItemVisibilityView>().SetKey(ItemConstants.Postcard.Unmerged(stage.stageRef));
		else
		{
			// Clear out the BPItemVisibiityView key
			BPItemVisibilityView itemVisibilityView = notificationIcon.GetComponent<BPItemVisibilityView>();

			if(itemVisibilityView != null)
			{
				itemVisibilityView.SetKey(null);
			}

            RecipeVisibilityView visibilityView = notificationIcon.GetComponent<RecipeVisibilityView>();

            if(visibilityView != null && visibilityView.createFromScratch) {
                Debug.Assert(visibilityView != null);

                StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
              
                visibilityView.SetRecipeGroup(stageData.collectionGroupName);
            }
        }

		// The icon is placed at the centre of the notification object with unit scale and a zero
		// size delta.
		notificationIcon.transform.SetParent(unmergedNotification.transform, false);
		notificationIcon.transform.localPosition = Vector3.zero;
		notificationIcon.transform.localScale = Vector3.one;
		notificationIcon.GetRectTransform().sizeDelta = Vector2.zero;
	}

    private static void StartDownload(StageData stage)
    {		
        // If any bundle entry is invalid, nothing downloads, including the valid ones.
        if (!stage.AreAllBundleDatasValid())
            return;

        foreach(AssetBundleData bundleData in stage.bundleDatas)
            Singleton<BingoPop>.Instance.assetController.DownloadAssetBundle(bundleData.bundleName);
    }

    /// <summary>
    /// Stages unlocked at level 1, other than the tutorial stage, are kept locked until the
    /// rigged-game tutorial step is complete.
    /// </summary>
    private bool isUnlockedAtLevel1AndNotTutorialStage()
    {
        return stage.unlockType == "level" && stage.unlockLevel == 1 && stageKey != Singleton<BingoPop>.Instance.tutorialController.tutorialStageKey;
    }

    private void UpdateStageState()
    {
        // Ready ends re-evaluation until OnEnable resets the state to Unknown.
        if (currentState == StageState.Ready) 
            return;

        newState = StageState.Unknown;
        bool lockText = true;

        // The same lock rules as UpdateAnimationState; the tutorial lock passes lockText false so
        // no unlock number is shown.
        if (!stage.IsStageUnlocked()) {
            newState = StageState.Locked;
        } else if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame) && isUnlockedAtLevel1AndNotTutorialStage()) {
            newState = StageState.Locked;
            lockText = false;
        } 

        if (newState == StageState.Locked) {
            SetState(lockText, newState);
            return;
        }

        // With any invalid bundle entry the state is left as it was. Otherwise: all downloaded
        // gives Ready; an aggregate of None or Error gives PendingDownload; any other status, such
        // as queued, gives Downloading.
        if (stage.AreAllBundleDatasValid()) {
            AssetBundleData.Status aggregateStatus = stage.GetAggregateBundleDatasStatus();

            if (stage.AreAllBundleDatasDownloaded()) {
                SetState(false, StageState.Ready);
            } else if (aggregateStatus == AssetBundleData.Status.None || aggregateStatus == AssetBundleData.Status.Error) {
                SetState(false, StageState.PendingDownload);
            } else {
                SetState(false, StageState.Downloading);
            }
        }
    }

    private void SetState(bool useText, StageState state)
    {
        // Update calls this every frame, so the early return limits animator triggers to actual
        // state changes; Unknown has no case and is only stored.
        if (currentState == state)
            return;

        switch (state)
        {
            case StageState.PendingDownload:
                SetPendingDownload();
                break;
            case StageState.Locked:
                SetLocked(useText);
                break;
            case StageState.Downloading:
                SetDownloading();
                break;
            case StageState.Ready:
                SetUnlocked();
                break;
        }

        currentState = state;
    }

    private void Update()
    {
        if(currentLevel != Singleton<BingoPop>.Instance.userController.Level)
        {
            currentLevel = Singleton<BingoPop>.Instance.userController.Level;

            UpdateAnimationState();
        }

        // Runs every frame and returns at once after Ready, so it costs little once the stage is
        // playable.
        UpdateStageState();

        if (currentState == StageState.Downloading) {
            float progress = stage.GetBundleDatasProgress();
            // Image.fillAmount clamps to the range 0 to 1, so the progress value maps directly
            // onto the bar.
            stageDownloadProgress.fillAmount = progress;
        }

        if(lastPosition != transform.position)
        {
            lastPosition = transform.position;
        }

        // Fires once, on the first frame where the stage becomes unlocked after Start saw it
        // locked.
        if(!isUnlocked && stage.IsStageUnlocked())
        {
            isUnlocked = true;
            UpdateAnimationState();
        }
    }

    /// <summary>
    /// Applies animator triggers directly without updating currentState, and sets nothing for an
    /// unlocked, fully downloaded stage.
    /// </summary>
    private void UpdateAnimationState(bool animated = true)
    {
        if(stage == null)
            return;

        bool isLocked = false;
        useText = true;

        if (!stage.IsStageUnlocked()) {
            isLocked = true;
        } else if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame) && isUnlockedAtLevel1AndNotTutorialStage()) {
            isLocked = true;
            useText = false;
        }

        if (isLocked)
        {
            SetLocked(useText, animated);
        }
        else if (!stage.AreAllBundleDatasDownloaded())
        {
            AssetBundleData.Status aggregateStatus = stage.GetAggregateBundleDatasStatus();
            // Downloading covers server, streaming-assets and queued statuses; any other status,
            // including None and Error, shows pending download.
            bool isDownloading = aggregateStatus == AssetBundleData.Status.DownloadingFromServer || aggregateStatus == AssetBundleData.Status.DownloadingFromStreamingAssets || aggregateStatus == AssetBundleData.Status.Queued;

            if (isDownloading)
                SetDownloading(animated);
            else
                SetPendingDownload(animated);
        }
    }

    private void SetStageAnimatorTrigger(string state, bool animated = true)
    {
        // The animator is enabled before triggers are set.
        stageAnimator.enabled = true;

        // If this stage as play a different animation, reset that animation first
        if (activeAnimationState != "none")
            stageAnimator.ResetTrigger(activeAnimationState);
        
        activeAnimationState = state;

        // Reset this state in case this stage is playing the same animation as last time
        stageAnimator.ResetTrigger(activeAnimationState);

        
        stageAnimator.SetTrigger(state);
    }

    protected virtual void SetLocked(bool text = true, bool animated = true)
    {
        // Level unlocks show the label and the level only when text is true; postcard-star unlocks
        // always show the label and show the star count only with text; other unlock types only
        // set the trigger.
        if(stage.unlockType == "level")
        {
            if(text){
                levelLockedLabel.gameObject.SetActive(true);
                unlockLevel.SetText(stage.unlockLevel.ToString());
            }else{
                levelLockedLabel.gameObject.SetActive(false);
                unlockLevel.SetText(string.Empty);
            }
        } 
        else if(stage.unlockType == "postcard_star_count")
        {
            levelLockedLabel.gameObject.SetActive(true);
            if(text)
                unlockLevel.SetText(stage.unlockValue.ToString());
            else
                unlockLevel.SetText(string.Empty);
        }

        SetStageAnimatorTrigger("StageLocked", animated);
    }

    private void SetUnlocked(bool animated = true)
    {
        SetStageAnimatorTrigger("StageUnlocked", animated);

        // The postcard is shown only when at least one piece has been collected.
        if(stage.collectionMode == "collection_mode_postcard")
            stagePostcard.SetActive(stage.CurrentPostcardPieceCount() > 0);
    }

    private void SetPendingDownload(bool animated = true)
    {
        SetStageAnimatorTrigger("StagePendingDownload", animated);
    }

    private void SetDownloading(bool animated = true)
    {
        SetStageAnimatorTrigger("StageDownloading", animated);

        // Downloading writes the unlock level into the same text field that the locked state uses.
        unlockLevel.SetText(stage.unlockLevel.ToString());
    }
	
	private void OnPostcardChanged(object sender, object key, int value, int oldValue)
	{
		// Example: three complete stamps set two stars; with zero stamps the value passed is -1.
		int numberOfStampsCollected = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageKey));
		PostcardStars.SetStars(numberOfStampsCollected - 1); // don't count the one stamp they start with
        
        unmergedNotification.SetActive(false);
        
        // Example: with 2 unmerged pieces and 3 of 4 rewards stamped, the notification shows; at 4
        // stamps, or with no pieces, it stays hidden.
        int numberOfPiecesCollected = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Unmerged(stageKey));

        // only allow it if we don't have all the pieces and we have at least one
        if(numberOfPiecesCollected > 0 && numberOfStampsCollected < stage.postcardRewards.Count)
        {
			unmergedNotification.SetActive(true);
        }

	}

	#endregion

    #region UI Events

    /// <summary>
    /// Static, so it needs only stage data; the gates run in order: lobby transition, tutorial
    /// lock, unlock status, then download status.
    /// </summary>
    public static void DoOpenStage(StageData stageData)
    {
		if (Singleton<BingoPop>.Instance.lobbyController.lobbyIsTransitioning)
			return;
		
		if (Singleton<BingoPop>.Instance.tutorialController.ShouldLockActionsOnLobbyScreen()) {
			// Under a tutorial lock, only the tutorial stage can open, and only before its click
			// step is complete; everything else shows the popup.
			if (stageData.stageRef != Singleton<BingoPop>.Instance.tutorialController.tutorialStageKey ||
				Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.ClickedJakesShakes)) {
				
				Singleton<BingoPop>.Instance.tutorialController.ShowFinishTutorialPopup();
				return;
			}
		}

        if (!stageData.IsStageUnlocked())
            return;

        // A stage that is not fully downloaded never opens on this click; it starts the download
        // if the network is available, otherwise it shows the warning.
        if (!stageData.AreAllBundleDatasDownloaded()) {
            if (Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
            {
                StartDownload(stageData);
            }
            else
            {
                OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
            }

            return;
        }

        // A high_stakes mode logs its own analytics event name; every other mode logs stage_open.
        if(stageData.modeKey == "high_stakes")
            AnalyticsLogger.Create("lobby", "high_stakes_open").EventData("stage", stageData.id).Send();
        else
            AnalyticsLogger.Create("lobby", "stage_open").EventData("stage", stageData.id).Send();

        // The stage key is stored on both the lobby and game controllers before card select is
        // shown.
        Singleton<BingoPop>.Instance.lobbyController.currentStageKey = stageData.stageRef;
        Singleton<BingoPop>.Instance.gameController.stageKey = stageData.stageRef;

        // Create card select
		// By default, we should go to the default card.
        Singleton<BingoPop>.Instance.lobbyController.ShowCardSelect(false);
    }


	public void DisallowTouchForTwoSeconds()
	{
		// Example: called at time 10, this stores 12, and OnClick stays blocked while 12 > now -
		// 0.5, so until time 12.5.
		lastStageClickTime = Time.time + 2f;
	}

    public override void OnClick()
    {		
        // Example: a click at 10.0 stores 10.0; a click at 10.3 is blocked because 10.0 > 9.8; a
        // click at 10.6 passes because 10.0 is not greater than 10.1.
        if (lastStageClickTime > Time.time - 0.5f)
            return; // Don't allow so many clicks in such quick succession

        lastStageClickTime = Time.time;
        DoOpenStage(this.stage);
    }

    #endregion
}
