// Stand-in for the Facebook SDK for Unity: FB, signing in one local player (an id kept in PlayerPrefs, a new token each log-in), answering graph calls and app requests from the friends file, sharing with success, and billing that answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FB
	{
		const string PlayerIdKey = "facebook_stand_in_player_id";

		static readonly System.Random random = new System.Random();

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(Action onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		// Signs in the local player: the same id on every log-in, a new token each time.
		public static void LogInWithReadPermissions(IEnumerable<string> perms = null, Action<ILoginResult> callback = null)
		{
			string playerId = PlayerPrefs.GetString(PlayerIdKey, "");
			if (playerId.Length == 0)
			{
				playerId = "1000" + Digits(11);
				PlayerPrefs.SetString(PlayerIdKey, playerId);
				PlayerPrefs.Save();
			}
			AccessToken.CurrentAccessToken = new AccessToken("EAA" + Digits(40), playerId);
			Debug.Log("Facebook: logged in player " + playerId);
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["user_id"] = playerId;
			data["access_token"] = AccessToken.CurrentAccessToken.TokenString;
			data["granted_permissions"] = perms == null ? new List<string>() : new List<string>(perms);
			if (callback != null)
				callback(new FacebookResult(data));
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			Debug.Log("Facebook: logged out");
		}

		public static void LogAppEvent(string logEvent)
		{
			Debug.Log("Facebook: app event " + logEvent);
		}

		// Answers from the friends file (see FacebookData).
		public static void API(string query, HttpMethod method, Action<IGraphResult> callback = null)
		{
			FacebookResult result = IsLoggedIn
				? FacebookData.Query(query, AccessToken.CurrentAccessToken.UserId)
				: FacebookResult.Failed("An active access token must be used to query information about the current user.");
			if (callback != null)
				callback(result);
		}

		// Sends the request to the given friends (all friends where none are given); ids that are no friend are left out.
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients, string data, string title, Action<IAppRequestResult> callback)
		{
			FacebookResult result;
			if (!IsLoggedIn)
				result = FacebookResult.Failed("The user is not logged in.");
			else
			{
				HashSet<string> asked = to == null ? null : new HashSet<string>(to);
				List<string> recipients = new List<string>();
				foreach (Dictionary<string, object> friend in FacebookData.Friends)
				{
					string id = (string)friend["id"];
					if (asked == null || asked.Contains(id))
						recipients.Add(id);
				}
				Dictionary<string, object> answer = new Dictionary<string, object>();
				answer["request"] = Digits(15);
				answer["to"] = recipients;
				result = new FacebookResult(answer, recipients);
				Debug.Log("Facebook: app request \"" + message + "\" to " + string.Join(", ", recipients));
			}
			if (callback != null)
				callback(result);
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Action<IShareResult> callback)
		{
			Dictionary<string, object> answer = new Dictionary<string, object>();
			answer["id"] = (IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : "0") + "_" + Digits(15);
			answer["postId"] = answer["id"];
			Debug.Log("Facebook: shared " + contentURL + " \"" + contentTitle + "\"");
			if (callback != null)
				callback(new FacebookResult(answer));
		}

		static string Digits(int count)
		{
			char[] digits = new char[count];
			for (int i = 0; i < count; i++)
				digits[i] = (char)('0' + random.Next(10));
			return new string(digits);
		}

		public static class Canvas
		{
			// Billing: every payment answers unpaid.
			public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId, string pricepointId, string testCurrency, Action<IPayResult> callback)
			{
				Debug.Log("Facebook: payment for " + product + " not made (billing answers unpaid)");
				if (callback != null)
					callback(FacebookResult.Failed("Payments are not available."));
			}
		}
	}
}
