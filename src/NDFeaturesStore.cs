/*
 * Holds server feature flags as a name-to-boolean map.
 */
using System.Collections.Generic;

public class NDFeaturesStore : NetworkDataStore
{
	public Dictionary<string, bool> featureInfo = new Dictionary<string, bool>();
}
