// Stand-in for the UniRate library (app-rating prompt): logs the prompts it is asked for.
using UnityEngine;

public class UniRate
{
	static UniRate instance;

	public static UniRate Instance
	{
		get { return instance ?? (instance = new UniRate()); }
	}

	public void RateIfNetworkAvailable()
	{
		Debug.Log("UniRate: rating prompt asked for");
	}
}
