/*
 * Holds an advent-calendar event's rewards, each keyed by name with "start_at" and "end_at" values
 * in Unix seconds. Each method sorts one reward against the current time as past, present, future
 * or tomorrow. A reward name that is not in the dictionary throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System;

public class AdventCalendarEventData : EventInfo
{
	public AdventCalendarEventData() {
		eventType = EventTypeKey.AdventCalendarEvent;
	}
	public Dictionary<string, Dictionary<string, string>> rewards;
	public bool IsPresentReward(string rewardName) {
		// Present means start_at <= now <= end_at, and both boundaries count as present.
		return !IsPastReward(rewardName) && !IsFutureReward(rewardName);
	}
	public bool IsPastReward(string rewardName) {
		int endDate = Convert.ToInt32(rewards[rewardName]["end_at"]);
		double currentDate = Singleton<BingoPop>.Instance.time.UnixSecondsSinceEpoch();
		return endDate < currentDate;
	}
	public bool IsFutureReward(string rewardName) {
		int startDate = Convert.ToInt32(rewards[rewardName]["start_at"]);
		double currentDate = Singleton<BingoPop>.Instance.time.UnixSecondsSinceEpoch();
		return currentDate < startDate;
	}

	public bool IsTomorrowReward(string rewardName) {
		int startDate = Convert.ToInt32(rewards[rewardName]["start_at"]);
		int endDate = Convert.ToInt32(rewards[rewardName]["end_at"]);

		// Assumes every event lasts for >= 24 hours in duration,
		// so if current time + 24 hours is in between the start and end time, that is tomorrow
		int oneDayInSeconds = 24*60*60;
		double currentDate = Singleton<BingoPop>.Instance.time.UnixSecondsSinceEpoch();
		// Example: now 1000, start_at 80000, end_at 200000; now plus 86400 is 87400, which lies
		// inside the window, so the result is true.
		return startDate <= currentDate + oneDayInSeconds && currentDate + oneDayInSeconds <= endDate;
	}
}
