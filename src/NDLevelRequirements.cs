/*
 * Loads a table of level to XP thresholds and answers lookups in both directions. ProcessResponse
 * rebuilds the table from the server list. LevelForXp finds the highest level whose threshold the
 * given XP reaches, starting from level 1, and caches the last answer. XpForLevel reads one
 * threshold directly.
 */
using System;
using System.Collections.Generic;

public class NDLevelRequirementsStore : NetworkDataStore
{
    public Dictionary<int, int> requirements = new Dictionary<int, int>();
}

public class NDLevelRequirements : NetworkData
{
    /// <summary>
    /// Together these cache the last LevelForXp call; the XP value -1 marks that no lookup has run
    /// yet.
    /// </summary>
    private int lastLevelCache = 0;
    private int lastXpCache = -1;

    public NDLevelRequirements(string dataTag, string urlPath) : base("NDLevelRequirements", dataTag, urlPath, QueryInterval.Default, true, "NDLevelRequirementsStore") { }
    
    public static void Configure(ref NDLevelRequirements networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDLevelRequirements(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }
    
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> dict = response as Dictionary<string, object>;
        if (dict == null)
        {
            return false;
        }
        
        if (!dict.ContainsKey("data"))
        {
            return false;
        }
        
        return true;
    }
    
    public override void ProcessResponse(ref object response)
    {
        NDLevelRequirementsStore data = new NDLevelRequirementsStore();
        this.data = data;
        // A new table makes the cached lookup stale.
        lastXpCache = -1;
        
        base.ProcessResponse(ref response);
        
        List<object> levelRequirements = (response as Dictionary<string, object>)["data"] as List<object>;
        foreach (object levelRequirementData in levelRequirements)
        {
            Dictionary<string, object> dict = levelRequirementData as Dictionary<string, object>;
            // Entries lacking either level or xp are skipped.
            if (dict.ContainsKeyAndValueNotNull("level") && dict.ContainsKeyAndValueNotNull("xp"))
            {
                data.requirements.Add(Convert.ToInt32(dict["level"]), Convert.ToInt32(dict["xp"]));
            }
        }
    }
    
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDLevelRequirementsStore();
    }
    
    // public methods
    public int LevelForXp(int xp)
    {
        // Repeat calls with the same XP return the cached level without scanning.
        if (xp == lastXpCache)
        {
            return lastLevelCache;
        }
        
        lastXpCache = xp;
        // Level 1 is the floor, so XP below every threshold still yields 1.
        lastLevelCache = 1;
        
        foreach (KeyValuePair<int, int> levelXP in (data as NDLevelRequirementsStore).requirements)
        {
            // With thresholds {2: 100, 3: 250}, 260 XP gives 3, 120 XP gives 2 and 50 XP gives 1;
            // dictionary order does not matter because the highest qualifying level wins.
            if (levelXP.Key > lastLevelCache && levelXP.Value <= xp)
            {
                lastLevelCache = levelXP.Key;
            }
        }
        
        return lastLevelCache;
    }
    
    public int XpForLevel(int level)
    {
        // Returns 0 when no table is loaded or the level has no entry.
        if (data != null && (data as NDLevelRequirementsStore).requirements.ContainsKey(level))
        {
            return (data as NDLevelRequirementsStore).requirements[level];
        }

        return 0;
    }
}
