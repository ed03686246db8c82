// The game's server version monitor: reads the server version header of each reply and posts ServerVersionChanged when it changes.
using System.Collections.Generic;

public class ServerVersionMonitor : BaseController
{
	public const string VersionHeader = "BP-SERVER-VERSION";

	public enum Event
	{
		ServerVersionChanged
	}

	public KVNotifier kv = new KVNotifier();

	private string serverVersion;

	public void CheckResponseHeaders(VelrilixRequest request)
	{
		if (request.responseHeaders == null)
		{
			return;
		}
		foreach (KeyValuePair<string, string> header in request.responseHeaders)
		{
			if (string.Equals(header.Key, VersionHeader, System.StringComparison.OrdinalIgnoreCase))
			{
				string oldVersion = serverVersion;
				serverVersion = header.Value;
				if (oldVersion != null && oldVersion != serverVersion)
				{
					kv.NotifyEventObservers(this, Event.ServerVersionChanged);
				}
			}
		}
	}
}
