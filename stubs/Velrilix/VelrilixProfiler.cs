// Replaces the maker's framework: named timers whose elapsed time goes to the debug log.
using System.Collections.Generic;
using System.Diagnostics;

public static class VelrilixProfiler
{
	static readonly Dictionary<string, Stopwatch> timers = new Dictionary<string, Stopwatch>();

	public static void StartTimer(string name)
	{
		timers[name] = Stopwatch.StartNew();
	}

	public static void StopTimer(string name)
	{
		Stopwatch timer;
		if (timers.TryGetValue(name, out timer))
		{
			timers.Remove(name);
			VelrilixDebug.LogDebug("VelrilixProfiler: " + name + " took " + timer.ElapsedMilliseconds + " ms");
		}
	}
}
