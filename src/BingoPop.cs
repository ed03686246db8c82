/*
 * Owns the game's controllers and drives startup: the constructor builds them, Setup initializes
 * them, and LoadContent loads their bootstrap content. Login and UpdateUserData then run their
 * asynchronous steps through one shared action queue, and each step's completion callback calls
 * RunNextSequence to start the next. loadingState records the current phase, which
 * GetLoadingString turns into loading text and Update polls. Once StartDownloadingPackages sets
 * LoadingPackages, Update checks the asset controller every frame and moves to Ready when
 * downloads stop. The class also forwards per-frame updates to controllers, times loading phases
 * into analytics, and handles pause, quit and logout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalleTec;
using Velrilix.Framework.Animation;
using UnityEngine.SceneManagement;
using fastJSON;
using Facebook.Unity;
using ArabicSupport;

public class BingoPop : Singleton<BingoPop> {

	//temp for ANRs
	public static bool hasCheckedCrashInfos = false;

	public VelrilixAnim velrilixAnim;
	public OverlayManager overlayManager;

	/// <summary>
	/// Category passed to AnalyticsLogger.Create for every loading-phase event that LogLoadingEvent
	/// sends.
	/// </summary>
	public static string LoadingEventType = "LoadingEvent";

	// The lobby and the modes whose stages the lobby shows without a special badge.
	public const string LOBBY_HIGH_ROLLER = "high_roller";
	public const string MODE_HIGH_STAKES = "high_stakes";
	public const string MODE_NORMAL = "standard";

	/// <summary>
	/// Startup moves through these states roughly in declaration order; Ready and TotalLoadingSteps
	/// have no case in GetLoadingString and get its fallback text.
	/// </summary>
	public enum LoadingState 
	{
		Invalid,
		
		// Loading Bootstrap Content
		Initializing,			// All core controllers have been constructed				
		WaitingToLoad,			// All core controllers have been initialized
		LoadingContent,			// Controllers are loading bootstrap content
		
		// Logging in
		PreLogin,				// Content is completed and loaded.  OnInitializeComplete can be called 
		Login,					// Logging in...
		LoginComplete,			// We are logged in
		
		UpdatingPackageList,
		UpdatingPackageListComplete,

		UpdatingNetworkData,
		UpdatingNetworkDataComplete,

		LoadingPackages,
		TotalLoadingSteps,		// NO NEW STEPS GO AFTER THIS

		Ready,					// Loading complete - Assets and all updated
	}

	/// <summary>
	/// Written by each startup step; Update compares it against LoadingPackages to detect the end
	/// of package downloads.
	/// </summary>
	public LoadingState loadingState;

    public DauberController dauberController;

	public BPAudioManager audioManager;

	public GooglePlayFileController googlePlayFileController;

	public TutorialController tutorialController;

	public UpdatesController updatesController;

	public DeviceMutexController deviceMutexController;
	
	public Authenticator authenticator;

	public FacebookGraph facebookGraph;
	
	public NetworkStatusCentre networkStatusCentre;
	
	public SplashScreenController splashScreenController;
	
	public OfflineWarningHelper offlineWarningHelper;
	
	public AssetBundleController assetController;
	
	public HudItemManager hudItemManager;
	
	public LocalizationManager localizationManager;
	
	public DialogManager dialogManager;
	
	public Watchdog watchdog;
	
	public VelrilixObjectPoolController ukenObjectPoolController;
	
	public ServerVersionMonitor serverVersionMonitor;

	public Debugging debugging;

	public BPTimerController timerController;

	public ViewStackController viewStackController;

	public UserController userController;

	public LobbyController lobbyController;

	public GameFlowController gameFlowController;
	
	public GameController gameController;

	public AtomicRouteController atomicRouteController;

	public AdsController adController;

	public DynamicLTOController dltoController;

	public RewardWalletController rewardWalletController;

	public CommandQueueController commandQueueController;

	public ItemCatalogue itemCatalogue;
	
	public DebugLogController debugLogController;
	
	public VelrilixPaymentProvider purchaseController;

	public BPTime time;

	/// <summary>
	/// Set once in Setup to the current Unix time in milliseconds, held as a double.
	/// </summary>
	public double session_id;
    public VelrilixDevice velrilixDevice;
    
	private struct ActionSet
	{
		public Action Start;
		public Action<bool> Completed;
		
		public ActionSet(Action onStart, Action<bool> onComplete)
		{
			Start = onStart;
			Completed = onComplete;
		}
	}
	
    /// <summary>
    /// When true, every startup step and loading event is written through VelrilixDebug.LogError so
    /// it shows up in error-level logs.
    /// </summary>
    private bool bDebugStartup = false;
	/// <summary>
	/// Replaced wholesale by Login and UpdateUserData, so starting a new sequence drops any steps
	/// left in the previous one; it stays null until one of those runs.
	/// </summary>
	private Queue<Action> loadSequence;
	/// <summary>
	/// Maps a LoadingState name to the realtimeSinceStartup value recorded when that phase's start
	/// event was logged.
	/// </summary>
	private Dictionary<string, float> eventTiming = new Dictionary<string, float>();
	public bool isNewUser;
	
	/// <summary>
	/// Constructs every controller up front so that all fields are non-null before Setup calls
	/// Initialize on them.
	/// </summary>
	BingoPop()
	{
        loadingState = LoadingState.Invalid;
		velrilixAnim 					= new VelrilixAnim ();
		overlayManager 				= new OverlayManager ();
        dauberController            = new DauberController();
		audioManager				= new BPAudioManager();
		googlePlayFileController 	= new GooglePlayFileController();
		tutorialController			= new TutorialController();
		updatesController 			= new UpdatesController();
		deviceMutexController 		= new DeviceMutexController();
		authenticator				= new Authenticator();
		facebookGraph				= new FacebookGraph();
		networkStatusCentre 		= new NetworkStatusCentre();
		splashScreenController		= new SplashScreenController();
		offlineWarningHelper 		= new OfflineWarningHelper();
		assetController 			= new AssetBundleController();
		hudItemManager 				= new HudItemManager();
		localizationManager 		= new LocalizationManager();
		dialogManager				= new DialogManager();
		ukenObjectPoolController 	= new VelrilixObjectPoolController();
		serverVersionMonitor		= new ServerVersionMonitor();
		debugging					= new Debugging();
		timerController				= new BPTimerController();
		viewStackController			= new ViewStackController ();
		userController				= new UserController ();
		lobbyController				= new LobbyController ();
        gameFlowController          = new GameFlowController();
		dltoController				= new DynamicLTOController ();
		rewardWalletController		= new RewardWalletController ();
		commandQueueController		= new CommandQueueController ();
		itemCatalogue				= new ItemCatalogue ();
		atomicRouteController		= new AtomicRouteController ();
		debugLogController			= new DebugLogController ();
		// The ad controller is always the Unity Ads implementation; SwitchAdProvider
		// re-initializes this same instance rather than replacing it.
		adController				= new UnityAdsController();
		purchaseController			= new UnityIAP_PaymentProvider ();
		// The validator is attached right after construction, before any purchase query runs.
		purchaseController.SetPaymentValidator (new BPPaymentValidator ());
		gameController				= new GameController();
		time						= new BPTime ();
	}
	
    /// <summary>
    /// Returns early when the current provider name already equals newProvider; otherwise it
    /// re-initializes the existing ad controller, binds it to the logged-in user id and reloads its
    /// content.
    /// </summary>
    public void SwitchAdProvider(string newProvider)
    {
        if(adController != null && adController.GetProviderName() == newProvider)
        {
            return;
        }

        adController.Initialize();
        adController.InitializeWithUser(userController.id);
        adController.LoadContent();
    }
	
	public void Setup ()
	{
		if(bDebugStartup)
		{
			VelrilixDebug.LogError("Initializing BingoPop...");
		}

		//force restore screen layout. 
		//issue: OnResume will be called after android unity ninja rotates device to landscape for 1 frame at resume
		LayoutManager.ResetFromQuit();
		IOSMigrationHelper.ResetFromQuit();

		// Stays Initializing while the controllers' Initialize calls run, and becomes
		// WaitingToLoad once they have all returned.
		loadingState = LoadingState.Initializing;

		debugLogController.Initialize ();
        dauberController.Initialize();
		audioManager.Initialize ();
		googlePlayFileController.Initialize ();
		tutorialController.Initialize ();
		updatesController.Initialize ();
		deviceMutexController.Initialize ();
		authenticator.Initialize ();
		facebookGraph.Initialize ();
		networkStatusCentre.Initialize ();
		splashScreenController.Initialize ();
		offlineWarningHelper.Initialize ();
		assetController.Initialize ();
		hudItemManager.Initialize ();
		localizationManager.Initialize ();
		dialogManager.Initialize ();
		ukenObjectPoolController.Initialize ();
		serverVersionMonitor.Initialize ();
		debugging.Initialize ();
		viewStackController.Initialize ();
		userController.Initialize ();
		lobbyController.Initialize ();
        gameFlowController.Initialize();
		gameController.Initialize ();
		adController.Initialize();
		dltoController.Initialize ();
		commandQueueController.Initialize ();
		timerController.Initialize ();

		// Created after the controllers are initialized, so it is null during their Initialize
		// calls.
		velrilixDevice = new VelrilixDevice();
        
		loadingState = LoadingState.WaitingToLoad;
		// Reads the clock through the singleton's BPTime, so the time controller must already be
		// constructed.
		session_id = Singleton<BingoPop>.Instance.time.UnixMillisecondsSinceEpoch();
		BPCursor.CheckPlatform();
		
		// Set the screen sleep time-out in-case Android is too stupid to do it
		Screen.sleepTimeout = 30;
	}
	
	/// <summary>
	/// Loads each controller's bootstrap content in order, then calls onLoadComplete synchronously
	/// once all the LoadContent calls have returned; a null callback is allowed.
	/// </summary>
	public void LoadContent (Action onLoadComplete = null)
	{
		if(bDebugStartup)
		{
			VelrilixDebug.LogError("Loading BingoPop Content...");
		}
		loadingState = LoadingState.LoadingContent;


        dauberController.LoadContent();

		audioManager.LoadContent ();
		googlePlayFileController.LoadContent ();
		tutorialController.LoadContent ();
		updatesController.LoadContent (); 
		deviceMutexController.LoadContent ();
		authenticator.LoadContent ();
		facebookGraph.LoadContent ();
		networkStatusCentre.LoadContent ();
		splashScreenController.LoadContent ();
		offlineWarningHelper.LoadContent ();
		assetController.LoadContent ();
		hudItemManager.LoadContent ();
		dialogManager.LoadContent ();
		ukenObjectPoolController.LoadContent ();
		serverVersionMonitor.LoadContent ();
		debugging.LoadContent ();
		viewStackController.LoadContent ();
		timerController.LoadContent ();
		localizationManager.LoadContent(); 
		itemCatalogue.LoadContent();
		userController.LoadContent ();
		lobbyController.LoadContent ();
        gameFlowController.LoadContent();
		adController.LoadContent();
		commandQueueController.LoadContent();
		// The server-version observer is registered after the version monitor has loaded and
		// before the game controller loads.
		serverVersionMonitor.kv.AddEventObserver(ServerVersionMonitor.Event.ServerVersionChanged, ServerVersionChanged);
		gameController.LoadContent ();

		ResourceHelper.Initialize();
		if(onLoadComplete != null)
		{
			onLoadComplete();
		}
	}
	
	/// <summary>
	/// Clears queued dialogs, timers, asset state and views; GoToLogoutScreen calls this before
	/// destroying scene objects.
	/// </summary>
	public void Cleanup()
	{
		DialogController.ClearAllQueues ();
		timerController.Cleanup ();
		assetController.Cleanup ();
        viewStackController.Cleanup();
	}
	
	/// <summary>
	/// Queues the private Login step followed by onLoginComplete and starts the first one; Google
	/// game-services auto-login is kicked off before the queue runs.
	/// </summary>
	public void Login(Action onLoginComplete)
	{
        if(bDebugStartup)
        {
		    VelrilixDebug.LogError("BingoPop:Login");
        }
        loadingState = LoadingState.PreLogin;

		//queue up auto login, and the user refresh
		userController.DoAutoLoginToGoogleGameServices ();
		loadSequence = new Queue<Action> ();
		// The method group binds to the parameterless private Login overload, because the queue
		// holds Action.
		loadSequence.Enqueue (Login);
		loadSequence.Enqueue (onLoginComplete);
		RunNextSequence ();
	}
	
    /// <summary>
    /// Step for the update queue; the catalogue fetch's callback advances to the next step.
    /// </summary>
    public void UpdateItemCatalogueData()
    {
        itemCatalogue.Fetch(() => RunNextSequence());
    }

    /// <summary>
    /// Step for the update queue; it advances on any result of the IAP query, success or not.
    /// </summary>
    public void UpdateIAPData( )
    {
		purchaseController.QueryServer (userController.Endpoints.IAPs, userController.Endpoints.UnclaimedPurchases, result => RunNextSequence());
	}

	/// <summary>
	/// Runs asset bundle list, item catalogue, IAP and user network data in that order, then
	/// OnUpdateComplete. Each step only advances from its own completion callback, so they never
	/// overlap.
	/// </summary>
	public void UpdateUserData (Action OnUpdateComplete)
	{
        if(bDebugStartup)
        {
		    VelrilixDebug.LogError("BingoPop:UpdateUserData");
        }
		loadingState = LoadingState.UpdatingNetworkData;
		
		loadSequence = new Queue<Action>();
        loadSequence.Enqueue (UpdateAssetBundleData);
        loadSequence.Enqueue (UpdateItemCatalogueData);
		loadSequence.Enqueue (UpdateIAPData);
		loadSequence.Enqueue (UpdateNetworkData);
		loadSequence.Enqueue(OnUpdateComplete);
		RunNextSequence();
	}

	/// <summary>
	/// Only sets the LoadingPackages state and calls the callback; Update detects when the
	/// downloads finish.
	/// </summary>
	public void StartDownloadingPackages(Action onPackageDownloadStarted)
	{
        if(bDebugStartup)
        {
            VelrilixDebug.LogError("BingoPop:StartDownloadingPackages");
        }
		loadingState = LoadingState.LoadingPackages;
		if(onPackageDownloadStarted != null)
		{
			onPackageDownloadStarted();
		}
	}

	/// <summary>
	/// Takes one action off the shared queue and runs it; an empty queue does nothing. loadSequence
	/// must already have been created by Login or UpdateUserData.
	/// </summary>
	private void RunNextSequence()
	{
		if(loadSequence.Count > 0)
		{
			Action action = loadSequence.Dequeue();
			// A null entry is dropped without running anything, and the chain does not advance
			// past it unless something else calls this again.
			if(action  != null)
			{
				action();
			}
		}
	}
	
	/// <summary>
	/// Unity per-frame hook: forwards Update to each controller that is non-null, then advances
	/// animations by the frame's delta time.
	/// </summary>
	void Update ()
	{
		// Do any polling for server heartbeats, etc.
		if(userController != null)
		{
			userController.Update();
		}
		if(networkStatusCentre != null)
		{
			networkStatusCentre.Update();
		}
		if (viewStackController != null) 
		{			
			viewStackController.Update();
		}
		if(timerController != null)
		{
			timerController.Update ();
		}
		if(authenticator != null)
		{
			authenticator.Update ();
		}
		if(assetController != null)
		{
			assetController.Update ();
		}
		if (commandQueueController != null) {
			commandQueueController.Update ();
		}
		if (audioManager != null) {
			audioManager.Update();
		}
		
		velrilixAnim.Update (Time.deltaTime);
		
		if(loadingState == LoadingState.LoadingPackages)
		{
			// Polls every frame; the first frame with no download in progress logs completion,
			// marks Ready and runs the next queued action.
			if (assetController.IsDownloadInProgress() == false) 
			{
				// No start event is ever logged for LoadingPackages, so its stored start time is 0
				// and the reported Duration equals the time since the app started.
				LogLoadingEvent (LoadingState.LoadingPackages, false);
				loadingState = LoadingState.Ready;
				RunNextSequence ();
			}
		}
	}

	/// <summary>
	/// Cleans up controllers, destroys the active GameObjects except those whose lowercased name
	/// contains "facebook", and then loads the LogoutView scene.
	/// </summary>
	public void GoToLogoutScreen()
	{
        if(bDebugStartup)
		{
			VelrilixDebug.LogError("BingoPop:ReloadUserData");
		}
        Cleanup();

		//destory all stuff except facebook
		GameObject[] objects = GameObject.FindObjectsOfType<GameObject>();
		foreach(GameObject go in objects)
		{
			// The match ignores case: "FacebookManager" is kept, while any object without that
			// substring is destroyed.
			if(go.name.ToLower().Contains("facebook"))
			{
				continue;
			}
			
			GameObject.Destroy(go);
		}
	
		SceneManager.LoadScene ("LogoutView");
	}
	/// <summary>
	/// Only shows LoadingView and resets the state to UpdatingNetworkData; it starts no requests
	/// itself.
	/// </summary>
	public void ReloadUserData()
    {
        if(bDebugStartup)
		{
			VelrilixDebug.LogError("BingoPop:ReloadUserData");
		}
		viewStackController.TransitionTo("LoadingView", true);
        loadingState = LoadingState.UpdatingNetworkData;
    }

	public void DestroyNonPersistentViews()
	{
		viewStackController.CleanupNonPersistenViews();
	}

	/// <summary>
	/// Reads the singleton's state rather than this instance's. Early phases up to Login share one
	/// message, and any state without a case falls through to the final return.
	/// </summary>
	public string GetLoadingString()
	{
		switch( BingoPop.Instance.loadingState)
		{
		case LoadingState.Invalid:
		case LoadingState.Initializing:
		case LoadingState.WaitingToLoad:
		case LoadingState.LoadingContent:
		case LoadingState.PreLogin:
		case LoadingState.Login:
			return "Polishing Power Ups";

		case LoadingState.LoginComplete:
			return "Crunching Numbers";
		case LoadingState.UpdatingNetworkData:
		case LoadingState.UpdatingNetworkDataComplete:
			return "Logging into Solitaire Wild... ";
	
		case LoadingState.UpdatingPackageList:
		case LoadingState.UpdatingPackageListComplete:
					return "Getting ready to play!";

		case LoadingState.LoadingPackages:
			return "Downloading New Content";
		}
		
		return "Getting ready to play!";
	}

	/// <summary>
	/// With bStarting true, it stores the current realtime under the state's name and sends
	/// "&lt;State&gt;_start". Otherwise it sends "&lt;State&gt;_complete" with Duration set to now
	/// minus the stored time. For example, Login starting at 12.5 s and completing at 15.0 s gives
	/// Duration 2.5. The optional lambda can add fields before the event is sent.
	/// </summary>
	private void LogLoadingEvent(LoadingState eventState, bool bStarting, Action <AnalyticsEventLog> lambda = null)
	{
		string eventName = eventState.ToString();
		lock (eventTiming)
		{
			// Seeding the entry with 0 lets a completion with no matching start still compute a
			// Duration, equal to the seconds since startup.
			if (eventTiming.ContainsKey(eventName) == false) 
			{
				eventTiming.Add(eventName, 0);
			}

			if (bStarting == true) 
			{
				eventTiming[eventName] = Time.realtimeSinceStartup;
				eventName = eventName + "_start";
				AnalyticsEventLog log = AnalyticsLogger.Create(LoadingEventType, eventName);
				if(lambda != null)
				{
					lambda(log);
				}
				log.Send();
			} 
			else
			{
				float elapsed = Time.realtimeSinceStartup - eventTiming[eventName];
				eventName = eventName + "_complete";
				AnalyticsEventLog log = AnalyticsLogger.Create(LoadingEventType, eventName);
				log.EventData("Duration", elapsed);
				if(lambda != null)
				{
					lambda(log);
				}
				log.Send();
			}
		}

		// eventName already carries the _start or _complete suffix here, so the debug line matches
		// the analytics event name.
		if(bDebugStartup)
		{
			VelrilixDebug.LogError(LoadingEventType + " : " + eventName);
		}
	}
	
	/////////////////////////////////////////////////
	///// Init Funcs ////////////////////////////////
	void Login()
	{
        if(bDebugStartup)
        {
		    VelrilixDebug.LogError("BingoPop::Login");
        }
		loadingState = LoadingState.Login;
		
		LogLoadingEvent (LoadingState.Login, true);
		// The authenticator's callback is OnLoginComplete, which times the phase and advances the
		// queue to the caller's onLoginComplete.
		authenticator.Login(OnLoginComplete);
	}

	/// <summary>
	/// loginSuccessful is not checked, so the sequence advances after a failed login as well as a
	/// successful one.
	/// </summary>
	void OnLoginComplete(bool loginSuccessful)
	{
        if(bDebugStartup)
        {
		    VelrilixDebug.LogError("BingoPop::OnLoginComplete");
        }
		LogLoadingEvent (LoadingState.Login, false);
		RunNextSequence();
	}

	void UpdateNetworkData()
	{
		loadingState = LoadingState.UpdatingNetworkData;
		
		LogLoadingEvent (LoadingState.UpdatingNetworkData, true);
		userController.UpdateNetworkData(OnUserDataRefreshed);
		// The localization refresh runs alongside the user refresh with no callback; only the user
		// data refresh advances the sequence.
		localizationManager.UpdateNetworkData (null);
	}
	
	void OnUserDataRefreshed()
	{
        if(bDebugStartup)
        {
		    VelrilixDebug.LogError("BingoPop::OnNetworkDataRefreshed");
        }
		LogLoadingEvent (LoadingState.UpdatingNetworkData, false);
		loadingState = LoadingState.UpdatingNetworkDataComplete;
        // The ad provider is reapplied from the fresh game settings before the next step runs, so
        // OnUpdateComplete sees the updated ad setup.
        OnGameSettingsUpdated();
		RunNextSequence();
	}

	/// <summary>
	/// Reads the "ad_provider" game setting and passes it on; an unchanged provider name leaves the
	/// ad controller untouched.
	/// </summary>
	void OnGameSettingsUpdated()
    {
        string provider = userController.gameSettings.GetSetting("ad_provider");
        this.SwitchAdProvider(provider);
    }

	void UpdateAssetBundleData()
	{
		loadingState = LoadingState.UpdatingPackageList;
		LogLoadingEvent (LoadingState.UpdatingPackageList, true);
        if(bDebugStartup)
        {
		    VelrilixDebug.LogError("BingoPop::UpdateAssetBundleData");
        }
		// The asset controller's callback, OnAssetBundleDataComplete, ends this phase and advances
		// the queue.
		assetController.QueryServer(OnAssetBundleDataComplete);
	}

	/// <summary>
	/// success is not checked; the phase is logged as complete and the sequence advances either
	/// way.
	/// </summary>
	void OnAssetBundleDataComplete(bool success)
	{
        if(bDebugStartup)
        {
		    VelrilixDebug.LogError("BingoPop::OnAssetBundleDataComplete");
        }
		LogLoadingEvent (LoadingState.UpdatingPackageList, false);
		loadingState = LoadingState.UpdatingPackageListComplete;
		RunNextSequence();
   }
	
	void OnLoadPackagesComplete(bool success)
	{
		VelrilixDebug.LogError ("BingoPop::OnLoadPackagesComplete - " + success);
	}
	
	/// <summary>
	/// Observer registered in LoadContent; it only logs when startup debugging is on.
	/// </summary>
	void ServerVersionChanged(System.Object sender, System.Object key)
	{
        if(bDebugStartup)
        {
            VelrilixDebug.LogError("BingoPop::ServerVersionChanged");
        }
	}
	
	public void RefreshReferenceData(Action<bool> onComplete)
	{
        if(bDebugStartup)
        {
		    VelrilixDebug.LogError("BingoPop::RefreshReferenceData");
        }
	}
	
	public void RefreshUserData()
	{
        if(bDebugStartup)
        {
		    VelrilixDebug.LogError("BingoPop::RefreshUserData");
        }
	}

	/// <summary>
	/// On pause, records the UTC time. On resume, re-syncs server time only if the pause lasted at
	/// least minPauseTimeToQuery seconds.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{
		if (paused == true) 
		{
			time.lastPauseDate = DateTime.UtcNow;
		} 
		else 
		{
			DateTime currentDT = DateTime.UtcNow;
			// For example, with a minimum of 60, a 90-second pause triggers PingServerForTime and
			// a 30-second pause does not.
			if ((currentDT - time.lastPauseDate).TotalSeconds >= time.minPauseTimeToQuery) {
				time.PingServerForTime ();
			}
		}

	}
	
	/// <summary>
	/// Flushes the inventory when the user controller and its inventory exist, then records a
	/// graceful quit in PlayerPrefs.
	/// </summary>
	private void OnApplicationQuit() {
		if(Singleton<BingoPop>.Instance.userController != null && Singleton<BingoPop>.Instance.userController.Inventory != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.ForceSendInventory (false);
		}
		//used for tracking if logout
		PlayerPrefs.SetInt("GracefulQuit", 1);
	}

	/// <summary>
	/// Does nothing until the Facebook SDK reports it is initialized.
	/// </summary>
	public static void LogFBEvent(string name)
	{
		if(FB.IsInitialized)
		{
			FB.LogAppEvent(name);
		}
	}

	//ANR START
	public static void ResetCrashPlayerPrefs() {
		if (!hasCheckedCrashInfos) {
			return;
		}
		// Only runs once hasCheckedCrashInfos is true. It marks the round finished and clears the
		// pause and spend markers, then saves immediately.
		PlayerPrefs.SetInt ("did_finish_round", 1);
		PlayerPrefs.SetInt ("did_trigger_pause", 0);
		PlayerPrefs.SetInt ("last_spent_tokens", 0);
		PlayerPrefs.SetInt ("last_spent_coins", 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Same gate as ResetCrashPlayerPrefs, but with no explicit Save, so the value is persisted the
	/// next time PlayerPrefs is saved.
	/// </summary>
	public static void SetDidTriggerPause(int didPause) {
		if (!hasCheckedCrashInfos) {
			return;
		}
		PlayerPrefs.SetInt ("did_trigger_pause", didPause);
	}
	//END ANR
}
