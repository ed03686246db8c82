/*
 * Loads seasonal theme definitions as a list and turns each one into a ThemeData stored by name.
 * It then answers which themes are active now and what value an active theme gives a key. The base
 * class drives loading from disk, defaults and the server, and this class supplies validation,
 * parsing and the empty store.
 */
using System.Collections.Generic;

public class NDThemes : NetworkData
{
    /// <summary>
    /// The base constructor already runs Configure, which calls the overrides here before this body
    /// sets GET. That works because loading and parsing never read requestType.
    /// </summary>
    public NDThemes(string dataTag, string urlPath) : base("NDThemes", dataTag, urlPath, QueryInterval.Default, true, "NDThemesStore")
    {
        requestType = VelrilixRequestType.GET;
    }

    /// <summary>
    /// Creates the instance on first use and afterwards only reconfigures it, so callers keep one
    /// reference through tag changes.
    /// </summary>
    public static void Configure(ref NDThemes networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDThemes(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }

    protected override bool ValidateResponse(ref object response)
    {
        List<object> list = response as List<object>;
        if (list == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The new store is assigned to data before the base call so that a version stamp would land in
    /// it. For the list responses accepted here, the base finds no dictionary and leaves the stamp
    /// unset. A later theme with the same name replaces an earlier one.
    /// </summary>
    public override void ProcessResponse(ref object response)
    {
        NDThemesStore ndThemesData;
        data = ndThemesData = new NDThemesStore();

        base.ProcessResponse(ref response);

        List<object> responseList = (List<object>)response;

        foreach (Dictionary<string, object> themeDataDictionary in responseList)
        {
            ThemeData themeData = ParseThemeData(themeDataDictionary);
            if (themeData.name == null)
            {
                continue;
            }
            ndThemesData.themes[themeData.name] = themeData;
        }
    }

    private ThemeData ParseThemeData(Dictionary<string, object> node)
    {
        ThemeData themeData = new ThemeData();

        if (node.ContainsKeyAndValueNotNull("name"))
        {
            themeData.name = node["name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("start"))
        {
            themeData.start = BingoPop.Instance.time.StringToDateTime(node["start"].ToString());
        }

        if (node.ContainsKeyAndValueNotNull("end"))
        {
            themeData.end = BingoPop.Instance.time.StringToDateTime(node["end"].ToString());
        }

        themeData.themeDictionary = new Dictionary<string, string>();

        // Keys and values arrive flattened as theme_keys[0], theme_values[0] and so on. The loop
        // stops at the first index missing either one, so keys [0] and [1] with only values [0]
        // give one entry.
        for (int i = 0; (node.ContainsKeyAndValueNotNull("theme_keys[" + i + "]") && node.ContainsKeyAndValueNotNull("theme_values[" + i + "]")); ++i)
        {
            themeData.themeDictionary[node["theme_keys[" + i + "]"].ToString()] = node["theme_values[" + i + "]"].ToString();
        }

        return themeData;
    }

    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDThemesStore();
    }

    public List<ThemeData> GetActiveThemes()
    {
        System.DateTime utcNow = BingoPop.Instance.time.UtcNow();
        List<ThemeData> activeThemes = new List<ThemeData>();
        foreach (ThemeData themeData in ((NDThemesStore)data).themes.Values)
        {
            // The end is inclusive to the second: an end of 12:00:00 stays active until
            // 12:00:00.999. A theme with no end keeps default(DateTime), so it is never active.
            if (utcNow >= themeData.start && utcNow < themeData.end.AddSeconds(1))
            {
                activeThemes.Add(themeData);
            }
        }

        return activeThemes;
    }

    public string GetThemeValueForKey(string themeKey)
    {
        List<ThemeData> activeThemesList = GetActiveThemes();
        foreach (ThemeData themeData in activeThemesList)
        {
            // If several active themes define the key, whichever the dictionary enumerates first
            // wins. A null or empty key always yields null.
            if (!string.IsNullOrEmpty(themeKey) && themeData.themeDictionary.ContainsKey(themeKey))
            {
                return themeData.themeDictionary[themeKey];
            }
        }

        return null;
    }

}
