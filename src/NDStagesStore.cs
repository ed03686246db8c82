/*
 * Holds stage data in a string-keyed map that starts out empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class NDStagesStore : NetworkDataStore {
    public Dictionary<string,StageData> stages = new Dictionary<string, StageData>();
}
