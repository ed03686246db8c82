/*
 * Event info that adds a list of extra prefab strings.
 */
using System.Collections.Generic;

public class EventThemeData : EventInfo
{
	public List<string> extraPrefabs;
}
