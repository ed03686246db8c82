/// <summary>
/// Sends one analytics event when the connection drops and one when it returns; the flag suppresses
/// repeats until the state flips.
/// </summary>
public class NetworkConnectionLogger
{
	private bool lostConnection;

	public NetworkConnectionLogger()
	{
	}
	
	public void LogLostConnection()
	{
		if (lostConnection == false)
		{
			AnalyticsLogger.Create("connection", "connection_lost").Send();
			lostConnection = true;
		}
	}
	
	public void LogRestoredConnection()
	{
		if (lostConnection == true)
		{
			AnalyticsLogger.Create("connection", "connection_restored").Send();
			lostConnection = false;
		}
	}
}
