// Replaces the maker's framework: what the app tells the server and analytics about the device.
using System.Collections.Generic;
using UnityEngine;

public class VelrilixDevice
{
	public Dictionary<string, object> Attributes;

	public VelrilixDevice()
	{
		Attributes = new Dictionary<string, object>
		{
			{ "build_platform", Application.platform.ToString().ToLowerInvariant() },
			{ "device_model", SystemInfo.deviceModel },
			{ "os", SystemInfo.operatingSystem },
			{ "app_version", VelrilixSettings.BuildVersion }
		};
	}

	public static string UserAgentString
	{
		get { return Application.identifier + "/" + VelrilixSettings.BuildVersion + " (" + SystemInfo.deviceModel + "; " + SystemInfo.operatingSystem + ")"; }
	}

	// The device info sent with a login.
	public Dictionary<string, object> UsysDeviceInfoParam()
	{
		return new Dictionary<string, object>(Attributes);
	}
}
