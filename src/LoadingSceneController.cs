/*
 * Runs the loading screen. It assigns and stores per-player settings, logs those assignments once,
 * signs in and refreshes user data, and drives a progress bar with a tip carousel until the next
 * scene can open. Awake settles two randomized settings, the deck-cycle count and the daily bonus
 * interval, on first run and keeps them in PlayerPrefs. It then loads every tunable multiplier
 * from there. Once the transition-in completes, the controller logs in if needed and requests user
 * data. Update then moves the bar through three phases and decides when TransitionToNextScene
 * opens the tutorial flow, announcements or the lobby. minUpdateCounts makes sure at least 15
 * frames pass before any scene change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoadingSceneController : GenericSceneController
{
	public static string sceneName = "LoadingView";
	private const float TipAnimationDuration = 0.3f;
	private const float TipInterval = 5;
	private const string TipPrefab = "Prefabs/GameView/TipView";
	public BPText LoadingText;
	public BPText LoadingPercentage;
	public UnityEngine.UI.Image loadingBar;
	public GameObject TipContainer;
	public GameObject OwlObject;
	public GameObject DownloadObject;
	TipView tipView;
	private float currentTimeTime;
   	/// <summary>
   	/// Seconds left in the final bar fill; values above zero mean the countdown to the next scene
   	/// is running.
   	/// </summary>
   	private float timeToTransition;
	
	List<TipData> availableTips	= new List<TipData>();

	float totalTransitionTime = 1.0f;
    bool loadingLobby = false;
    bool bDownloadVisible = false;
    string lastLoadingText = string.Empty;

    float owlBobbing = 0.0f;

	/// <summary>
	/// Frame countdown that OnEnable resets to 15 and Update decrements. Scene changes wait until
	/// it reaches zero.
	/// </summary>
	long minUpdateCounts = 15;

	/// <summary>
	/// Largest package request count seen so far. It starts at -1 so the first real count always
	/// replaces it, and it never shrinks, which keeps the download progress baseline steady.
	/// </summary>
	int packageStartCount = -1;

    void Awake()
    {
		gameSceneID = UserController.GameSceneState.LoadingScreen;
		showSuggestedUpdatePopupOnLoad = true;

        // Starting above TipInterval (5) makes the first Update show a tip at once.
        currentTimeTime = 10.0f;
        timeToTransition = 0.0f;
        lastLoadingText = string.Empty;
        loadingBar.fillAmount = 0.0f;
        ResetAvailableTips();
		if( LoadingPercentage != null )
		{
			LoadingPercentage.SetText( string.Empty );
		}
        // Setting the flag to true first keeps ToggleDownloadImage(false) from returning early, so
        // the owl is shown and the download image hidden at start.
        bDownloadVisible = true;
        ToggleDownloadImage(false);

        if (!PlayerPrefs.HasKey("hintTime"))
        {
            PlayerPrefs.SetFloat("hintTime", SolitaireConfigValues.hintTime);
        }

        // The deck-cycle assignment happens only when nothing is stored yet, and the stored result
        // keeps it fixed on later launches.
        if (!PlayerPrefs.HasKey("maxDeckCycles"))
        {
            //users who already have an xp score do not get infinite decks
            //users with no xp will have a 50% chance to be infinite deck and a 50% chance to be single deck regardless of their device id
            if (Singleton<BingoPop>.Instance.userController.Xp > 0)
            {
                SolitaireConfigValues.maxDeckCycles = 0;
            }
            else
            {
                // Range(0, 2) returns 0 or 1. A 1 gives 0 deck cycles, and a 0 gives
                // infiniteDeckFlipCount.
                if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    SolitaireConfigValues.maxDeckCycles = 0;
                }
                else
                {
                    SolitaireConfigValues.maxDeckCycles = SolitaireConfigValues.infiniteDeckFlipCount;
                }
            }

            PlayerPrefs.SetInt("maxDeckCycles", SolitaireConfigValues.maxDeckCycles);
        }

        // Called for its side effect of assigning and loading dailyBonusInterval before
        // LogABTestAssignments reads it; the return value is not used.
        LoadingSceneController.GetDailyBonusIntervalInHours();

        // Stored PlayerPrefs values override the current SolitaireConfigValues, which act only as
        // defaults. Booleans are stored as 0/1 integers.
        SolitaireConfigValues.hintTime = PlayerPrefs.GetFloat("hintTime", SolitaireConfigValues.hintTime);
        SolitaireConfigValues.ShowCardAnimations = System.Convert.ToBoolean(PlayerPrefs.GetInt("ShowCardAnimations", System.Convert.ToInt32(SolitaireConfigValues.ShowCardAnimations)));
        SolitaireConfigValues.rightHandedMode = System.Convert.ToBoolean(PlayerPrefs.GetInt("rightHandedMode", System.Convert.ToInt32(SolitaireConfigValues.rightHandedMode)));        
        SolitaireConfigValues.maxDeckCycles = PlayerPrefs.GetInt("maxDeckCycles", System.Convert.ToInt32(SolitaireConfigValues.maxDeckCycles));
        SolitaireConfigValues.resetPowerupsMultiplier = PlayerPrefs.GetFloat("resetPowerupsMultiplier", SolitaireConfigValues.resetPowerupsMultiplier);
        SolitaireConfigValues.xpBonusMultiplier = PlayerPrefs.GetFloat("xpBonusMultiplier", SolitaireConfigValues.xpBonusMultiplier);
        SolitaireConfigValues.xpForFinishingGameMultiplier = PlayerPrefs.GetFloat("xpForFinishingGameMultiplier", SolitaireConfigValues.xpForFinishingGameMultiplier);
        SolitaireConfigValues.puzzleAwardMultiplier = PlayerPrefs.GetFloat("puzzleAwardMultiplier", SolitaireConfigValues.puzzleAwardMultiplier);
        SolitaireConfigValues.collectiblesCountPerCardMultiplier = PlayerPrefs.GetFloat("collectiblesCountPerCardMultiplier", SolitaireConfigValues.collectiblesCountPerCardMultiplier);
        

        // Scoring multipliers depend on the deck mode. Infinite flipping defaults to 0.02
        // foundation and 0.01 cherry, and the other mode defaults to 0.045 and 0.1, each under its
        // own key.
        if (SolitaireConfigValues.maxDeckCycles >= SolitaireConfigValues.infiniteDeckFlipCount)
        {
            SolitaireConfigValues.cardOnFoundationMultiplier = PlayerPrefs.GetFloat("cardOnFoundationMultiplierInfiniteDeckFlip", 0.02f);
            SolitaireConfigValues.cherryBonusMultiplier = PlayerPrefs.GetFloat("cherryBonusMultiplierInfiniteDeckFlip", 0.01f);
        }
        else
        {
            SolitaireConfigValues.cardOnFoundationMultiplier = PlayerPrefs.GetFloat("cardOnFoundationMultiplierNoDeckFlip", 0.045f);
            SolitaireConfigValues.cherryBonusMultiplier = PlayerPrefs.GetFloat("cherryBonusMultiplierNoDeckFlip", 0.1f);
        }

        LogABTestAssignments();
	}

    public void LogABTestAssignments()
    {
        string userId = string.Empty;
        // A null id falls back to the same key suffix as an empty id.
        if (Singleton<BingoPop>.Instance.userController.id != null)
        {
            userId = Singleton<BingoPop>.Instance.userController.id;
        }


        // The per-user flag is stored before the event is sent, so each user id logs its
        // assignments at most once on this device.
        if (!PlayerPrefs.HasKey("abTestAssignmentsLogged_" + userId))
        {
            PlayerPrefs.SetInt("abTestAssignmentsLogged_" + userId, 1);

            AnalyticsEventLog log = new AnalyticsEventLog("ab_test", "ab_test_assignments");
            log.EventData("hint_time", SolitaireConfigValues.hintTime);
            log.EventData("daily_bonus_interval_in_hours", SolitaireConfigValues.dailyBonusInterval);
            log.EventData("deck_cycles", SolitaireConfigValues.maxDeckCycles);

            log.Send();
        }
    }

    public static int GetDailyBonusIntervalInHours()
    {
        // On first run a player with any XP gets 4 hours, and a new player gets 4 or 8 with even
        // odds. Later calls just read the stored value, which defaults to 4.
        if (!PlayerPrefs.HasKey("dailyBonusInterval"))
        {
            if (Singleton<BingoPop>.Instance.userController.Xp > 0)
            {
                SolitaireConfigValues.dailyBonusInterval = 4;
            }
            else
            {
                //50% chance of getting dailyBonusInterval of 4 hours or 8 hours
                if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    SolitaireConfigValues.dailyBonusInterval = 4;
                }
                else
                {
                    SolitaireConfigValues.dailyBonusInterval = 8;
                }
            }

            PlayerPrefs.SetInt("dailyBonusInterval", SolitaireConfigValues.dailyBonusInterval);
        }

        SolitaireConfigValues.dailyBonusInterval = PlayerPrefs.GetInt("dailyBonusInterval", 4);
        return SolitaireConfigValues.dailyBonusInterval;
    }

    void OnEnable()
    {
		Singleton<BingoPop>.Instance.userController.SetScene( UserController.GameSceneState.LoadingScreen );

		minUpdateCounts = 15;
    }

	protected override void TransitionInComplete( Action completion )
	{
		base.TransitionInComplete(completion);
		// Views not marked persistent are destroyed once the loading screen is fully shown.
		Singleton<BingoPop>.Instance.DestroyNonPersistentViews();
        loadingLobby = false;
        
        // Login runs if there is no user id or if authentication has not succeeded or has failed.
        // In every case LoadUserData follows.
        bool userIdEmpty = string.IsNullOrEmpty( Singleton<BingoPop>.Instance.userController.id );
        if( Singleton<BingoPop>.Instance.authenticator.authenticationStatus == Authenticator.AuthenticationStatus.NotAuthenticated || Singleton<BingoPop>.Instance.authenticator.authenticationStatus == Authenticator.AuthenticationStatus.FailedAuthentication )
        {
            userIdEmpty = true;
        }
        if( userIdEmpty )
        {
            Singleton<BingoPop>.Instance.Login( () => 
            {
                LoadUserData();
            });
        }
        else
        {
            LoadUserData();
        }
	}

	private void LoadUserData()
	{
		// Players who finished the rigged tutorial game refresh user data toward OnLoginComplete,
		// and announcement images are cached right after the refresh is requested. Everyone else
		// refreshes toward OnTutorialLoadComplete.
		if( Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame) )
        {
            Singleton<BingoPop>.Instance.UpdateUserData(()=>
			{
				OnLoginComplete();
			});
			Singleton<BingoPop>.Instance.userController.CacheAnnouncementImages();
		}
        else
        {
            Singleton<BingoPop>.Instance.UpdateUserData(() => 
            {
                this.OnTutorialLoadComplete();
            });            
        }
	}
    
	public override void TransitionOut( StackableViewController toView, Action completion, bool animated )
	{
		base.TransitionOut ( toView, completion, animated );
	}

	public void OnLoginComplete()
	{
	}

	public void ResetAvailableTips()
	{
        List<string> tags = new List<string>();
        tags.Add( "Standard" );
        availableTips = TipData.TipsInCategories(tags);
	}

	public void OnTutorialLoadComplete()
	{
		
	}


	void SetLoadingText( string text )
    {
        // Update calls this every frame, so identical text is skipped to avoid resetting the label
        // each time.
        if (lastLoadingText == text)
        {
            return;
        }
        LoadingText.SetText(text);
        lastLoadingText = text;
    }

    private void ToggleDownloadImage( bool visible )
    {
        if (bDownloadVisible == visible )
        {
            return;
        }

        bDownloadVisible = visible;
        OwlObject.SetActive( !visible );
        DownloadObject.SetActive( visible );
        // The bar restarts from zero whenever the mode switches between sign-in progress and
        // download progress.
        loadingBar.fillAmount = 0.0f;
    }

    public void RunDownloadUpdate()
    {
    }    
    
    public void Update()
    {
		currentTimeTime += Time.deltaTime;
        // Checked every frame; ShowNextTip resets the timer, so a new tip appears about every 5
        // seconds.
        if ( currentTimeTime > TipInterval )
        {
            ShowNextTip();            
        }
         
        //** LOADING TEXT
        if ( LoadingText!=null && loadingBar!=null )
        {            
            // First phase checked is network data done with no pending downloads. The bar eases to
            // full as the 1-second countdown runs. With 0.4 s left, the factor is (1 - 0.4) / 1 =
            // 0.6.
            if( Singleton<BingoPop>.Instance.loadingState == BingoPop.LoadingState.UpdatingNetworkDataComplete && Singleton<BingoPop>.Instance.assetController.GetTotalPackageDownloads() <= 0 )
            {
                if ( timeToTransition <= 0 )
                {
                    timeToTransition = totalTransitionTime;
                }
                loadingBar.fillAmount = Mathf.Lerp(loadingBar.fillAmount, 1, (totalTransitionTime - timeToTransition)/totalTransitionTime);
                SetLoadingText("Let's get ready to PLAY!");
            }
            else if( Singleton<BingoPop>.Instance.loadingState == BingoPop.LoadingState.UpdatingNetworkDataComplete && Singleton<BingoPop>.Instance.assetController.GetTotalPackageDownloads() > 0 )
            {
                if( packageStartCount < Singleton<BingoPop>.Instance.assetController.totalRequestedPackages )
                {
                    packageStartCount = Singleton<BingoPop>.Instance.assetController.totalRequestedPackages;
                }
	    		// Progress is measured against the largest package request count seen, and the bar
	    		// only moves forward, easing 25% of the gap per second.
	    		float progress = Singleton<BingoPop>.Instance.assetController.GetTotalDownloadProgress( packageStartCount );
	    		ToggleDownloadImage( true );

                if (loadingBar.fillAmount < progress)
                {
                    loadingBar.fillAmount = Mathf.Lerp(loadingBar.fillAmount, progress, Time.deltaTime * 0.25f);
                }

                SetLoadingText("Getting the latest game data...");
            }
            else
            {
                // Sign-in progress is the loading state's integer value over 5. For state 2 with
                // network sync 0.4, progress is 0.4 × 0.25 + 0.4 × 0.75 = 0.4, and the bar never
                // moves backward from it.
                float signinStepCount = 5.0f; 
                float signinStepCurrent = (int)Singleton<BingoPop>.Instance.loadingState;
                float signinProgress = signinStepCurrent / signinStepCount;

                float networkProgress = Singleton<BingoPop>.Instance.userController.GetNetworkSyncProgress();

                float progress = (signinProgress*0.25f) + (networkProgress*0.75f);

                if ( progress < loadingBar.fillAmount )
                {
                    progress = loadingBar.fillAmount;
                }
                loadingBar.fillAmount = Mathf.Lerp(loadingBar.fillAmount, progress, Time.deltaTime * 0.15f);

                SetLoadingText( Singleton<BingoPop>.Instance.GetLoadingString() );
            }

            Vector2 pos = OwlObject.GetRectTransform().anchoredPosition;
            // The owl rides the bar's fill edge. A 600-unit-wide bar at 0.5 fill puts it at x =
            // 300.
            pos.x = loadingBar.rectTransform.rect.width*loadingBar.fillAmount;

            owlBobbing += Time.deltaTime*3.0f;
            // Each frame adds a cosine term, scaled by 0.1, to the owl's current y, with the phase
            // advancing 3 radians per second.
            pos.y += (float)System.Math.Cos( owlBobbing )*0.1f;
            OwlObject.GetRectTransform().anchoredPosition = pos;
			if( LoadingPercentage != null )
            {
                // The "0" format rounds to a whole percent, so a fill of 0.456 shows "46%".
                LoadingPercentage.SetText( (loadingBar.fillAmount * 100).ToString( "0") + "%" );
            }

        }
		//** END LOADING TEXT

        minUpdateCounts--;

        // When the countdown is running, the scene changes once it reaches zero, provided the
        // frame minimum is met. With no countdown running, losing the network also moves on once
        // the frame minimum is met.
        if ( timeToTransition > 0 )
        {
            timeToTransition -= Time.deltaTime;
            if (loadingLobby == false && timeToTransition <= 0 && minUpdateCounts <= 0)
            {
                // loadingLobby is set before the call, so later frames cannot start a second
                // transition.
                loadingLobby = true;
                TransitionToNextScene();
            }
        }
        else if (loadingLobby == false && minUpdateCounts <= 0 && Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable() == false)
        {
            loadingLobby = true;
            TransitionToNextScene();
        }
    }

	void TransitionToNextScene()
    {
		if( minUpdateCounts > 0 )
		{
			return;
		}

        // Players who have not played the rigged game start the tutorial on "stage1". It opens
        // with bet interval 0, and its bet per card and postcards per card are derived from that
        // stage.
        if (Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame) == false)
        {                                    
            Singleton<BingoPop>.Instance.lobbyController.currentStageKey = "stage1";
            StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey( Singleton<BingoPop>.Instance.lobbyController.currentStageKey );
             
            Singleton<BingoPop>.Instance.gameController.OnGameFlowStart( LobbyController.CurrentStage().Mode().ruleSet );

            Singleton<BingoPop>.Instance.gameController.solitaireGameData.currentBetInterval = 0;
            Singleton<BingoPop>.Instance.gameController.solitaireGameData.currentBetPerCard = HighStakesBiddingController.CalculateCurrentBetPerCardCount(stage, Singleton<BingoPop>.Instance.gameController.solitaireGameData.currentBetInterval);

            // The cast needs OnGameFlowStart to have set gameController.data to a
            // GameDataHighStakes; any other type throws an InvalidCastException.
            GameDataHighStakes gameData = (GameDataHighStakes)Singleton<BingoPop>.Instance.gameController.data;

            gameData.log.StageName = stage.name;
            gameData.log.StageId = stage.id;

            gameData.currentPostcardsPerCard = HighStakesBiddingController.CalculateCurrentPostcardsPerCard(stage, Singleton<BingoPop>.Instance.gameController.solitaireGameData.currentBetInterval);
            Singleton<BingoPop>.Instance.gameFlowController.StartFlow(GameFlowController.GameFlowType.HighStakesTutorial);
        }
        else
        {            
            //If we have any Announcements to show then diplay the Announcement view next:
            if ( Singleton<BingoPop>.Instance.userController.announcements.ActiveAnnouncements().Count == 0 || ! Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable() )
            {
                Singleton<BingoPop>.Instance.viewStackController.SetRootViewController( "LobbyView", true );
            }
            else
            {
                Singleton<BingoPop>.Instance.viewStackController.SetRootViewController( "AnnouncementView", true );
            }
        }
	}

    
	private void ShowNextTip()
	{
        // Any current tip animates out and is released before the next one is created.
        if (tipView != null)
        {
            tipView.AnimateOut(TipAnimationDuration);
            tipView = null;
        }

        //Stop cycling the TIP once loading is ready
        if (Singleton<BingoPop>.Instance.loadingState == BingoPop.LoadingState.Ready) 
        {
            currentTimeTime = 0.0f;
            return;
        }
		
		tipView = ((GameObject)GameObject.Instantiate( Resources.Load( TipPrefab ) )).GetComponent<TipView>();
        tipView.transform.SetParent(TipContainer.transform, false);

		// The tip pool refills when empty, so no tip repeats until every tip in the "Standard"
		// category has been shown.
		if( availableTips.Count == 0 )
		{
			ResetAvailableTips();
		}
		
		int selection = UnityEngine.Random.Range( 0, availableTips.Count );
        tipView.Configure(availableTips[selection]);
		
		availableTips.RemoveAt(selection);
        tipView.AnimateIn(TipAnimationDuration);
        currentTimeTime = 0;
	}

	protected override void TransitionOutComplete( Action completion )
	{
		base.TransitionOutComplete( completion );

		// After leaving, this controller removes itself from the view stack.
		Singleton<BingoPop>.Instance.viewStackController.PurgeViewController( this );
	}
}
