// Stand-in for the Fabric Crashlytics SDK (crash reports): logs the messages it is handed.
using UnityEngine;

namespace Fabric.Crashlytics
{
	public class Crashlytics
	{
		public static void Log(string message)
		{
			Debug.Log("Crashlytics: " + message);
		}
	}
}
