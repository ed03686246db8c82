/*
 * Holds a table of ModeData entries keyed by string.
 */
using System.Collections.Generic;

public class NDModesStore : NetworkDataStore
{
    public Dictionary<string, ModeData> modes = new Dictionary<string, ModeData>();
}
