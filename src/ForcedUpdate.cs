/*
 * Reads an update notice from the VELRILIX-UPDATE-AVAILABLE response header, which is a
 * semicolon-separated target version, update type, app URL and any number of feature entries. The
 * header is parsed once in the constructor. Without it every property stays null and
 * IsUpdateAvailable returns false. Otherwise the target version is compared with
 * VelrilixSettings.BuildVersion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ForcedUpdate
{
	private string updateHeader;

	public ForcedUpdate(Dictionary<string, string> headers) {
		headers.TryGetValue("VELRILIX-UPDATE-AVAILABLE", out updateHeader);
		if (IsHeaderNotNull()) {
			// The header needs at least three fields. Example: "2.1.0;hard;x;a;b" gives toVersion
			// 2.1.0, updateType hard, appUrl x and features a and b. Features are not trimmed.
			string[] split = updateHeader.Split(';');
			toVersion = split[0].Trim(' ');
			updateType = split[1].Trim(' ');
			appUrl = split[2].Trim(' ');
			features = new string[split.Length - 3];
			for (int i = 3; i < split.Length; i++) {
				features[i - 3] = split[i];
			}
		}
	}

	public string toVersion{ get; set; }
	public string updateType { get; set; }
	public string appUrl { get; set; }
	public string[] features { get; set; }

	private Int64 ConvertVersionToInt(string stringVersion) {
		string[] versions = stringVersion.Split('.');

		Int64 majorVersion = Convert.ToInt64(versions[0]);
		Int64 minorVersion = Convert.ToInt64(versions[1]);
		Int64 hotfixVersion = Convert.ToInt64(versions[2]);

		// Packs major.minor.hotfix into one number, e.g. 2.1.5 becomes 200010005. The minor and
		// hotfix parts must stay below 10000 to keep the order right, and the string needs three
		// numeric parts.
		Int64 numVersion = majorVersion * 100000000 + minorVersion * 10000 + hotfixVersion;
		return numVersion;
	}

	public bool IsToVersionGreater() {
		if (toVersion == null) {
			return false;
		}
		Int64 currentVersion = ConvertVersionToInt(VelrilixSettings.BuildVersion);
		Int64 updateVersion = ConvertVersionToInt(toVersion);
		return currentVersion < updateVersion;
	}

	private bool IsHeaderNotNull() {
		return updateHeader != null;
	}

	public bool IsUpdateAvailable() {
		// Both the header and a higher target version are required.
		return IsHeaderNotNull() && IsToVersionGreater();
	}

	private void Print() {
		VelrilixDebug.LogError("-------------------------------");
		VelrilixDebug.LogError("----------ForceUpdate----------");
		VelrilixDebug.LogError("toVersion: " + toVersion);
		VelrilixDebug.LogError("updateType: " + updateType);
		VelrilixDebug.LogError("appUrl: " + appUrl);
		VelrilixDebug.LogError("updateHeader: " + updateHeader);
		for (int i = 0; i < features.Length; i++) {
			VelrilixDebug.LogError("features[" + i + "]: " + features[i]);
		}
		VelrilixDebug.LogError("-------------------------------");
	}
}
