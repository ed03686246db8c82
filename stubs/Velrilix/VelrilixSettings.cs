// Replaces the maker's framework: the settings fixed when the app is built.
using UnityEngine;

public static class VelrilixSettings
{
	// "major.minor.hotfix"
	public static string BuildVersion
	{
		get { return Application.version; }
	}

	// The build is for Google Play, not the Amazon store.
	public static bool BuildPlatformAmazon
	{
		get { return false; }
	}
}
