// Replaces the maker's framework: leveled logging to the engine's console.
using System;

public static class VelrilixDebug
{
	public enum LogLevel
	{
		All,
		Debug,
		Log,
		Warning,
		Error,
		None
	}

	// Messages below this level are dropped; the environment's logLevel sets it when it loads.
	public static LogLevel logLevel = LogLevel.All;

	// Called with every message that passes the level.
	public static Action<object, LogLevel, UnityEngine.Object> logAtLevelCB;

	public static void LogDebug(object message, UnityEngine.Object context = null)
	{
		LogAtLevel(message, LogLevel.Debug, context);
	}

	public static void Log(object message, UnityEngine.Object context = null)
	{
		LogAtLevel(message, LogLevel.Log, context);
	}

	public static void LogWarning(object message, UnityEngine.Object context = null)
	{
		LogAtLevel(message, LogLevel.Warning, context);
	}

	public static void LogError(object message, UnityEngine.Object context = null)
	{
		LogAtLevel(message, LogLevel.Error, context);
	}

	static void LogAtLevel(object message, LogLevel level, UnityEngine.Object context)
	{
		if (level < logLevel)
		{
			return;
		}

		switch (level)
		{
		case LogLevel.Warning:
			UnityEngine.Debug.LogWarning(message);
			break;
		case LogLevel.Error:
			UnityEngine.Debug.LogError(message);
			break;
		default:
			UnityEngine.Debug.Log(message);
			break;
		}

		if (logAtLevelCB != null)
		{
			logAtLevelCB(message, level, context);
		}
	}
}
