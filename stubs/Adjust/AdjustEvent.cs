// Stand-in for the Adjust SDK (attribution): an event to track, with its token and callback parameters.
using System.Collections.Generic;

namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		internal readonly string eventToken;
		internal readonly Dictionary<string, string> callbackParameters = new Dictionary<string, string>();

		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public void addCallbackParameter(string key, string value)
		{
			callbackParameters[key] = value;
		}
	}
}
