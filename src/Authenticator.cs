using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

using Velrilix.Framework;


using UnityEngine.UI;

public class Authenticator : BaseController
{
	public VelrilixCredential credential;

	private GameObject Overlay;

	public KVNotifier kv = new KVNotifier();
	private AuthenticationStatus _authenticationStatus;
	public AuthenticationStatus authenticationStatus
	{
		get { return _authenticationStatus; }
		protected set { kv.UpdateKV<AuthenticationStatus>(this, KV.authenticationStatus, ref _authenticationStatus, value, true); }
	}

	public enum AuthenticationStatus { Initializing, NotAuthenticated, AttemptingAuthentication, FailedAuthentication, GuestAuthenticated, FacebookAuthenticated }

	public enum KV { authenticationStatus }

	private static string facebookAccessToken;

	public static string facebookId = null;
	
	private float querySentTime;
	private float facebookTimoutHack;
	private FacebookInitCallbackData facebookInitData;
	
	void OnApplicationFocus(bool focusStatus)
	{
		if (!focusStatus)
		{
			if (Overlay != null)
				Overlay.SetActive(false);
		}
	}
	
	public override void Initialize()
	{
		authenticationStatus = AuthenticationStatus.Initializing;
		base.Initialize();
		
		//Load the local credentials, if any. A guest account won't have any.
		LoadCredentials();
		authenticationStatus = AuthenticationStatus.NotAuthenticated;
	}
	
	public override void LoadContent()
	{
		base.LoadContent();
		BingoPop.Instance.networkStatusCentre.statusObservers += NetworkStatusChanged;
	}
	
	public void Login(Action<bool> onComplete)
	{
		//At this point we want to do the following:
		//1) Load the local credentials, if any.
		//2) If we have network, initialize Facebook's SDK and then log in with the credential.
		//3) Otherwise report the failure.
		
		try
		{
			LoadCredentials();
			
			bool networkReachable   = BingoPop.Instance.networkStatusCentre.GetNetworkReachability();
			bool internetReachable  = BingoPop.Instance.networkStatusCentre.HasConnection();
			
			//If we have network, attempt to verify with Facebook. Otherwise skip
			if(networkReachable && internetReachable)
			{
				InitializeFacebook(onComplete);
			}
			else
			{
				VelrilixDebug.LogError("Authenticator::Login - Network not available");
				authenticationStatus = AuthenticationStatus.NotAuthenticated;
				onComplete?.Invoke(false);
			}
		}
		catch(Exception e)
		{
			VelrilixDebug.LogError("Authenticator::Login - " + e.ToString());
			authenticationStatus = AuthenticationStatus.NotAuthenticated;
			onComplete?.Invoke(false);
		}
	}
	
	public void LoadCredentials()
	{
		//Load the local credentials, if any. A guest account won't have any.
		credential = VelrilixCredential.Load();
		
		if(credential.UserId == null)
		{
			//This is useful to know, as it means we're a guest and we can create a login at the end of some SetupWizards
			BingoPop.Instance.isNewUser = true;
		}
		
		BingoPop.Instance.userController.RefreshUserID();
	}
	
	public override void Update()
	{
		base.Update();
		
		if(facebookTimoutHack > 0)
		{
			facebookTimoutHack -= Time.deltaTime;
			
			if(facebookTimoutHack <= 0 && facebookInitData != null)
			{
				facebookInitData.onFacebookInitComplete(facebookInitData.onCompleteCaller);
			}
		}
	}

	public void InitializeFacebook(Action<bool> onComplete = null)
	{
		VelrilixDebug.Log("Authenticatior::InitializeFacebook");
		
		facebookInitData = new FacebookInitCallbackData();
		facebookInitData.onCompleteCaller					= onComplete;
		facebookInitData.onFacebookInitComplete     	   += OnFacebookInitComplete;
		
		facebookTimoutHack									= 5.0f;
		
		//Then set up FaceBook.
		FB.Init(delegate()
		{
			if(facebookInitData != null)
				facebookInitData.onFacebookInitComplete(facebookInitData.onCompleteCaller);
		});
	}

	public void OnFacebookInitComplete(Action<bool> onComplete)
	{
		facebookInitData        = null;
		facebookTimoutHack      = -1;
		
		//Check to see if we're already connected.
		bool loggedIn   = IsFacebookConnected();
		
		if(loggedIn)
		{
			facebookId          = AccessToken.CurrentAccessToken.UserId;
			facebookAccessToken = AccessToken.CurrentAccessToken.TokenString;
		}
		else if (FB.IsLoggedIn)
		{
			FB.LogOut();
		}

        if (PlayerPrefs.GetInt("loggedInFB", 0) == 1 && !IsFacebookConnected())
		{
			//We were connected before. Try to connect.
			ConnectFacebook(onComplete);
		}
		else
		{
			//We weren't connected before. This is a guest user. Move on.
			LoginWithCredential(onComplete);
		}
	}

	public bool IsFacebookConnected()
	{
		return (credential != null && FB.IsLoggedIn && AccessToken.CurrentAccessToken.UserId == credential.Identifier);
	}
	
	public void ConnectFacebook(Action<bool> completion = null)
	{
		Canvas canvas   = ViewStackController.GetCanvas();
		
		//Create a blocker to pause any interaction while the Facebook login sequence completes
		if(Overlay == null && canvas != null)
		{
			Overlay     = new GameObject("_overlay");
			Image img   = Overlay.AddComponent<Image>();
			img.color   = BPColor.GetColorByName(BPColor.BPColors.BlackTranslucent);

			RectTransform rect  = img.GetRectTransform();
			Rect rectDim        = rect.rect;
			rectDim.width       = Screen.width * 1.5f;
			rectDim.height      = Screen.height * 1.5f;
			rect.sizeDelta      = new Vector2(rectDim.width, rectDim.height);

			img.transform.SetParent(canvas.transform, true);
			img.transform.SetAsLastSibling();
		}
		
		if(Overlay != null)
		{
			Overlay.SetActive(true);
		}
		
		if(FB.IsLoggedIn)
		{
			//Just skip the facebook stuff and move directly to bingopop
			OnFBLoginComplete(true, completion);
		}
		else		
		{
            FB.LogInWithReadPermissions(perms: new List<string>() { "email", "user_friends" },
					callback: delegate(ILoginResult result) { OnFBLoginComplete(!result.Cancelled, completion); } );
		}
	}
	
	private void OnFBLoginComplete(bool success, Action<bool> completion)
	{
		if(Overlay != null)
			Overlay.SetActive(false);
		
		if(success)
		{
			facebookId					    = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
			credential.Identifier           = facebookId;
			facebookAccessToken			    = AccessToken.CurrentAccessToken.TokenString;
		    BingoPop.Instance.deviceMutexController.ClearLoginToken();
        }

        LoginWithCredential(completion);
	}
	
	void LoginWithCredential(Action<bool> completion = null)
	{
		Action<bool> completionTemp     = completion;
		
		BPTimerController.ScheduleTimer(0.01f, () => DoLoginWithCredential(completionTemp), 0f, "_timer");   //Need to send back AFTER the current response is finished.
	}
	
	void DoLoginWithCredential(Action<bool> completion = null)
	{
		authenticationStatus = AuthenticationStatus.AttemptingAuthentication;

        VelrilixWeb.Config = new VelrilixWebConfig();

        Dictionary<string, object> query = new Dictionary<string, object>();
		query["user_id"]                 = credential.UserId;
		query["credential_token"]        = credential.Token;

		query["usys_device_info"] = new VelrilixDevice().UsysDeviceInfoParam();
		
		if(!string.IsNullOrEmpty(facebookId))
		{
			query["facebook_id"]                = facebookId;
		}
		
		if(!string.IsNullOrEmpty(facebookAccessToken))
		{
			query["facebook_access_token"]      = facebookAccessToken;
		}
		
		querySentTime				= Time.realtimeSinceStartup;

		VelrilixWeb.MakeRequest(
            "users/login_with_credential",
            VelrilixRequestType.POST, query,
            delegate(VelrilixRequest request)
            {
                OnComplete(request);
                VelrilixAb.FetchTestData(completion);
            },
            delegate(VelrilixRequest request)
            {
                OnError(request);
                completion?.Invoke(false);
            },
            null, null, 5, true);
    }
	
	private void OnComplete(VelrilixRequest request)
	{
		if(!string.IsNullOrEmpty(facebookId))
		{
			credential.Identifier           = facebookId;
			authenticationStatus            = AuthenticationStatus.FacebookAuthenticated;
            BingoPop.LogFBEvent("fb_mobile_complete_registration");
        }
		else
		{
			authenticationStatus            = AuthenticationStatus.GuestAuthenticated;
		}

		Dictionary<string, object> jsonObj  = (Dictionary<string, object>)request.json;
		string uid                          = Convert.ToString(jsonObj["id"]);

        credential.Token                    = "bad_token_cause_solitaire_no_use_usys";

        credential.UserId                   = uid;
        credential.Save();
        credential.SaveToPlayerPrefs();

        BingoPop.Instance.userController.RefreshUserID();
        BingoPop.Instance.userController.ParseUserJSON(jsonObj);

        // Behaviour controlled by web
        switch (BingoPop.Instance.userController.gameSettings.GetSetting("RegisterNotificationMethod"))
        {
            case "new_user":
                if (PlayerPrefs.GetString("last_user_id") != uid) PlayerPrefs.SetString("last_user_id", uid);
                break;
        }

        //Attempting to see if calling this here fixes the reported unity ad initialization issues.
        BingoPop.Instance.adController.InitializeWithUser(uid);

        float resetTime                 = Time.realtimeSinceStartup;
		BingoPop.Instance.time.Configure(querySentTime, resetTime, Convert.ToInt64(jsonObj["time"]));
	}
	
	void OnError(VelrilixRequest request)
	{
		VelrilixDebug.LogWarning("Authenticator:OnError - " + request.Www.error);

		authenticationStatus = AuthenticationStatus.FailedAuthentication;
	}
	
	public void NetworkStatusChanged(bool status)
	{
		//If we're going from having no network to having it, see if we need to login.
		if(status)
		{
			if(authenticationStatus == AuthenticationStatus.NotAuthenticated || authenticationStatus == AuthenticationStatus.FailedAuthentication)
			{
				InitializeFacebook();
			}
		}
	}
}
