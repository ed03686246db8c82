// Stand-in for the Adjust SDK (attribution): logs the events it is handed.
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust
	{
		public static void trackEvent(AdjustEvent adjustEvent)
		{
			List<string> parameters = new List<string>();
			foreach (KeyValuePair<string, string> parameter in adjustEvent.callbackParameters)
				parameters.Add(parameter.Key + "=" + parameter.Value);
			Debug.Log("Adjust: event " + adjustEvent.eventToken + " {" + string.Join(", ", parameters) + "}");
		}
	}
}
