/*
 * Holds collection events keyed by event name, rebuilt on each response.
 */
using System.Collections.Generic;

public class NDCollectionsStore : NetworkDataStore
{
    public Dictionary<string, CollectionData> collections = new Dictionary<string, CollectionData>();
}
