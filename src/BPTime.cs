// The game's clock: server time (set from the login reply's time, in Unix seconds), Unix conversions and countdown texts.
using System;
using System.Globalization;

public class BPTime
{
	public DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	// When the app was last paused, and how long a pause must last before the server time is asked again.
	public DateTime lastPauseDate = DateTime.UtcNow;
	public double minPauseTimeToQuery = 300;

	private TimeSpan serverOffset = TimeSpan.Zero;
	private bool configured;

	// serverTime (Unix seconds) was stamped by the server while answering a query sent at querySentTime and
	// received at responseTime (both Time.realtimeSinceStartup): half the round trip is added to it.
	public void Configure(float querySentTime, float responseTime, long serverTime)
	{
		double halfRoundTrip = Math.Max(0f, responseTime - querySentTime) / 2.0;
		DateTime serverNow = Epoch.AddSeconds(serverTime + halfRoundTrip);
		serverOffset = serverNow - DateTime.UtcNow;
		configured = true;
	}

	public bool IsTimeAccurate()
	{
		return configured;
	}

	// Asks the server for its time again (the network status check carries it).
	public void PingServerForTime()
	{
		Singleton<BingoPop>.Instance.networkStatusCentre.ResetTimer();
	}

	public DateTime UtcNow()
	{
		return DateTime.UtcNow + serverOffset;
	}

	public double UnixSecondsSinceEpoch()
	{
		return UnixSecondsSinceEpoch(UtcNow());
	}

	public double UnixSecondsSinceEpoch(DateTime time)
	{
		return (time.ToUniversalTime() - Epoch).TotalSeconds;
	}

	public double UnixMillisecondsSinceEpoch()
	{
		return Math.Floor((UtcNow() - Epoch).TotalMilliseconds);
	}

	// A server date text (see StringToDateTime) in Unix seconds.
	public double UnixSecondsSinceEpoch(string date)
	{
		return UnixSecondsSinceEpoch(StringToDateTime(date));
	}

	public DateTime UnixSecondsSinceEpochToDateTime(double seconds)
	{
		return Epoch.AddSeconds(seconds);
	}

	// A server date: an ISO 8601 text (UTC unless it says otherwise) or Unix seconds.
	public DateTime StringToDateTime(string text)
	{
		double seconds;
		if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
		{
			return UnixSecondsSinceEpochToDateTime(seconds);
		}
		return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
	}

	public string TimeSpanToDaysHoursString(TimeSpan span)
	{
		return string.Format("{0}d {1}h", span.Days, span.Hours);
	}

	public string TimeSpanToHoursMinutesString(TimeSpan span)
	{
		return string.Format("{0}h {1}m", (int)span.TotalHours, span.Minutes);
	}

	public string TimeSpanToMinutesSecondsString(TimeSpan span)
	{
		return string.Format("{0}m {1}s", (int)span.TotalMinutes, span.Seconds);
	}

	public string TimeSpanToHoursMinutesSecondsString(TimeSpan span)
	{
		return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
	}
}
