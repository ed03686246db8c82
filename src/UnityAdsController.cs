/*
 * Unity Ads provider for the shared AdsController. LoadContent initializes the SDK, and the
 * display methods check the base rules and zone readiness before showing. Every show result is
 * routed back through OnDisplayComplete. Rewarded requests use the rewarded zone; all others use
 * the non-rewarded one.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsController : AdsController
{
    string unityAdZone_NonRewarded = "nonRewardedVideo";
    string unityAdZone_Rewarded = "rewardedVideo";
    static string UnityAdsBingoPopID = "<UNITY_ADS_GAME_ID>";

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void LoadContent()
    {
        base.LoadContent();

        bool testMode = false;
        // On unsupported platforms the SDK is not initialized and only an error is logged.
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(UnityAdsBingoPopID, testMode);
        }
        else
        {
            VelrilixDebug.LogError("UnityAdsController - Platform not supported [" + Application.platform + "]");
        }
    }

    public override string GetProviderName()
    {
        return "unity_ads";
    }

    /// <summary>
    /// Needs both the base rules and a ready zone; WatchType.Video (the rewarded video) selects the rewarded zone.
    /// </summary>
    public override bool CanDisplayAds(WatchType type)
    {
        if (!base.CanDisplayAds(type))
        {
            return false;
        }

        string zone = unityAdZone_NonRewarded;
        if (type == WatchType.Video)
        {
            zone = unityAdZone_Rewarded;
        }
        return Advertisement.IsReady(zone);
    }

    public override bool DisplayVideoAd(Action<AdShowState> onComplete, CurrencyReward reward)
    {
        // A base refusal returns false without calling onComplete, unlike the not-ready case
        // below.
        if (!base.DisplayVideoAd(onComplete, reward))
        {
            if (bDebugAds)
            {
                VelrilixDebug.LogError("UnityAdsController::DisplayVideoAd = False - base.DisplayVideoAd");
            }
            return false;
        }

        string zone = unityAdZone_NonRewarded;
        // Any reward other than NoReward uses the rewarded zone.
        if (reward != CurrencyReward.NoReward)
        {
            zone = unityAdZone_Rewarded;
        }

        if (!Advertisement.IsReady(zone))
        {
            if (bDebugAds)
            {
                VelrilixDebug.LogError("UnityAdsController::DisplayVideoAd = False - !Advertisement.IsReady");
            }
            // The caller receives Failed right away, before false is returned.
            if (onComplete != null)
            {
                onComplete(AdShowState.Failed);
            }
            return false;
        }

        ShowOptions options = new ShowOptions();
        // The show result reaches OnUnityAdComplete, which reports through OnDisplayComplete; the
        // user id is sent as gamerSid.
        options.resultCallback = OnUnityAdComplete;
        options.gamerSid = Singleton<BingoPop>.Instance.userController.id;
        Advertisement.Show(zone, options);
        if (bDebugAds)
        {
            VelrilixDebug.LogError("UnityAdsController::DisplayVideoAd = True");
        }
        return true;
    }

    /// <summary>
    /// Same flow as DisplayVideoAd, but always on the non-rewarded zone and without debug logging.
    /// </summary>
    public override bool DisplayInterstitialAd(System.Action<AdShowState> onComplete)
    {
        if (!base.DisplayInterstitialAd(onComplete))
        {
            return false;
        }

        if (!Advertisement.IsReady(unityAdZone_NonRewarded))
        {
            if (onComplete != null)
            {
                onComplete(AdShowState.Failed);
            }
            return false;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnUnityAdComplete;
        options.gamerSid = Singleton<BingoPop>.Instance.userController.id;
        Advertisement.Show(unityAdZone_NonRewarded, options);
        return true;
    }

    public void OnUnityAdComplete(ShowResult res)
    {
        if (bDebugAds)
        {
			VelrilixDebug.LogError("UnityAdsController::OnUnityAdComplete [" + res.ToString() + "]");
        }

        // Finished and Skipped map directly; Failed and any other result report Failed.
        switch (res)
        {
            case ShowResult.Finished:
                {
                    OnDisplayComplete(AdShowState.Finished);
                    break;
                }

            case ShowResult.Skipped:
                {
                    OnDisplayComplete(AdShowState.Skipped);
                    break;
                }

            case ShowResult.Failed:
            default:
                {
                    OnDisplayComplete(AdShowState.Failed);
                    break;
                }
        }
    }
}
