/*
 * Drives the lobby view in the view stack. Start registers it with the shared BingoPop instance
 * and subscribes to feature and network changes, and OnDestroy undoes both. Each transition sets
 * lobbyController.lobbyIsTransitioning when it starts and clears it when it completes. Once the
 * lobby is in, TransitionInComplete chooses what runs next (game flow step, card select,
 * limited-time offers, stage focus), shows alerts once and refreshes the event theme, which
 * crossfades the background and swaps extra prefabs.
 */
using System;
using System.Collections.Generic;
using Velrilix.Framework.Animation;
using Velrilix.Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI items purposed for the Lobby-specific functionality
/// </summary>
public class LobbySceneController : GenericSceneController
{
    public LobbyStagesController StageController;

    public GameObject LobbyUI;

    public GameObject iconTokensHud;
    public GameObject iconTokens;

    public WebGLLobbyController webGLUI;
    public GameObject eventParticleOut;

    public GameObject profileView;
    public GameObject profilePicture;
    public GameObject leaderboardGlobalXp;
    public List<GameObject> eventThemeExtras;

    public LobbyXPProgressBar xpProgressBar;

    public HudItemView tokensHudItem;
    public HudItemView settingsHudItem;
    public UnityEvent OnLobbyTransitionOut = new UnityEvent();
    public UnityEvent OnLobbyTransitionIn = new UnityEvent();

    public BPDynamicImage backgroundSprite;

    // Alert
    public AlertsView alertsView;
    bool alertsShown;

    public EventHudController eventHudController;

    public static string sceneName = "LobbyView";

    /// <summary>
    /// Sets the scene ID and update popup flags for the base controller, and hands the stage
    /// controller to the event HUD and the WebGL UI.
    /// </summary>
    void Awake()
    {
        gameSceneID = UserController.GameSceneState.LobbyView;
        showSuggestedUpdatePopupOnLoad = true;
        showForcedUpdatePopupOnLoad = true;

        eventHudController.SetStageControllerReference(StageController);
        webGLUI.SetUp (StageController);
    }

	public override void Start()
	{
		base.Start();

        ConfigureHud();

        // The observer holds a reference to this object, so OnDestroy removes it with the same key
        // and handler.
        Singleton<BingoPop>.Instance.userController.features.kv.AddValueObserver<bool>(NDFeatures.KVKey("android_store_tokens"), OnStoreTokensStatusChange, true);
        leaderboardGlobalXp.SetActive(Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("global_xp_leaderboard"));

        // Publishes this instance for other code. OnDestroy clears it again, and the splash scene
        // purges any lobby still registered here.
        Singleton<BingoPop>.Instance.lobbyController.lobbySceneController = this;
        Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers += NetworkStatusChanged;
        NetworkStatusChanged (Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable());
	}

    void OnDestroy()
    {
        // Guards against the shared instance or its user controller being gone during teardown;
        // the network unsubscription also sits inside the user controller check.
        if (Singleton<BingoPop>.Instance != null)
        {
            Singleton<BingoPop>.Instance.lobbyController.lobbySceneController = null;
            if (Singleton<BingoPop>.Instance.userController != null) 
            {
                Singleton<BingoPop>.Instance.userController.features.kv.RemoveValueObserver<bool>(NDFeatures.KVKey("android_store_tokens"), OnStoreTokensStatusChange);
                Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers -= NetworkStatusChanged;
            }
        }
    }

    /// <summary>
    /// The status argument is ignored and availability is read again. The content update prompt
    /// appears only when the network is up, user data is stale and the lobby is the current view.
    /// </summary>
    public void NetworkStatusChanged (bool status)
    {
        if (Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable() && Singleton<BingoPop>.Instance.userController.UserDataStale
            && Singleton<BingoPop>.Instance.viewStackController.CurrentView.gameSceneID == UserController.GameSceneState.LobbyView)
        {
            UserController.ShowContentUpdateNeeded();
        }
    }

    void OnEnable()
    {
        EnableXPObserver();
        Singleton<BingoPop>.Instance.userController.SetScene(UserController.GameSceneState.LobbyView);
        GetCanvas().worldCamera = Camera.main;
    }

    void OnDisable() {
        xpProgressBar.RemoveAsXPObserver();
    }

    /// <summary>
    /// Takes the first active theme event, or an empty name when none is active, which reverts to
    /// the plain background.
    /// </summary>
    public void RefreshEventTheme(object sender, object key)
    {
        List<EventData> themes = Singleton<BingoPop>.Instance.userController.events.GetActiveEventsOfType(NDEvents.EventType.theme);
        UpdateTheme(themes.Count > 0 ? themes[0].eventName : string.Empty);
    }
    protected string theme = string.Empty;
    /// <summary>
    /// Clearing an active theme restores the static background and drops the extras. A different
    /// name loads that theme's background and rebuilds the extras. The same name does nothing. For
    /// theme x the path is Sprites/Lobby/theme/x/lobbyStatic.
    /// </summary>
    protected void UpdateTheme(string newTheme) {
        if (newTheme.IsNullOrEmpty() && !theme.IsNullOrEmpty())
        {
            theme = string.Empty;
            AnimateBackgroundTo("Sprites/Lobby/lobbyStatic");
            DestroyExtraPrefabs();
        }
        else if (newTheme != theme) {
            theme = newTheme;
            AnimateBackgroundTo("Sprites/Lobby/theme/" + newTheme + "/lobbyStatic");
            InstantiateExtraPrefabs();
        }
    }

    void InstantiateExtraPrefabs()
    {
        // Clearing first stops extras from an earlier theme from piling up, and leaves the list
        // null so it is created again below.
        DestroyExtraPrefabs();

        List<EventData> themes = Singleton<BingoPop>.Instance.userController.events.GetActiveEventsOfType("theme");
        if (themes != null && themes.Count > 0 && themes[0].themeEvent != null)
        {
            foreach (string prefab in themes[0].themeEvent.extraPrefabs)
            {
                GameObject eventTheme = GameObject.Instantiate(Resources.Load<GameObject>(prefab));
                if (eventTheme != null)
                {
                    if(eventThemeExtras == null)
                    {
                        eventThemeExtras = new List<GameObject>();
                    }
                    eventTheme.transform.SetParent(GetCanvas().transform, false);
                    // Sibling index 1 places each extra just after the canvas's first child, so it
                    // draws over that child and under the later siblings.
                    eventTheme.transform.SetSiblingIndex(1);
                    eventThemeExtras.Add(eventTheme);
                }
            }
        }
    }

    void DestroyExtraPrefabs()
    {
        if (eventThemeExtras != null)
        {
            foreach (GameObject obj in eventThemeExtras)
            {
                Destroy(obj);
            }
            eventThemeExtras.Clear();
            eventThemeExtras = null;
        }
    }

    void AnimateBackgroundTo(string backgroundPath)
    {
        // The clone is made from the current image, placed first among its siblings so it draws
        // behind, and given the same local position. The new sprite loads into the clone.
        GameObject bgClone = GameObject.Instantiate(backgroundSprite.gameObject);
        bgClone.transform.SetParent(backgroundSprite.transform.parent, true);
        bgClone.transform.SetAsFirstSibling();
        bgClone.GetRectTransform().localPosition = backgroundSprite.GetRectTransform().localPosition;

        BPDynamicImage newBackgroundSprite = bgClone.GetComponent<BPDynamicImage>();

        newBackgroundSprite.SetBaseSprite(backgroundPath, false, false);
        // The old image fades to transparent over half a second and uncovers the clone. On
        // completion the old object is destroyed and the clone becomes backgroundSprite.
        Go.to(backgroundSprite.image, 0.5f, new GoTweenConfig().colorProp("color", new Color(1,1,1,0f), false)
          .onComplete( _ => {
              Destroy(backgroundSprite.gameObject);
              backgroundSprite = newBackgroundSprite;
        }));
    }

    public void EnableXPObserver() {
        // -1 means no XP is recorded, so the bar observes XP changes. Otherwise the recorded value
        // is pushed to the bar, with the bar's current XP as the previous value.
        if (Singleton<BingoPop>.Instance.lobbyController.recordedXP == -1)
        {
            xpProgressBar.AddAsXPObserver();
        }
        else
        {
            xpProgressBar.OnXPChanged(this, string.Empty, Singleton<BingoPop>.Instance.lobbyController.recordedXP, xpProgressBar.currentXP);
        }
    }

    /// <summary>
    /// Only the last view receives completion, so it runs once, when that view's transition ends.
    /// With no views it never runs.
    /// </summary>
    public void HideUI(System.Action completion){
        for (int i = 0; i < transitionableViews.Length; i++) {
            if(i == transitionableViews.Length-1) {
                transitionableViews[i].TransitionOut(completion);
            }else{
                transitionableViews[i].TransitionOut(null);
            }
        }
    }

    /// <summary>
    /// Every view transitions in animated, with no completion to wait on.
    /// </summary>
    public void RevealUI(){
        for (int i = 0; i < transitionableViews.Length; i++) {
            if(i == transitionableViews.Length-1) {
                transitionableViews[i].TransitionIn(true);
            }else{
                transitionableViews[i].TransitionIn(true);
            }
        }
    }

    void ConfigureHud()
    {
    }

    /// <summary>
    /// Requests video ads, grants a classic card back, raises the transitioning flag and stores the
    /// arguments. The object is made active before the base transition runs.
    /// </summary>
    public override void TransitionIn(StackableViewController fromView, System.Action completion, bool animated)
    {
        Singleton<BingoPop>.Instance.adController.RequestVideoAds(string.Empty, AdsController.WatchType.Video);
        StoreView.GiveUserACardBackClassic();
        Singleton<BingoPop>.Instance.lobbyController.lobbyIsTransitioning = true;
        OnLobbyTransitionIn.Invoke();
        TransitionIn_fromView = fromView;
        TransitionIn_animated = animated;
        OnTransitionInComplete = completion;

        gameObject.SetActive(true);

        base.TransitionIn( TransitionIn_fromView, OnTransitionInComplete, TransitionIn_animated);

        CheckForUpdates();

        Singleton<BingoPop>.Instance.tutorialController.HandlePowerupsV2();

        Singleton<BingoPop>.Instance.userController.Inventory.Save();

        PurchaseScaleWindowView.AddUserToPurchaseScaleABGroup();

        if (this.StageController != null) {
            this.StageController.GetCurrentStageController().UpdateStageProgress();
        }

    }

    public void CheckForLimitedOffers()
    {
        // check to see if the tutorial is complete
        if( !Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.ClickedJakesShakes) || 
            Singleton<BingoPop>.Instance.userController.Xp < 100 )
        {
            // they haven't completed the tutorial or they player has < 100 xp -- we don't want to offer them LTOs
            return;
        }

        List<DynamicLimitedOfferData> currentOffers = Singleton<BingoPop>.Instance.userController.limitedOffers.getCurrentOffers();

        foreach(DynamicLimitedOfferData offer in currentOffers)
        {
            if(Singleton<BingoPop>.Instance.dltoController.seenLTO(offer.id, offer.recordId) == false)
            {
                // The HUD icon is matched by the offer name followed by its id, so name "x" with
                // id 3 gives "x3". List.Find yields null when nothing matches, and that null is
                // passed on.
                var lto_icon_hud = (GenericHudView)eventHudController.hudViews.Find(delegate (HudView hudview) {
                    return (hudview.identifier == offer.name + offer.id);
                });
                LTOView.ShowAfterDownloads(offer, lto_icon_hud);

                Singleton<BingoPop>.Instance.userController.limitedOffers.LogEvent(offer, "lto_show");
            }
        }
    }

    private int pendingQueries = 0;
    /// <summary>
    /// When online, both the event query and the limited offer query call OnEventsUpdated, so the
    /// HUD buttons refresh once per response. When offline they refresh once straight away.
    /// </summary>
    public void CheckForUpdates()
    {
        if (Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
        {
            pendingQueries += 1;
            Singleton<BingoPop>.Instance.userController.events.QueryServer (OnEventsUpdated);

            pendingQueries += 1;
            Singleton<BingoPop>.Instance.userController.limitedOffers.QueryServer(OnEventsUpdated);
        } else
        {
            OnEventsUpdated (false);
        }
    }

    void OnEventsUpdated(bool success)
    {
        OnUpdatesComplete ();
    }

    void OnUpdatesComplete()
    {
		eventHudController.RefreshEventButtons(false);
    }

    private System.Action OnTransitionInComplete;
    private StackableViewController TransitionIn_fromView;
    private bool TransitionIn_animated;

    protected override void TransitionInComplete(System.Action completion)
    {  
        Singleton<BingoPop>.Instance.lobbyController.lobbyIsTransitioning = false;
        base.TransitionInComplete( completion );
        string gameFlowName = Singleton<BingoPop>.Instance.gameFlowController.getCurrentFlow();

        // An active game flow comes first. Otherwise, returning from the game scene on a flow
        // whose name lacks "free" in any letter case reopens card select. Any other arrival also
        // checks crash info.
        if (Singleton<BingoPop>.Instance.gameFlowController.CurrentGameFlowExists())
        {
            Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
        }
        else if (Singleton<BingoPop>.Instance.viewStackController.IsLastView(GameSceneController.sceneName) && gameFlowName.ToLower().Contains("free") == false)
        {
            Singleton<BingoPop>.Instance.lobbyController.ShowCardSelect(false);
            CheckForLimitedOffers();
        }
        else
        {
            CheckForLimitedOffers();
            Singleton<BingoPop>.Instance.lobbyController.CheckCrashInfo();
        }
        // Until the tutorial step is done the lobby snaps to the tutorial stage. After that it
        // snaps to the saved FOCUS_STAGE only when arriving from the loading scene with the player
        // in the focus_on_stage test group.
        if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.ClickedJakesShakes))
        {
            Singleton<BingoPop>.Instance.lobbyController.SnapToStage(Singleton<BingoPop>.Instance.tutorialController.tutorialStageKey);
        }
        else if (Singleton<BingoPop>.Instance.viewStackController.IsLastView(LoadingSceneController.sceneName) && PlayerPrefs.HasKey("FOCUS_STAGE") && VelrilixAb.InGroup ("BP_focus_players_on_load", "focus_on_stage")) {
            Singleton<BingoPop>.Instance.lobbyController.SnapToStage (PlayerPrefs.GetString ("FOCUS_STAGE"));
        }

        if(!alertsShown) {
            alertsView.ShowAlerts();
            alertsShown = true;
        }
        // The theme is refreshed on every arrival, so a theme that started or ended while the
        // player was away takes effect here.
        RefreshEventTheme(null, null);
        Singleton<BingoPop>.Instance.commandQueueController.QueryCommands();

    }


    public override void TransitionOut(StackableViewController toView, System.Action completion, bool animated = true)
    {
        // Raised before the base transition and cleared in TransitionOutComplete, which also
        // empties the offer image cache.
        Singleton<BingoPop>.Instance.lobbyController.lobbyIsTransitioning = true;
        OnLobbyTransitionOut.Invoke();
        base.TransitionOut(toView, completion, animated);
    }

    protected override void TransitionOutComplete(System.Action completion)
    {  
        Singleton<BingoPop>.Instance.lobbyController.lobbyIsTransitioning = false;
        base.TransitionOutComplete(completion);
        DynamicLTOImages.clearCache();
    }

    private void OnStoreTokensStatusChange(object sender, object key, bool value, bool oldValue)
    {
        // The feature's new value goes straight to the tokens HUD item as its closed state.
        tokensHudItem.SetClosed(value);
    }

    public GameObject stageViewObject;
    public Transform onOverlayTransform;
    public bool observingTheme;
}
