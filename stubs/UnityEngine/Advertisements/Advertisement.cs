// Stand-in for the ad service: every placement is ready, and an ad is shown at once and watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static bool testMode { get; private set; }
		public static string gameId { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			Advertisement.gameId = gameId;
			Advertisement.testMode = testMode;
			isInitialized = true;
			Debug.Log("Advertisement: initialized for game " + gameId);
		}

		public static bool IsReady(string placementId)
		{
			return true;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Debug.Log("Advertisement: ad shown for " + placementId + (showOptions != null && showOptions.gamerSid != null ? " to " + showOptions.gamerSid : ""));
			if (showOptions != null && showOptions.resultCallback != null)
				showOptions.resultCallback(ShowResult.Finished);
		}
	}
}
