using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Velrilix.Framework.Animation;
using UnityEngine.EventSystems;

public class SplashSceneController : GenericSceneController
{
	public static string sceneName = "SplashScreenView";

    const float dpiMin = 150f;
    const float dpiMax = 600f;

    const float dragThresholdMin = 5f;
    const float dragThresholdMax = 30f;

    void Awake()
    {
        gameSceneID = UserController.GameSceneState.SplashScreen;
        showSuggestedUpdatePopupOnLoad = true;
        bEnteringGame = false;

        GameObject eventSys = GameObject.Find("EventSystem");
        if (Screen.dpi > 0 && eventSys != null)
        {
            EventSystem evSys = eventSys.GetComponent<EventSystem>();

            if(evSys != null)
            {
                // calc the thesholds based on the current DPI of the device.
                float ratio = Mathf.InverseLerp(dpiMin, dpiMax, Screen.dpi);
                float dragThreshold =  dragThresholdMin + (dragThresholdMax - dragThresholdMin) * ratio;

                evSys.pixelDragThreshold = (int)dragThreshold;
            }
        }
    }

	float timeAlive = 0.0f;

	public float AutoLoginTime = 0.5f;
	bool bEnteringGame;

	protected override void TransitionInComplete(System.Action completion)
	{
		base.TransitionInComplete(completion);
        //This is to catch game hangs
        GenericSceneController lobby = Singleton<BingoPop>.Instance.lobbyController.lobbySceneController;
        if(lobby != null)
        {
            Singleton<BingoPop>.Instance.viewStackController.PurgeViewController(lobby);
        }
        if (PlayerPrefs.HasKey("GracefulQuit"))
        {
            int graceful_quit = PlayerPrefs.GetInt("GracefulQuit");
            // 0 for not gracefull. -2 Can be used to tell the next run to not log a crash.
            // -1 can be used to tell the next run that a crash was already handled
            if (graceful_quit == 0)
            {
                string scene = "";
                string log = "CrashRecovery Logged";
                Dictionary<string, object> debug_info = new Dictionary<string, object>();
                debug_info.Add("BuildVersion", VelrilixSettings.BuildVersion);
                if (PlayerPrefs.HasKey("CurrentScene"))
                {
                    scene = PlayerPrefs.GetString("CurrentScene");
                    debug_info.Add("LastSceneViewed", scene);
                }

                foreach(string key in debug_info.Keys) {        
                    log += " [" + key + ":" + debug_info[key].ToString() + "]";
                }

                try
                {
                    log = log + " { " + VelrilixDevice.UserAgentString + " }";
                }
                catch
                {

                }

                VelrilixDebug.LogError(log);
                AnalyticsLogger.Create("crash", "signal_crash").EventData("stacktrace", log).Send();
            }
        }

        PlayerPrefs.SetInt("GracefulQuit", 0);
        TryShowAgeGate();
    }

    void TryShowAgeGate()
    {
        // Don't show age-gating on Amazon because it will have already been done via Magento
        if (!VelrilixSettings.BuildPlatformAmazon)
        {
            bool TriedToAge = false;
            // If the player has opted to try and 'Continue with my age', this should be 0 or greater. We show the age gate instead.
            if (PlayerPrefs.HasKey(AgeGateView.NumberTriesKey) && PlayerPrefs.GetInt(AgeGateView.NumberTriesKey) >= 0)
            {
                TriedToAge = true;
            }
            // they have chosen 'No, I'm under 18' and then later 'Someone Over 18', show them the ageGate
            if (!PlayerPrefs.HasKey(AgeGateView.PassedAgeGateKey))
            {
                if (Singleton<BingoPop>.Instance.isNewUser || AgeGateView.isLockedOut() || TriedToAge)
                {
                    ShowAgeGateWindow();
                    return;
                }
            }
            Singleton<BingoPop>.Instance.userController.DoAutoLoginToGoogleGameServices();
        }
    }

    void ShowOver18ConfirmationWindow()
    {
        var window = ConfirmAgeWindowView.InstantiateWindowView();
        window.Show();
    }

    void ShowAgeGateWindow()
    {
        var window = AgeGateView.InstantiateWindowView();
        window.Show();
    }


	public void Update()
	{
		timeAlive += Time.deltaTime;

        if (!bEnteringGame && timeAlive >= AutoLoginTime)
        {
            if (Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected())
            {
                bEnteringGame = true;
                Singleton<BingoPop>.Instance.splashScreenController.GoToLobby(true);
            }
        }
	}

    protected override void TransitionOutComplete(System.Action completion)
    {
        base.TransitionOutComplete(completion);
        Singleton<BingoPop>.Instance.viewStackController.PurgeViewController( this );
        NetworkData.FlushSaveQueue();
    }
}
