/*
 * The game's network status: checks the environment's network status URL now and then (at once after
 * ResetTimer), counts every successful web request as online, and tells its status observers when the
 * network comes or goes. A status reply that carries the server's "time" (Unix seconds) sets the clock.
 */
using System.Collections.Generic;
using UnityEngine;

public class NetworkStatusCentre : BaseController
{
	public const float CheckInterval = 30f;

	public NetworkStatusObserver statusObservers;

	private bool connected = true;
	private float nextCheckTime;
	private WWW check;
	private float checkSentTime;

	public bool IsNetworkAvailable()
	{
		return connected && GetNetworkReachability();
	}

	public bool IsOnlineAndTimeValid()
	{
		return IsNetworkAvailable() && Singleton<BingoPop>.Instance.time.IsTimeAccurate();
	}

	// Whether the device has a network at all.
	public bool GetNetworkReachability()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	// Whether the server answered the last check or request.
	public bool HasConnection()
	{
		return connected;
	}

	public void ResetTimer()
	{
		nextCheckTime = 0f;
	}

	public void ReportSuccessfulRequest()
	{
		nextCheckTime = Time.realtimeSinceStartup + CheckInterval;
		SetConnected(true);
	}

	public override void Update()
	{
		if (check != null)
		{
			if (check.isDone)
			{
				OnCheckDone(check);
				check = null;
			}
			return;
		}
		if (Time.realtimeSinceStartup >= nextCheckTime)
		{
			string url = VelrilixEnvironment<BingoEnvironment>.Instance.networkStatusUrl;
			nextCheckTime = Time.realtimeSinceStartup + CheckInterval;
			if (!string.IsNullOrEmpty(url))
			{
				checkSentTime = Time.realtimeSinceStartup;
				check = new WWW(url);
			}
		}
	}

	private void OnCheckDone(WWW www)
	{
		bool success = string.IsNullOrEmpty(www.error);
		if (success)
		{
			Dictionary<string, object> reply = JSONHelper.Parse(www.text) as Dictionary<string, object>;
			if (reply.ContainsKeyAndValueNotNull("time"))
			{
				Singleton<BingoPop>.Instance.time.Configure(checkSentTime, Time.realtimeSinceStartup, System.Convert.ToInt64(reply["time"]));
			}
		}
		SetConnected(success);
	}

	private void SetConnected(bool status)
	{
		bool wasAvailable = IsNetworkAvailable();
		connected = status;
		if (wasAvailable != IsNetworkAvailable() && statusObservers != null)
		{
			statusObservers(IsNetworkAvailable());
		}
	}
}
