/*
 * Base ad controller that decides whether ads may be shown and logs their lifecycle to analytics.
 * A display request passes the checks and then records its completion callback, ad type and video
 * reward in fields. OnDisplayComplete reads those fields to log the outcome, reward the player and
 * fire the callback once. Because there is one slot for each, only one pending request is tracked
 * at a time. Subclasses supply the provider name and ad readiness.
 */
using System;

using UnityEngine;

public class AdsController : BaseController
{
    public enum WatchType
    {
        Video,
        Interstitial
    }

    public enum CurrencyReward
    {
        NoReward,
        Coins,
        Cherries
    }

    public enum AdShowState
    {
        Failed,
        Finished,
        Skipped,
    }

    public bool bForceDisableAds = false;
    /// <summary>
    /// Defaults to true, so every ad decision is written through LogError.
    /// </summary>
    protected bool bDebugAds = true;

    protected Action<AdShowState> onDisplayComplete;

    public string placementID = "1";
    /// <summary>
    /// Before any request this holds Video, the enum's first value.
    /// </summary>
    private WatchType lastRequestedWatchType;
    private CurrencyReward lastRequestedVideoAdCurrency;

    public override void Initialize()
    {
        base.Initialize();
    }

    public virtual void InitializeWithUser(string userID)
    {
    }

    public class LogName
    {
        public const string View = "view";
        public const string Click = "click";
        public const string AdRewarded = "ad_rewarded";
        public const string AdStarted = "ad_started";
        public const string AdFinished = "ad_finished";
        public const string AdAborted = "ad_aborted";
        public const string AdErrored = "ad_errored";
        public const string CantDisplayAd = "cant_display_ad";
        public const string DontShowInterstitialAd = "dont_show_interstitial_ad";
    };

    public override void LoadContent()
    {
        base.LoadContent();
    }

    // Get the provider for analytics (to be overidden by child)
    public virtual string GetProviderName()
    {
        return "velrilixProvider";
    }

    // Is this type of ad loaded and ready to display (to be overidden by child)
    public virtual bool IsAdLoaded()
    {
        return false;
    }

    // Can an ad be displayed
    public virtual bool CanDisplayAds(WatchType type)
    {
        if (bForceDisableAds)
        {
            if (bDebugAds)
                VelrilixDebug.LogError("AdsController::CanDisplayAds = False - ForceDisableAds");

            return false;
        }

        if ( !Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled( "unity_video_ads" ) && ( type == WatchType.Video ) )
        {
            if (bDebugAds)
                VelrilixDebug.LogError("AdsController::CanDisplayAds = False - IsFeatureEnabled(unity_video_ads)");

            return false;
        }

        // If the interstitial feature isn't enabled, and they're using interstitial ads...
        if (!Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("unity_interstitial_ads") &&
                type == WatchType.Interstitial)
        {
            if (bDebugAds)
                VelrilixDebug.LogError("AdsController::CanDisplayAds = False - IsFeatureEnabled(unity_interstitial_ads)");

            return false;
        }

        if ( !Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable() )
        {
            if (bDebugAds)
                VelrilixDebug.LogError("AdsController::CanDisplayAds = False - IsNetworkAvailable");

            return false;
        }

        return true;
    }

    /// <summary>
    /// Finished video views are logged and paid out if a reward is pending. Finished interstitials
    /// log both a view and ad_finished, skips log ad_aborted, and failures log ad_errored.
    /// </summary>
    public virtual void OnDisplayComplete(AdShowState state)
    {
        if (bDebugAds)
            VelrilixDebug.LogError("AdsController::OnDisplayComplete1 " + state);

        // Log successful ad view
        if ( state == AdShowState.Finished )
        {
            if (lastRequestedWatchType == WatchType.Video)
            {
                // Video
                LogAdEvent(WatchType.Video, LogName.View);

                if (lastRequestedVideoAdCurrency != CurrencyReward.NoReward)
                {
                    LogRewardEvent(lastRequestedVideoAdCurrency.ToString());
                    RewardPlayerForVideoAdView( lastRequestedVideoAdCurrency );
                    // The reward is reset so a later finished video with no new request pays
                    // nothing.
                    lastRequestedVideoAdCurrency = CurrencyReward.NoReward;
                }
            } 
            else if (lastRequestedWatchType == WatchType.Interstitial)
            {
                // Interstitial
                LogAdEvent(WatchType.Interstitial, LogName.View);
                LogInGameAdEvent(lastRequestedWatchType, LogName.AdFinished);
            }
        }
        else if (state == AdShowState.Skipped)
        {
            LogInGameAdEvent(lastRequestedWatchType, LogName.AdAborted);
        }
        else if (state == AdShowState.Failed)
        {
            LogInGameAdEvent(lastRequestedWatchType, LogName.AdErrored);
        }

        if (onDisplayComplete != null)
        {
            if (bDebugAds)
                VelrilixDebug.LogError("AdsController::OnDisplayComplete2 ");

            onDisplayComplete(state);
            // Cleared after the call so the callback fires at most once per stored request.
            onDisplayComplete = null;
        }

        if (bDebugAds)
            VelrilixDebug.LogError("AdsController::OnDisplayComplete3 ");
    }

    /// <summary>
    /// Each failing reason is logged separately, so both can be logged for one call. On failure the
    /// callback gets Failed at once and false is returned. Here, true only means the request passed
    /// and was recorded.
    /// </summary>
    public virtual bool DisplayInterstitialAd(Action<AdShowState> onComplete)
    {
        if (!CanDisplayAds(WatchType.Interstitial))
        {
            LogInGameAdEvent(WatchType.Interstitial, LogName.CantDisplayAd);
        }
        if (!ShouldShowInterstitialAd())
        {
            LogInGameAdEvent(WatchType.Interstitial, LogName.DontShowInterstitialAd);
        }

        // Both checks are evaluated again here after their logging above.
        if (!CanDisplayAds(WatchType.Interstitial) ||
                !ShouldShowInterstitialAd())
        {
            if (onComplete != null)
            {
                onComplete(AdShowState.Failed);
            }
            return false;
        }

        onDisplayComplete = onComplete;

        lastRequestedWatchType = WatchType.Interstitial;

        LogInGameAdEvent(WatchType.Interstitial, LogName.AdStarted);

        return true;
    }

    public virtual bool DisplayVideoAd(Action<AdShowState> onComplete, CurrencyReward reward)
    {
        // Unlike the interstitial path, the callback is stored before the checks and is not
        // invoked here when they fail.
        onDisplayComplete = onComplete;

        if (bDebugAds)
            VelrilixDebug.LogError("AdsController::DisplayVideoAd");

        if ( !CanDisplayAds(WatchType.Video))
        {
            LogInGameAdEvent(WatchType.Video, LogName.CantDisplayAd);
            return false;
        }

        LogInGameAdEvent(WatchType.Video, LogName.AdStarted);

        lastRequestedVideoAdCurrency = reward;
        lastRequestedWatchType = WatchType.Video;

        return true;
    }

    // Can an ad be requested
    public virtual bool RequestInterstitialAd(WatchType type)
    {
        if ( !CanDisplayAds( type ) )
        {
            return false;
        }

        // If the user hasn't seen the welcome message yet, ignore it
        if (!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawWelcomeMessage))
        {
            return false;
        }

        return true;
    }

    // Can a video ad be requested
    public virtual bool RequestVideoAds(string currencyName, WatchType type)
    {
        if (! CanDisplayAds( type ) )
        {
            return false;
        }

        return true;
    }

    public virtual void RewardPlayerForVideoAdView(CurrencyReward currencyRewardType)
    {
        // Amazon builds never show the reward confirmation window.
        if (VelrilixSettings.BuildPlatformAmazon)
        {
            return;
        }

        VideoAdConfirmationWindowView videoAdConfirmationWindow = VideoAdConfirmationWindowView.InstantiateWindowView(currencyRewardType);
        videoAdConfirmationWindow.Show();
    }

    /// <summary>
    /// Starts as allowed, and any later veto wins. The A/B group, the user's interstitial flag and
    /// the welcome-message step must all allow it. A missing group leaves the default, and the
    /// level-four group blocks a level 3 player but allows level 4.
    /// </summary>
    public virtual bool ShouldShowInterstitialAd()
    {
        bool shouldShowInterstitial = true;

        string placement = VelrilixAb.GroupName("BP_interstitial_ads");

        if (placement != null)
        {
            if (placement == "do_not_show_interstitial_ads")
            {
                shouldShowInterstitial = false;
            }
            else if (placement == "show_interstitial_ads_level_four_and_above")
            {
                if (Singleton<BingoPop>.Instance.userController.Level < 4)
                {
                    shouldShowInterstitial = false;
                }
            }
        }

        // Be sure to only display these interstitial ads when the player isn't
        // in the middle of another ad gathering mechanism in backend user metadata
        if (!Singleton<BingoPop>.Instance.userController.shouldShowInterstitial)
        {
            shouldShowInterstitial = false;
        }

        // If the user hasn't seen the welcome message yet, ignore it
        if ( !Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawWelcomeMessage) )
        {
            shouldShowInterstitial = false;
        }

        return shouldShowInterstitial;
    }

    public void LogRewardEvent( string currency )
    {
        if ( VelrilixSettings.BuildPlatformAmazon )
        {
            return;
        }
        AnalyticsEventLog log = AnalyticsLogger.Create("in_game_ads", "ad_rewarded");
        log.EventData("status", placementID);
        log.EventData("currency", currency);

        // Only "cash" or the Coins reward name is logged with the coin reward; any other currency is
        // logged with the cherry reward under earned_tokens.
        if (currency == "cash" || currency == CurrencyReward.Coins.ToString())
        {
            int coins = NDGameSettings.GetCoinVideoAdViewReward();
            log.EventData("quantity", coins);
            log.EventData("earned_cash", coins);
        }
        else
        {
            int cherries = NDGameSettings.GetCherryVideoAdViewReward();
            log.EventData("quantity", cherries);
            log.EventData("earned_tokens", cherries);
        }

        log.EventData("stage_id", GameController.CurrentStage().id);
        log.Send();
    }

    // Two different log names - Video and Interstitial
    public void LogAdEvent(WatchType watchType, string eventName)
    {
        if (VelrilixSettings.BuildPlatformAmazon)
        {
            return;
        }
        // Written under the "ad" category with a fixed revenue value, the placement id and the
        // provider; Amazon builds send nothing.
        AnalyticsEventLog log = AnalyticsLogger.Create("ad", eventName);
        log.EventData("revenue", 0.13);
        log.EventData("placement_id", placementID);
        log.EventData("provider", GetProviderName());

        if (watchType == WatchType.Video)
        {
            log.EventData("type", "rewarded");
        }
        else if (watchType == WatchType.Interstitial)
        {
            log.EventData("type", "interstitial");
        }

        log.Send();
    }

    public void LogInGameAdEvent( WatchType watchType, string eventName )
    {
        if (VelrilixSettings.BuildPlatformAmazon)
        {
            return;
        }
        // Written under the "in_game_ads" category with the provider, ad type and current stage
        // id; Amazon builds send nothing.
        AnalyticsEventLog log = AnalyticsLogger.Create("in_game_ads", eventName);
        log.EventData("provider", GetProviderName());

        if (watchType == WatchType.Video)
        {
            log.EventData("type", "rewarded");
        }
        else if (watchType == WatchType.Interstitial)
        {
            log.EventData("type", "interstitial");
        }

        log.EventData("stage_id", GameController.CurrentStage().id);
        log.Send();
    }

}
