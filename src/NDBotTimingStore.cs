/*
 * Holds parsed bot timing curves keyed by stage key.
 */
using System.Collections.Generic;

public class NDBotTimingStore : NetworkDataStore
{
    public Dictionary<string, BotTimingData> timing = new Dictionary<string, BotTimingData>();
}
