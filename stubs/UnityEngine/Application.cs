// Stand-in for the Unity engine: Application, the app's paths, platform (Android) and settings; Quit and OpenURL report to EngineHost.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string dataFolder = Path.Combine(AppContext.BaseDirectory, "PersistentData");

		public static string persistentDataPath
		{
			get { return dataFolder; }
			internal set { dataFolder = value; }
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
		}

		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		public static bool isMobilePlatform
		{
			get { return true; }
		}

		public static string version
		{
			get { return "1.0.0"; }
		}

		public static string identifier
		{
			get { return "com.example.game"; }
		}

		public static string bundleIdentifier
		{
			get { return identifier; }
		}

		public static string unityVersion
		{
			get { return "2017.4.0f1"; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static bool runInBackground { get; set; }

		public static void Quit()
		{
			EngineHost.Quit();
		}

		public static void OpenURL(string url)
		{
			// Nothing opens here, unlike Unity, which hands the URL to the system; this stub only
			// logs it and keeps it on EngineHost.
			Debug.Log("OpenURL: " + url);
			EngineHost.LastOpenedUrl = url;
		}
	}
}
