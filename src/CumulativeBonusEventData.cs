/*
 * Holds a cumulative bonus event's item name and its rewards, keyed by numeric day strings.
 */
using System;
using System.Collections.Generic;

public class CumulativeBonusEventData : EventInfo
{
	public CumulativeBonusEventData() {
		eventType = EventTypeKey.CumulativeBonusEvent;				
	}

	public Dictionary<string, Dictionary<string, string>> rewards;
	public string cumulativeBonusItemName;

	/// <summary>
	/// Returns the first key, in the order the dictionary enumerates them, whose number exceeds
	/// daysAlreadyClaimed, or null when none does.
	/// </summary>
	public string GetNextAvailableRewardKey(int daysAlreadyClaimed) {
		foreach (string key in rewards.Keys) {
			if (daysAlreadyClaimed < Convert.ToInt32(key)) {
				return key;
			}
		}
		return null;
	}
}
