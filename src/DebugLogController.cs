/// <summary>
/// Once Initialize installs OnDebugLog as VelrilixDebug's callback, messages at Warning level or
/// above go to the Crashlytics log and lower levels are dropped.
/// </summary>
public class DebugLogController : BaseController
{
	private VelrilixDebug.LogLevel MinimumLogReport = VelrilixDebug.LogLevel.Warning;

	public void OnDebugLog(object message, VelrilixDebug.LogLevel logLevel, UnityEngine.Object context)
	{
		if ((int)logLevel < (int)MinimumLogReport)
		{
			return;
		}

		Fabric.Crashlytics.Crashlytics.Log(message.ToString());
	}

	public override void Initialize()
	{
		base.Initialize();
		VelrilixDebug.logAtLevelCB = OnDebugLog;
	}
}
