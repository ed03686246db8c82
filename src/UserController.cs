/*
 * Keeps the signed-in player's state and the server-backed game data built around it. Initialize
 * wires up analytics, A/B settings, web config and the inventory. LoadContent points every network
 * data object at the current user tag and endpoints, then listens for authentication changes;
 * Dispose removes that listener. ParseUserJSON reads the server's user record, refreshes endpoints
 * and reconfigures the data objects. UpdateNetworkData fires queries and counts the tracked ones,
 * so OnQueryCompleted can call the stored callback once none are pending; Update ends a sync that
 * takes too long, and failures raise a rate-limited stale flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Diagnostics;

using GooglePlayGames;
using Debug = VelrilixDebug;


public class UserController : BaseController, IAlertsProvider
{
    /// <summary>
    /// Fallback tag returned by GetTag while id is null; it is the tag passed to the network data
    /// Configure calls made before a user id is known.
    /// </summary>
    public const string OfflineUserId = "OfflineUser";

    /// <summary>
    /// SetScene saves the member's name as a string in PlayerPrefs under "CurrentScene", so
    /// renaming a member changes what gets stored. ForceUserReload checks the current view against
    /// LoadingScreen.
    /// </summary>
    public enum GameSceneState
    {
        GameView,
        LobbyView,
        HighStakes,
        SplashScreen,
        LoadingScreen,
        GoneFishing,
        Pirates,
        AnnouncementScreen,
        SolitaireGameScene
    }

    /// <summary>
    /// Keys for the kv notifier; in this class only FacebookId is published, through the facebookId
    /// setter.
    /// </summary>
    public enum KV
    {
        UserId,
        FacebookId
    }

    /// <summary>
    /// Copied into PlayGamesPlatform.DebugLogEnabled each time InitializeGoogleGameServices
    /// activates the platform.
    /// </summary>
    public static bool DebugGooglePlay = false;

    private string _id;

    /// <summary>
    /// Unlike facebookId, the setter writes the field directly with no kv notification;
    /// RefreshUserID also bypasses it by writing _id.
    /// </summary>
    public string id
    {
        get { return this._id; }
        set { this._id = value; }
    }

    public string CreatedAt { get; set; }

    private string _facebookId;

    public string facebookId
    {
        get { return this._facebookId; }
        // The field is passed by ref so kv.UpdateKV can store the new value itself and tell
        // observers registered under KV.FacebookId. Initialize sets it to empty and
        // OnAuthStatusChange sets it from the authenticator.
        set { kv.UpdateKV(this, KV.FacebookId, ref this._facebookId, value); }
    }

    /// <summary>
    /// Starts as UnknownId and is replaced only when the Graph callback in OnAuthStatusChange
    /// returns.
    /// </summary>
    public FacebookUserData facebookUserData = FacebookUserData.UnknownId;

    /// <summary>
    /// Initialize sets it to an empty array; ParseUserJSON replaces it from the server's "alerts"
    /// list.
    /// </summary>
    public Alert[] Alerts { get; private set; }

    public KVNotifier kv = new KVNotifier();

    /// <summary>
    /// Endpoint URLs start out empty or default and are filled by ParseEndpoints in ParseUserJSON;
    /// PrepareNetworkData reads them.
    /// </summary>
    public UserEndpoints Endpoints = new UserEndpoints();
    /// <summary>
    /// Filled from the user record in ParseUserJSON and again by RefreshDailyBonus.
    /// </summary>
    public DailyBonusData dailyBonusData = new DailyBonusData();
    /// <summary>
    /// Filled only by RefreshFreeScratchers, which runs after a successful events query.
    /// </summary>
    public FreeScratchersData freeScratchersData = new FreeScratchersData();
    /// <summary>
    /// Initialize creates a fresh controller, and ParseUserJSON creates another each time, so older
    /// announcements are dropped when a new user record arrives.
    /// </summary>
    public AnnouncementController announcements;
    /// <summary>
    /// Null until DownloadAnnouncementImage creates it on first use; DestroyAnnouncementCache sets
    /// it back to null.
    /// </summary>
    public BPImageCacher announcementsCache;

    /// <summary>
    /// Each of these is set through ref by its type's static Configure in PrepareNetworkData.
    /// QueryStandardRoute and Update use them, so PrepareNetworkData must have run first.
    /// </summary>
    public NDModes             modes;
    public NDStages            stages;
    public NDLocalModifiers    localModifier;
    public NDBotTiming         botTiming;
    public NDSimpleBotTimings  offlineBotTiming;
    public NDLevelRequirements levelRequirements;
    public NDSlotMachines      slotMachines;
    public NDLevelBonuses      levelBonuses;
    public NDRecipes           recipes;
    public NDEvents            events;
    public NDCollections       collections;
    public NDThemes            themes;
    public NDFeatures          features;
    public NDFacebookShareImages facebookShareImages;
    public NDDecorators        decorators;
    public NDGameSettings      gameSettings;
    public NDPurchaseScales    purchaseScales;
    public NDDynamicLimitedOffer limitedOffers;
    public NDRewardGroups      rewardGroups;
    public NDCherryConverter   cherryConverter;
    public NDRewardDistributors rewardDistributors;
    public NDRiggedGames       riggedGames;
    public NDJackpotEvents     jackpotEvents;
    /// <summary>
    /// Created in the constructor rather than Initialize, so Xp, Level and Initialize can reach it.
    /// </summary>
    public InventoryController Inventory;
    public BPGifting           gifting;
    public BPStore             store;
    public BPStageLeaderboards stageLeaderboards;
    public BPLeaderboards      leaderboards;

    /// <summary>
    /// Changed only when the server user record contains a non-null "facebook_access_token".
    /// </summary>
    public string         facebookAccessToken      = null;
    /// <summary>
    /// Taken from "show_interstitials" in the user record; left unchanged when the key is missing
    /// or null.
    /// </summary>
    public bool           shouldShowInterstitial;

    public bool usesAchievements = false;
    public bool usesWhispersync = false;
    public bool usesLeaderboards = true;

    /// <summary>
    /// Keeps InitializeGoogleGameServices from signing in twice. It holds the last sign-in result
    /// and is cleared by LogOutOfGoogleGameServices.
    /// </summary>
    public bool googleGameServiceInitialized;

    /// <summary>
    /// Counts how many stale flags were accepted in the current window. A window expiry in the
    /// UserDataStale setter resets it to zero, and so does setting ForceContentUpdate to true.
    /// </summary>
    private int contentUpdateCount = 0;
    /// <summary>
    /// At most this many stale flags are accepted per window of resetUserDataStaleCountTime seconds
    /// of Time.time.
    /// </summary>
    public int maxUserDataStaleCount = 1;
    public float resetUserDataStaleCountTime = 600;
    /// <summary>
    /// Updated only when a stale flag is accepted, so the window is measured from the last accepted
    /// flag, not the last attempt.
    /// </summary>
    private float lastUserDataStaleSetTime = -999999;

    private bool _forceContentUpdate;

    /// <summary>
    /// Setting it to true also clears the counter, so the next stale flag is accepted at once even
    /// inside the current window.
    /// </summary>
    public bool ForceContentUpdate
    {
        get
        {
            return this._forceContentUpdate;
        }
        set
        {
            this._forceContentUpdate = value;
            if (this._forceContentUpdate)
            {
                contentUpdateCount = 0;
            }
        }
    }

    /// <summary>
    /// Starts true, so a new controller counts as stale before its first UpdateNetworkData.
    /// </summary>
    private bool _userDataStale = true;
    /// <summary>
    /// False always applies and leaves the counter alone; true is rate-limited. Example with max 1
    /// and window 600: a flag at t=10 is accepted (count 1). UpdateNetworkData clears it. A flag at
    /// t=200 is skipped because 190 is not over 600. A flag at t=700 resets the count and is
    /// accepted.
    /// </summary>
    public bool UserDataStale
    {
        get { return _userDataStale; }
        set
        {
            if (value)
            {
                float timeSinceLastSet = UnityEngine.Time.time - lastUserDataStaleSetTime;
                if (contentUpdateCount >= this.maxUserDataStaleCount
                    && timeSinceLastSet > this.resetUserDataStaleCountTime)
                {
                    contentUpdateCount = 0;
                }

                if (contentUpdateCount < this.maxUserDataStaleCount)
                {
                    contentUpdateCount++;
                    lastUserDataStaleSetTime = UnityEngine.Time.time;
                    _userDataStale = true;
                }
                else
                {
                    Debug.Log("Skipping stale data flag, was set too many times (" + contentUpdateCount + ")");
                }
            }
            else
            {
                _userDataStale = false;
            }
        }
    }

    private GameSceneState currentScene = GameSceneState.SplashScreen;
    public GameSceneState CurrentScene{get{return currentScene;}}

    /// <summary>
    /// Returns early on the same scene, so the PlayerPrefs write and the network status timer reset
    /// happen only on a real change.
    /// </summary>
    public void SetScene(GameSceneState scene)
    {

        if (currentScene == scene)
        {
            return;
        }

        currentScene = scene;
        PlayerPrefs.SetString("CurrentScene", currentScene.ToString());
        BingoPop.Instance.networkStatusCentre.ResetTimer();
    }

    /// <summary>
    /// Read straight from Inventory each time; nothing is cached here.
    /// </summary>
    public int Xp
    {
        get
        {
            return Inventory.Xp;
        }
    }

    /// <summary>
    /// Read from Inventory on each access, which is what GetUserData sends as "level".
    /// </summary>
    public int Level
    {
        get
        {
            return Inventory.Level;
        }
    }

    /// <summary>
    /// Undoes the AddValueObserver in LoadContent. The null check allows disposal after the
    /// authenticator is gone.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (BingoPop.Instance.authenticator != null)
        {
            BingoPop.Instance.authenticator.kv.RemoveValueObserver<Authenticator.AuthenticationStatus>(Authenticator.KV.authenticationStatus, OnAuthStatusChange);
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Initialize sets it to 3 and each failed inventory fetch lowers it by one, so a failure chain
    /// allows the first fetch plus two retries before the forced logout.
    /// </summary>
    private int _fetchInventoryRetryCount;

    /// <summary>
    /// The order matters: the A/B config is set before VelrilixAb.Initialize, and the web config
    /// before the after-response handler is added. Setting facebookId here goes through kv, so its
    /// observers hear the reset.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        _fetchInventoryRetryCount = 3;

        BPAnalyticsLoggerConfig.Setup();

        VelrilixAb.config = new VelrilixAbConfig();
        VelrilixAb.Initialize();

        facebookId       = String.Empty;
        Alerts           = new Alert[0];

        announcements = new AnnouncementController();

        VelrilixWeb.Config = new VelrilixWebConfig();
        VelrilixWeb.AddAfterResponseHandler(BingoPop.Instance.updatesController.HandleRequest);

        Inventory.Initialize();
    }

    /// <summary>
    /// At this point id may still be null, so PrepareNetworkData uses OfflineUserId as the tag
    /// along with whatever endpoints Endpoints already holds. ParseUserJSON configures the objects
    /// again later.
    /// </summary>
    public override void LoadContent()
    {
        base.LoadContent();

        PrepareNetworkData();

        Inventory.LoadContent();
        BingoPop.Instance.authenticator.kv.AddValueObserver<Authenticator.AuthenticationStatus>(Authenticator.KV.authenticationStatus, OnAuthStatusChange);
    }

    /// <summary>
    /// Only the inventory is built here; everything else waits for Initialize and LoadContent.
    /// </summary>
    public UserController()
    {
        Inventory = new InventoryController();
    }

    /// <summary>
    /// Walks stages in AllStages order and returns the first level-unlocked stage whose unlockLevel
    /// equals the argument. Example: if two stages unlock at level 5, the earlier one wins. Returns
    /// null when none match, including stages unlocked some other way.
    /// </summary>
    public StageData StageUnlockedAtLevel(int level)
    {
        foreach (StageData stageData in this.stages.AllStages())
        {
            if (stageData.unlockType == "level" && stageData.unlockLevel == level)
            {
                return stageData;
            }
        }
        return null;
    }

    public void InitializeGameCenter(Action completion = null)
    {
    }

    /// <summary>
    /// Does nothing on Amazon builds or when already initialized, and then completion is not
    /// called. The callback logs the old flag, marks the automatic sign-in prompt as seen whatever
    /// the outcome, stores the result, and saves the logged-in state only on success before calling
    /// completion.
    /// </summary>
    public void InitializeGoogleGameServices(Action completion = null)
    {
        if (!VelrilixSettings.BuildPlatformAmazon && !this.googleGameServiceInitialized)
        {
            PlayGamesPlatform.DebugLogEnabled = DebugGooglePlay;
            PlayGamesPlatform.Activate();
            Social.localUser.Authenticate((bool success) =>
            {
                Debug.Log("GoogleGameServiceInitialized " + this.googleGameServiceInitialized);

                BingoPop.Instance.googlePlayFileController.SetHasSeenAutoSignin();
                this.googleGameServiceInitialized = success;
                if (success)
                {
                    //User completed sign in screen
                    BingoPop.Instance.googlePlayFileController.SetIsLoggedIn(true);
                }
                if (completion != null)
                {
                    completion();
                }
            });
        }
    }

    /// <summary>
    /// Signs in when the automatic prompt has never been shown, or when the player is saved as
    /// logged in. A player who saw the prompt and did not sign in is left alone.
    /// </summary>
    public void DoAutoLoginToGoogleGameServices()
    {
        if (!BingoPop.Instance.googlePlayFileController.HasSeenAutoLogin() || BingoPop.Instance.googlePlayFileController.IsLoggedIn())
        {
            BingoPop.Instance.userController.InitializeGoogleGameServices();
        }
    }

    /// <summary>
    /// Clearing the saved flag and googleGameServiceInitialized lets a later
    /// InitializeGoogleGameServices run again. Because the prompt stays marked as seen,
    /// DoAutoLoginToGoogleGameServices will no longer sign in by itself.
    /// </summary>
    public void LogOutOfGoogleGameServices()
    {
        BingoPop.Instance.googlePlayFileController.SetIsLoggedIn(false);
        PlayGamesPlatform.Instance.SignOut();
        this.googleGameServiceInitialized = false;
    }

    void serviceNotReadyHandler(string error)
    {
        Debug.LogError("AGSClient: Service is not ready. Error: " + error);
    }

    void serviceReadyHandler()
    {
        Debug.Log("AGSClient: Service is ready");
    }

    /// <summary>
    /// Acts only when the authenticator's id differs. "new_install" is true when the old id was
    /// null or empty. A reload is forced only when the old id was a real value, so the first
    /// assignment after install does not reload. _id is set before ForceUserReload so the reload
    /// sees the new id. Example: null to "a" logs true and does not reload; "a" to "b" logs false
    /// and reloads.
    /// </summary>
    public void RefreshUserID()
    {
        if (id != BingoPop.Instance.authenticator.credential.UserId)
        {
            AnalyticsEventLog eventLog = AnalyticsLogger.Create("application", "user_id_update");
            eventLog.EventData("old_id", id);
            string newInstall = "false";
            if(string.IsNullOrEmpty(id))
            {
                newInstall = "true";
            }
            
            eventLog.EventData("new_install", newInstall);
            eventLog.Send();
            bool shouldForceUserReload = false;
            if (!StringExtensions.IsNullOrEmptyOrTextNull(id))
            {
                shouldForceUserReload = true;
            }
            this._id = BingoPop.Instance.authenticator.credential.UserId;

            if (shouldForceUserReload)
            {
                ForceUserReload();
            }
        }
    }

    /// <summary>
    /// With no view stack, no current view, or the loading screen showing, it reloads at once and
    /// returns null, so callers must allow a null result. Otherwise it shows an always-on-top
    /// welcome-back window and resets the crash-related prefs.
    /// </summary>
    public static GenericWindowView ForceUserReload()
    {
        AnalyticsLogger.Create(BingoPop.LoadingEventType, "ForceUserReload").Send();
        
        if (BingoPop.Instance.viewStackController == null
            || BingoPop.Instance.viewStackController.CurrentView == null
            || BingoPop.Instance.viewStackController.CurrentView.gameSceneID == GameSceneState.LoadingScreen)
        {
            BingoPop.Instance.ReloadUserData();
            return null;
        }
        
        GenericWindowView genericWindowView = GenericWindowView.InstantiateGenericWindowView("Great to see you again!\n\nWe need to take a moment to retrieve your progress.",
            ViewDescriptionHelper.GetView("UserIDChanged"),
            "Sprites/Icons/iconFaceBigSmile",
            hideClose: false,
            hideBG: true,
            confirmLabelText: "BP#Ok",
            closeLabelText: null,
            parentCanvas: null,
            parentPanel: null,
            prefabPath: "Prefabs/Dialogs/GenericWindowView",
            addClickSound: false,
            backgroundColor: null);
        // Confirming does not close the window by itself; the BDUserIDChanged component added
        // below is what reacts to the confirm button.
        genericWindowView.SetAutoCloseOnConfirm(false);
        genericWindowView.SetTitle("Welcome Back!", true);
        genericWindowView.AddConfirmButtonComponent<BDUserIDChanged>();
        genericWindowView.SetAlwaysOnTop();
        genericWindowView.Show();
        
        BingoPop.ResetCrashPlayerPrefs();
        return genericWindowView;

    }


    /// <summary>
    /// Uses the same layout and confirm component as ForceUserReload. It always shows a window,
    /// with no loading-screen shortcut, no always-on-top, and no reset of crash prefs.
    /// </summary>
    public static GenericWindowView ShowContentUpdateNeeded()
    {
        AnalyticsLogger.Create(BingoPop.LoadingEventType, "ContentUpdateNeeded").Send();
        GenericWindowView genericWindowView = GenericWindowView.InstantiateGenericWindowView("We've found some new content for you!\n\nMay we take a moment to grab it for you now?",
            ViewDescriptionHelper.GetView("UserIDChanged"),
            "Sprites/Icons/iconFaceBigSmile",
            hideClose: false,
            hideBG: true,
            confirmLabelText: "BP#YES!",
            closeLabelText: null,
            parentCanvas: null,
            parentPanel: null,
            prefabPath: "Prefabs/Dialogs/GenericWindowView",
            addClickSound: false,
            backgroundColor: null);
        genericWindowView.SetAutoCloseOnConfirm(false);
        genericWindowView.SetTitle("New Content!", true);
        genericWindowView.AddConfirmButtonComponent<BDUserIDChanged>();
        genericWindowView.Show();
        return genericWindowView;
    }

    /// <summary>
    /// Any authenticated status sends census info. The Facebook work runs only on the change into
    /// FacebookAuthenticated, so a repeated notification with the same status does not fetch the
    /// profile again.
    /// </summary>
    private void OnAuthStatusChange(object sender, object key, Authenticator.AuthenticationStatus value, Authenticator.AuthenticationStatus oldValue)
    {
        if (value != Authenticator.AuthenticationStatus.NotAuthenticated)
        {
            ReportCensusInfo();
        }
        if(value == Authenticator.AuthenticationStatus.FacebookAuthenticated && oldValue != Authenticator.AuthenticationStatus.FacebookAuthenticated)
        {
            facebookId = Authenticator.facebookId;

            BingoPop.Instance.facebookGraph.GetMyUserData("first_name,last_name,email,gender,name,timezone,id,currency,locale,age_range,devices", (FacebookUserInfo userInfo) =>
            {
                // Only non-empty profile fields are added, so missing ones are left out of the
                // request rather than sent as empty strings.
                Dictionary<string, string> facebookInfo = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(userInfo.firstName))
                {
                    facebookInfo.Add("fb_first_name", userInfo.firstName);
                }
                if (!string.IsNullOrEmpty(userInfo.lastName))
                {
                    facebookInfo.Add("fb_last_name", userInfo.lastName);
                }
                if (!string.IsNullOrEmpty(userInfo.name))
                {
                    facebookInfo.Add("fb_name", userInfo.name);
                }
                if (!string.IsNullOrEmpty(userInfo.gender))
                {
                    facebookInfo.Add("fb_gender", userInfo.gender);
                }
                if (!string.IsNullOrEmpty(userInfo.id))
                {
                    facebookInfo.Add("fb_id", userInfo.id);
                }
                if (!string.IsNullOrEmpty(userInfo.locale))
                {
                    facebookInfo.Add("fb_locale", userInfo.locale);
                }
                if (!string.IsNullOrEmpty(userInfo.ageRangeMin))
                {
                    facebookInfo.Add("fb_age_range_min", userInfo.ageRangeMin);
                }
                if (!string.IsNullOrEmpty(userInfo.ageRangeMax))
                {
                    facebookInfo.Add("fb_age_range_max", userInfo.ageRangeMax);
                }
                if (!string.IsNullOrEmpty(userInfo.email))
                {
                    facebookInfo.Add("fb_email", userInfo.email);
                }
                if (!string.IsNullOrEmpty(userInfo.timezone))
                {
                    facebookInfo.Add("fb_timezone", userInfo.timezone);
                }
                // Each device adds a presence flag with value "1". The ContainsKey checks turn two
                // devices with the same OS or hardware into one key instead of a duplicate Add.
                if (userInfo.devices != null && userInfo.devices.Count > 0)
                {
                    foreach (Dictionary<string, object> device in userInfo.devices)
                    {
                        if (device.ContainsKeyAndValueNotNull("os"))
                        {
                            string key = "fb_owned_device_" + device["os"].ToString();
                            if (!facebookInfo.ContainsKey(key))
                            {
                                facebookInfo.Add(key, "1");
                            }
                        }
                        if (device.ContainsKeyAndValueNotNull("hardware"))
                        {
                            // If the hardware text does not parse, data stays 0 and the key
                            // becomes "fb_owned_0"; "7" gives "fb_owned_7".
                            float data = 0.0f;
                            float.TryParse((string)device["hardware"], out data);
                            string key = "fb_owned_" + data;
                            if (!facebookInfo.ContainsKey(key))
                            {
                                facebookInfo.Add(key, "1");
                            }
                        }
                    }
                }

                // Copied into an object-valued dictionary and nested under "info" so it has the
                // same shape ReportCensusInfo posts to the CensusInfo endpoint. No callbacks are
                // passed.
                Dictionary<string, object> info = new Dictionary<string, object>();
                foreach (var kvp in facebookInfo)
                {
                    info.Add(kvp.Key, kvp.Value);
                }
                Dictionary<string, object> args = new Dictionary<string, object>();
                args.Add("info", info);
                VelrilixWeb.MakeRequest(BingoPop.Instance.userController.Endpoints.CensusInfo, VelrilixRequestType.POST, args, null, null, null, null, null, false);
            });

            // Runs alongside the profile request; whichever returns first, facebookUserData
            // changes only in this callback.
            BingoPop.Instance.facebookGraph.GetUserData(Authenticator.facebookId, (FacebookUserData data) =>
            {
                this.facebookUserData = data;
            });
        }
    }

    /// <summary>
    /// GET with no arguments. The success callback treats the response json as a dictionary; the
    /// failure handler is null, so a failed request leaves dailyBonusData as it was.
    /// </summary>
    public void RefreshDailyBonus()
    {
        VelrilixWeb.MakeRequest(Endpoints.QueryDailyBonusData, VelrilixRequestType.GET, new Dictionary<string, object>(),
            (VelrilixRequest request) =>
            {
                this.dailyBonusData.ParseUserJSON((Dictionary<string, object>)request.json);
            },
            null);
    }

    /// <summary>
    /// Queries only when the free scratchers event exists and is active. It is called from the
    /// events query's success callback, so event data is loaded by then.
    /// </summary>
    public void RefreshFreeScratchers()
    {
        EventData ev = events.GetEvent(FreeScratchersData.eventName);
        if (ev != null && ev.IsActive())
        {
            VelrilixWeb.MakeRequest(Endpoints.NetworkData.QueryFreeScratchers, VelrilixRequestType.GET, new Dictionary<string, object>(),
                (VelrilixRequest request) =>
                {
                    this.freeScratchersData.ParseFreeScratchersData((Dictionary<string, object>)request.json);
                },
                null);
        }
    }

    /// <summary>
    /// The record must contain "id", "endpoints" and "alerts", since those are read with the
    /// indexer. An id that differs from the authenticated one is logged, but parsing still goes on.
    /// </summary>
    public void ParseUserJSON(Dictionary<string, object> node)
    {
        string userId = Convert.ToString(node["id"]);
        string authenticatedId = BingoPop.Instance.authenticator.credential.UserId;
        if (userId != authenticatedId)
        {
            Debug.LogError("Invalid User data returned, authenticated ID [" + authenticatedId + "] does not match UserJSON Id [" + userId + "]");
        }

        if (node.ContainsKey("created_at"))
        {
            this.CreatedAt = (string)node["created_at"];
        }

        // Endpoints are parsed before PrepareNetworkData at the end, so the data objects get
        // reconfigured with the new URLs.
        this.Endpoints.ParseEndpoints((Dictionary<string, object>)node["endpoints"]);
        this.dailyBonusData.ParseUserJSON(node);

        this.Alerts = Alert.ParseAlerts((List<object>)node["alerts"]);

        // Replaced even when "announcements" is missing, which leaves an empty controller.
        this.announcements = new AnnouncementController();
        if (node.ContainsKeyAndValueNotNull("announcements"))
        {
            this.announcements.ParseServerAnnouncements((List<object>)node["announcements"]);
        }

        if (node.ContainsKeyAndValueNotNull("show_interstitials"))
        {
            this.shouldShowInterstitial = Convert.ToBoolean(node["show_interstitials"]);
        }

        if (node.ContainsKeyAndValueNotNull("facebook_access_token"))
        {
            this.facebookAccessToken = node["facebook_access_token"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("tutorial_state"))
        {
            // Only these three states mark the tutorial complete and remove the arrows; any other
            // value leaves tutorial state unchanged.
            if( node["tutorial_state"].ToString() == TutorialController.State.Complete ||
                node["tutorial_state"].ToString() == TutorialController.State.UnityComplete ||
                node["tutorial_state"].ToString() == TutorialController.State.ClickedLobbySwitch )
            {
                BingoPop.Instance.tutorialController.SetHasCompletedTutorial(node["tutorial_state"].ToString());
                BingoPop.Instance.tutorialController.RemoveArrows(TutorialController.TutorialStep.ClickedJakesShakes);
            }
        }

        if (node.ContainsKeyAndValueNotNull("culture_funnel"))
        {
            BingoPop.Instance.localizationManager.SetCultureFunnelEndpoint(node["culture_funnel"].ToString());
        }

        // Checked with ContainsKey only, so a present value must be non-null and its text must be
        // an integer for int.Parse.
        if (node.ContainsKey("inventory_version"))
        {
            Inventory.ServerInventoryVersion = int.Parse(node["inventory_version"].ToString());
        }

        // Done last so the data objects pick up both the new endpoints and the current tag.
        this.PrepareNetworkData();
    }

    public string GetTag()
    {
        // Only null falls back to OfflineUserId; an empty id is returned as it is.
        string tag = id ?? UserController.OfflineUserId ;
        return tag;
    }

    /// <summary>
    /// Each Configure gets its field by ref plus one endpoint; the ND types also get the user tag,
    /// the BP types do not. This runs from LoadContent and after every ParseUserJSON, so the data
    /// objects always follow the latest endpoints.
    /// </summary>
    private void PrepareNetworkData()
    {
        string tag = this.GetTag();
        NDDynamicLimitedOffer.Configure(ref this.limitedOffers, tag, this.Endpoints.NetworkData.QueryDynamicOffers);
        NDLocalModifiers.Configure(ref this.localModifier, tag, this.Endpoints.NetworkData.QueryLocalModifiers);
        NDFeatures.Configure(ref this.features, tag, this.Endpoints.NetworkData.QueryFeatures);
        NDModes.Configure(ref this.modes, tag, this.Endpoints.NetworkData.QueryModes);
        NDRewardGroups.Configure(ref this.rewardGroups, tag, this.Endpoints.NetworkData.QueryRewardGroups);
        NDStages.Configure(ref this.stages, tag, this.Endpoints.NetworkData.QueryStages);
        NDBotTiming.Configure(ref this.botTiming, tag, this.Endpoints.NetworkData.QueryBotTiming);
        NDLevelRequirements.Configure(ref this.levelRequirements, tag, this.Endpoints.NetworkData.QueryLevelRequirements);
        NDLevelBonuses.Configure(ref this.levelBonuses, tag, this.Endpoints.NetworkData.QueryLevelBonuses);
        NDEvents.Configure(ref this.events, tag, this.Endpoints.NetworkData.QueryEvents);
        NDCollections.Configure(ref this.collections, tag, this.Endpoints.NetworkData.QueryCollections);
        NDThemes.Configure(ref this.themes, tag, this.Endpoints.NetworkData.QueryThemes);
        NDFacebookShareImages.Configure(ref this.facebookShareImages, tag, this.Endpoints.NetworkData.QueryFacebookShareImages);
        NDDecorators.Configure(ref this.decorators, tag, this.Endpoints.NetworkData.QueryDecorators);
        NDGameSettings.Configure(ref this.gameSettings, tag, this.Endpoints.NetworkData.QueryGameSettings);
        NDPurchaseScales.Configure(ref this.purchaseScales, tag, this.Endpoints.NetworkData.QueryPurchaseScales);
        NDSimpleBotTimings.Configure(ref this.offlineBotTiming, tag, this.Endpoints.NetworkData.QueryOfflineBotTiming);
        NDCherryConverter.Configure(ref this.cherryConverter, tag, this.Endpoints.NetworkData.QueryCherryConverter);
        NDRewardDistributors.Configure(ref this.rewardDistributors, tag, this.Endpoints.NetworkData.QueryRewardDistributors);
        NDRiggedGames.Configure(ref this.riggedGames, tag, this.Endpoints.NetworkData.QueryRiggedGames);
        NDJackpotEvents.Configure(ref this.jackpotEvents, tag, this.Endpoints.NetworkData.QueryJackpotEvents);
        NDSlotMachines.Configure(ref this.slotMachines, tag, this.Endpoints.NetworkData.QuerySlotMachines);

        NDRecipes.Configure(ref recipes, tag, this.Endpoints.NetworkData.QueryRecipes);
        BPGifting.Configure(ref gifting, this.Endpoints.Gifting.Received, this.Endpoints.Gifting.Sent, this.Endpoints.Gifting.Reward);
        BPStore.Configure(ref store, this.Endpoints.NetworkData.QueryStore);
        BPStageLeaderboards.Configure(ref this.stageLeaderboards, this.Endpoints.StageLeaderboards);
        BPLeaderboards.Configure(ref this.leaderboards, this.Endpoints.Leaderboards);

        // The payment validator URL is set from ValidateReceipt only when a payments endpoint is
        // known.
        if (this.Endpoints.Payments != null)
        {
            string endpoint = null;
            if (!VelrilixSettings.BuildPlatformAmazon)
            {
                endpoint = this.Endpoints.Payments + "/google_play";
            }
            else
            {
                endpoint = this.Endpoints.Payments + "/amazon";
            }
            BPPaymentValidator paymentValidator = BingoPop.Instance.purchaseController.GetPaymentValidator() as BPPaymentValidator;
            paymentValidator.SetPaymentValidationURL(this.Endpoints.ValidateReceipt);
        }
    }

    /// <summary>
    /// Only TrackQuery raises totalQueriesFired, so it keeps growing across syncs, while
    /// activeQueryCount falls as tracked queries finish.
    /// </summary>
    private int totalQueriesFired = 0;
    private int activeQueryCount = 0;
    private float queryStartTime;

    /// <summary>
    /// Returns 1 - active/fired. Example: 10 fired with 4 pending gives 0.6. Before any tracked
    /// query it returns 0.
    /// </summary>
    public float GetNetworkSyncProgress()
    {
        if (this.totalQueriesFired > 0)
        {
            return 1.0f - ((float)this.activeQueryCount / (float)this.totalQueriesFired);
        }
        return 0.0f;
    }

    private void TrackQuery()
    {
        this.totalQueriesFired += 1;
        this.activeQueryCount += 1;
    }

    /// <summary>
    /// Kept after it fires, so any later OnQueryCompleted that finds no pending queries calls it
    /// again.
    /// </summary>
    private Action OnDataUpdateCompleteCB;
    /// <summary>
    /// Records the start time that Update's timeout measures from. Clearing the stale flag always
    /// applies, and the profiler timer started here is stopped in OnQueryCompleted.
    /// </summary>
    public void UpdateNetworkData(Action onDataUpdateComplete)
    {
        OnDataUpdateCompleteCB = onDataUpdateComplete;
        this.queryStartTime = UnityEngine.Time.realtimeSinceStartup;
        UserDataStale = false;

        VelrilixProfiler.StartTimer("UpdateNetworkData");
        QueryStandardRoute();
    }

    /// <summary>
    /// The first group only counts a query when QueryServer returns true; those are the ones whose
    /// completion ends the sync. The second group is not counted, and its failures only raise the
    /// stale flag and log.
    /// </summary>
    private void QueryStandardRoute()
    {
        // Network Data
        if (this.Inventory.FetchInventory(OnFetchInventoryCompleted))
        {
            TrackQuery();
        }
        if (this.collections.QueryServer(OnQueryCompleted))
        {
            TrackQuery();
        }
        if (this.rewardGroups.QueryServer(OnQueryCompleted))
        {
            TrackQuery();
        }
        if (this.features.QueryServer(OnQueryCompleted))
        {
            TrackQuery();
        }
        if (this.modes.QueryServer(OnQueryCompleted))
        {
            TrackQuery();
        }
        // Jackpot events are queried only after the stage query finishes, whether it succeeded or
        // not, and before that completion is counted.
        if (this.stages.QueryServer((bool success) =>
        {
            this.QueryJackpots();
            this.OnQueryCompleted(success);
        }))
        {
            TrackQuery();
        }
        if (this.levelRequirements.QueryServer(OnQueryCompleted))
        {
            TrackQuery();
        }
        if (this.slotMachines.QueryServer(OnQueryCompleted))
        {
            TrackQuery();
        }
        if (this.gameSettings.QueryServer(OnQueryCompleted))
        {
            TrackQuery();
        }
        if (this.purchaseScales.QueryServer(OnQueryCompleted))
        {
            TrackQuery();
        }

        // Since there may not have been any queries, we need to handle the completion here
        if (this.activeQueryCount <= 0)
        {
            this.OnQueryCompleted(false);
        }

        // Queried with no callback, so a failure here never touches the stale flag. The same holds
        // for cherryConverter, themes and received gifts below.
        this.localModifier.QueryServer();

        this.limitedOffers.QueryServer((bool success) =>
        {
            if (!success)
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:limitedOffers Query Failed");
            }
        });

        this.botTiming.QueryServer((bool success) =>
        {
            if (!success)
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:botTiming Query Failed");
            }
        });

        this.levelBonuses.QueryServer((bool success) =>
        {
            if (!success)
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:levelBonuses Query Failed");
            }
        });

        this.facebookShareImages.QueryServer((bool success) =>
        {
            if (!success)
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:FacebookShareImages Query Failed");
            }
        });

        this.decorators.QueryServer((bool success) =>
        {
            if (!success)
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:Decorators Query Failed");
            }
        });

        this.cherryConverter.QueryServer();
        this.rewardDistributors.QueryServer((bool success) =>
        {
            if (!success) 
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:Reward Distributors Query Failed");
            }
        });

        this.riggedGames.QueryServer((bool success) =>
        {
            if (!success)
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:Rigged Games Query Failed");
            }
        });

        this.offlineBotTiming.QueryServer((bool success) =>
        {
            if (!success)
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:Offline Bot Query Failed");
            }
        });

        this.recipes.QueryServer((bool success) => 
        {
            if (!success) 
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:Recipes Query Failed");
            }
        });

        // A successful events load is what triggers RefreshFreeScratchers, which needs the event
        // data.
        this.events.QueryServer((bool success) => 
        {
            if (!success) 
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:Events Query Failed");
            }
            else
            {
                RefreshFreeScratchers();
            }
        });

        this.themes.QueryServer();

        this.gifting.QueryReceivedGifts();

        // Also asks the store to query purchases, through the named queryPurchases argument.
        this.store.QueryServer((bool success) => 
        {
            if (!success)
            {
                this.UserDataStale = true;
                Debug.LogError("QueryStandardRoute:Store Query Failed");
            }
        }, queryPurchases: true);
    }

    /// <summary>
    /// Hands the result to jackpotEvents before counting it, so jackpot data is in place when the
    /// sync may complete.
    /// </summary>
    public void JackpotQueryOnComplete(bool success)
    {
        jackpotEvents.HandleOnQueryComplete(success);
        this.OnQueryCompleted(success);
    }

    /// <summary>
    /// The bool result is not used, and this query is never passed to TrackQuery. Its completion
    /// still goes through OnQueryCompleted, whose decrement stops at zero.
    /// </summary>
    public void QueryJackpots()
    {
        if (this.jackpotEvents.QueryServer(JackpotQueryOnComplete))
        {
        }
    }

    // bool success - whether the handler is succeeded or failed
    private void OnQueryCompleted(bool success)
    {
        // A failure only asks for the stale flag, so with the rate limit it may be skipped.
        if(!success)
        {
            Debug.LogError("SOME QUERY FAILED!");
            UserDataStale = true;
        }

        // Guarded so completions that were never counted cannot push the count below zero.
        if (this.activeQueryCount > 0)
        {
            this.activeQueryCount -= 1;
        }

        // Example: three tracked queries finish, taking the count 3, 2, 1, 0; the callback runs
        // and the profiler timer stops on the last one.
        if (this.activeQueryCount <= 0 && OnDataUpdateCompleteCB != null)
        {
            OnDataUpdateCompleteCB();
            VelrilixProfiler.StopTimer("UpdateNetworkData");
        }
    }

    /// <summary>
    /// A failed fetch is retried without calling TrackQuery again, so its counted slot stays open
    /// until a success completes it. Example: retry count 3 goes to 2 and retries, then 1 and
    /// retries, then 0 and forces a logout, and that slot is never completed here.
    /// </summary>
    private void OnFetchInventoryCompleted(bool success)
    {
        if (!success)
        {
            _fetchInventoryRetryCount--;
            if(_fetchInventoryRetryCount > 0)
            {
                this.Inventory.FetchInventory(OnFetchInventoryCompleted);
            }
            else
            {
                BingoPop.Instance.updatesController.ShowForcedLogout(LogNames.FetchInventoryBlocked, UpdatesController.inventoryBlockedMessage);
            }
        }
        else
        {
            this.OnQueryCompleted(success);
        }
    }

    /// <summary>
    /// Seconds of realtimeSinceStartup measured from queryStartTime, set in UpdateNetworkData.
    /// </summary>
    private float maxQueryWaitTime = 30;
    
    /// <summary>
    /// When a sync has been pending longer than maxQueryWaitTime, the remaining queries are
    /// reported as failures, the count is forced to zero and the stored callback is called. After
    /// that, each frame updates the events, inventory and jackpot data objects that exist.
    /// </summary>
    public override void Update()
    {
        if (this.activeQueryCount > 0)
        {
            float timeInQuery = UnityEngine.Time.realtimeSinceStartup - this.queryStartTime;
            if (timeInQuery > this.maxQueryWaitTime)
            {
                for (int i = 0; i < this.activeQueryCount; i++)
                {
                    this.OnQueryCompleted(false);
                }
                this.activeQueryCount = 0;

                if (OnDataUpdateCompleteCB != null)
                {
                    OnDataUpdateCompleteCB();
                }
            }
        }

        if (this.events != null)
        {
            this.events.Update();
        }
        if (this.Inventory != null)
        {
            this.Inventory.Update();
        }

        if (this.jackpotEvents != null)
        {
            this.jackpotEvents.Update();
        }
    }
    
    /// <summary>
    /// Platform and screen type are fixed values. id may be null, and level is read live from the
    /// inventory.
    /// </summary>
    public Dictionary<string, object> GetUserData()
    {

        Dictionary<string, object> args = new Dictionary<string, object>()
        {
            {"id", id},
            {"platform", "android"},
            {"app_version", VelrilixSettings.BuildVersion},
            {"level", this.Level},
            {"unity_version", Application.unityVersion},
            {"culture_code", BingoPop.Instance.localizationManager.CurrentCulture()},
            {"screen_type", "medium"}
        };
        return args;
    }

    /// <summary>
    /// Sends only the game locale, nested under "info". It is skipped when the CensusInfo endpoint
    /// is empty, and runs without callbacks.
    /// </summary>
    public void ReportCensusInfo()
    {
        Dictionary<string, object> censusInfo = new Dictionary<string, object>();
        censusInfo.Add("game_locale", BingoPop.Instance.localizationManager.CurrentCulture());
        
        if (!BingoPop.Instance.userController.Endpoints.CensusInfo.IsNullOrEmpty())
        {
            string url = BingoPop.Instance.userController.Endpoints.CensusInfo;
            VelrilixRequestType method = VelrilixRequestType.POST;
            Dictionary<string, object> body = new Dictionary<string, object>(); // Body
            body.Add("info", censusInfo);
            VelrilixWeb.MakeRequest(url, method, body, null, null, null, null, null,  false);
        }
    }

    //Get the current user's style controller for dauber
    public DauberStyle GetDauberStyle()
    {
        // Looks up the style named by the inventory's active dauber, passing true as the lookup's
        // second argument.
        return BingoPop.Instance.dauberController.GetStyleByName(this.GetActiveDauber(), true);
    }

    public string GetActiveDauber()
    {
        return this.Inventory.ActiveDauber;
    }

    public string GetDaubSoundPath()
    {
        DauberStyle dauberStyle = this.GetDauberStyle();
        // Random.Range with int bounds excludes the upper one, so with 3 sounds the index is 0, 1
        // or 2; the style needs at least one sound.
        return dauberStyle.sounds[UnityEngine.Random.Range(0, dauberStyle.sounds.Count)];
    }
    
    /// <summary>
    /// Adds up quantities per item across the group's rewards, optionally scaling each one and
    /// rounding with Mathf.RoundToInt, which rounds halves to even. Example: 100 coins at scale 1.5
    /// gives 150, and a second 50-coin entry makes 200; 5 at scale 0.5 gives 2.5, rounded to 2.
    /// </summary>
    public bool GiveUserRewards(string rewardGroupName, string event_name, string source_sink, string transactionID = "", bool bAllowPurchaseScaling = true)
    {
        Dictionary<string, int> rewardItems = new Dictionary<string, int>();
        RewardGroupData rewardGroupData = this.rewardGroups.GetRewardGroup(rewardGroupName);
       
        foreach (RewardData rewardData in rewardGroupData.Rewards)
        {
            int currentQuantity = rewardData.GetQuantity();
            if (bAllowPurchaseScaling)
            {
                currentQuantity = Mathf.RoundToInt(currentQuantity * this.purchaseScales.GetPurchaseScaleForItem(rewardData.ItemName));
            }

            if (!rewardItems.ContainsKey(rewardData.ItemName))
            {
                rewardItems.Add(rewardData.ItemName, 0);
            }
            rewardItems[rewardData.ItemName] += currentQuantity;
        }

        if (!string.IsNullOrEmpty(transactionID))
        {
            // The transaction id is added to the matching currency event, found or created, before
            // the inventory transaction runs.
            AnalyticsEventLog eventLog = AnalyticsLogger.FindOrCreate("currency_transaction", event_name);
            eventLog.EventData("transaction_id", transactionID);
        }
        // All items go to the inventory in one batched transaction under the given event and
        // source.
        this.Inventory.Transaction(rewardItems, event_name, source_sink);

        InventoryItem purchaseMetaData = this.Inventory.FindOrCreate("purchase_meta_data");
        String claimedPurchases = String.Empty;
        if ( purchaseMetaData.ContainsKey("claimed_purchases") )
        {
            claimedPurchases = purchaseMetaData["claimed_purchases"].ToString();
        }
        // Appended as a comma-ended list in the inventory trait: "a," with transaction "b" becomes
        // "a,b,".
        claimedPurchases += transactionID + ",";
        this.Inventory.SetItemTrait("purchase_meta_data", "claimed_purchases", claimedPurchases);

        // Every animation starts at the main camera's x and y with z set to -1.
        Vector3 rewardStartPosition = Camera.main.transform.position;
        Vector3 rewardStartPositionForWallet = new Vector3(rewardStartPosition.x, rewardStartPosition.y, -1);
        foreach (var item in rewardItems.Keys)
        {
            // Each item's animation is wrapped in its own try, so one failing animation does not
            // stop the others, and the method still returns true.
            try
            {
                BingoPop.Instance.rewardWalletController.AnimateToRewardWallet(item, rewardItems[item], rewardStartPositionForWallet, true);
            }
            catch(Exception e)
            {
                Debug.LogError("IF YOU SEE THIS THEN I SUCK AND NEED HELP");
            }
        }
        return true;
    }

    /// <summary>
    /// Items the catalogue marks with a true "skip_inventory" are skipped, and only entries of type
    /// "inventory" change anything. Quantity entries pass their amount straight to a transaction.
    /// KeepLargest only tops up: owning 3 with a target of 10 adds 7, and owning 12 adds nothing.
    /// </summary>
    public void ApplyReward(ContextualGameRewardData gameRewardData, string event_name, string source_sink)
    {
        foreach (var data in gameRewardData.bundle)
        {
            Item gameItem = BingoPop.Instance.itemCatalogue.GetItem(data.item);
            if (gameItem != null && gameItem.ContainsKey("skip_inventory"))
            {
                bool shouldSkipInventory = Convert.ToBoolean(gameItem["skip_inventory"]);
                if (shouldSkipInventory == true)
                {
                    // This item is specifically programmed to be axed from the list for display only
                    continue;
                }
            }

            if (data.type == "inventory")
            {
                if (data.quantityType == ContextualGameRewardDataElement.RewardQuantityType.Quantity)
                {
                    if (data.quantity > 0)
                    {
                        Inventory.Transaction(data.item, Convert.ToInt32(data.quantity), event_name, source_sink);
                    }
                    else
                    {
                        Inventory.Transaction(data.item, Convert.ToInt32(data.quantity), event_name, source_sink);
                    }
                }
                else if (data.quantityType == ContextualGameRewardDataElement.RewardQuantityType.KeepLargest)
                {
                    int quantityOfItem = Inventory.QuantityOfItem(data.item);
                    if (quantityOfItem < data.quantity)
                    {
                        Inventory.Transaction(data.item, Convert.ToInt32(data.quantity - quantityOfItem), event_name, source_sink);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Must only be called while a cache exists. Clearing the field makes the next download create
    /// a new cache object.
    /// </summary>
    public void DestroyAnnouncementCache()
    {
        GameObject.Destroy(this.announcementsCache.gameObject);
        this.announcementsCache = null;
    }

    /// <summary>
    /// Returns before any cache object is created when there are no active announcements. Otherwise
    /// each image is downloaded with no completion callback.
    /// </summary>
    public void CacheAnnouncementImages()
    {
        List<Announcement> announcements = this.announcements.ActiveAnnouncements();
        if (announcements.Count == 0)
        {
            return;
        }

        foreach (var announcement in announcements)
        {
            DownloadAnnouncementImage(announcement, null);
        }
    }

    public void DownloadAnnouncementImage(Announcement announcement, Action<bool> onComplete)
    {
        // The cache object is created on first use and kept across scene loads through
        // PersistThroughScenes; later calls reuse it.
        if (this.announcementsCache == null)
        {
            var cacheObject = new GameObject();
            cacheObject.AddComponent<PersistThroughScenes>();
            this.announcementsCache = cacheObject.AddComponent<BPImageCacher>();
        }

        // onComplete is passed through unchanged and may be null, as CacheAnnouncementImages
        // passes.
        announcementsCache.DownloadImage(announcement.ImageUrl, onComplete);
    }
}
