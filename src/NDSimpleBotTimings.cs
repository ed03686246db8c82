/*
 * Fetches, for each bot type, a list of timings and a variance, and serves them by type with a
 * fallback to the "default" entry. ProcessResponse rebuilds the store from the "data" array and
 * scales each timing by the environment's DebugBotScale while parsing, so the getters return
 * values that are already scaled. Both getters read the same store and need a "default" entry for
 * any type they were not sent.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Store for Bot Data which consists in a bot type (as key) and an object for the timing and its variance.
/// </summary>
public class NDSimpleBotStore : NetworkDataStore {
    /// <summary>
    /// Keyed by the response's "bot_type" string. A "default" key must exist for the getters'
    /// fallback to work.
    /// </summary>
    public Dictionary<string, OfflineBotTimingData> botTypeToTimings = new Dictionary<string, OfflineBotTimingData>();
}

public class OfflineBotTimingData {
    // Timings are the main value to be used to determine the timing of a failure or a success
    public List<double> timings;

    // Variance is used as an 'error divider' showing how small an error is
    public double variance;

    public OfflineBotTimingData() {
        // Starts with an empty list so parsing can append to it directly.
        timings = new List<double>();
    }
}

/// <summary>
/// Contains the bot timings retrieved from the CMS. It is mainly used to configure the chain of timings for bots with which the player can access bingo cards.
/// </summary>
public class NDSimpleBotTimings : NetworkData
{
    
    public NDSimpleBotTimings(string dataTag, string urlPath) : base("NDSimpleBotTimings", dataTag, urlPath)
    {
        requestType = VelrilixRequestType.GET;
    }

    /// <summary>
    /// Variant of Configure where you can pass a reference pointer to a NDSimpleBotTimings so we only configure it if it hasn't been set.
    /// </summary>
    /// <param name="networkData"></param>
    /// <param name="dataTag"></param>
    /// <param name="urlPath"></param>
    public static void Configure(ref NDSimpleBotTimings networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDSimpleBotTimings(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }

    /// <summary>
    /// Accepts only a dictionary with a "data" key. ProcessResponse casts that value to a list of
    /// dictionaries.
    /// </summary>
    protected override bool ValidateResponse(ref object response)
    {

        Dictionary<string, object> r = response as Dictionary<string, object>;
        if (r == null) {
            return false;
        }

        if (!r.ContainsKey("data")) {
            return false;
        }

        return true;
    }

    public override void ProcessResponse(ref object response)
    {
        // A fresh store means bot types from an earlier response are dropped.
        data = new NDSimpleBotStore();
        NDSimpleBotStore nds = (NDSimpleBotStore)data;
        base.ProcessResponse(ref response);
        Dictionary<string, object> r = (Dictionary<string, object>)response;

        List<object> botPrefixList = (List<object>)r["data"];
        foreach (Dictionary<string, object> botPrefix in botPrefixList) {
            // Every element must contain "bot_type"; the dictionary indexer throws
            // KeyNotFoundException when it is absent.
            string botPrefixKey = Convert.ToString(botPrefix["bot_type"]);

            // Sets up a bot per bot type
            OfflineBotTimingData nextBotTimings = ParseOfflineBotTimingData(botPrefix);
            if (nextBotTimings != null) {
                // A repeated bot_type makes Add throw, which stops parsing the rest of the list.
                nds.botTypeToTimings.Add(botPrefixKey, nextBotTimings);
            }
        }
    }

    private OfflineBotTimingData ParseOfflineBotTimingData(Dictionary<string, object> node) {
        OfflineBotTimingData botTimings = new OfflineBotTimingData();

        // "variance_timing" and "timings" are both required keys. The variance is stored as-is and
        // is not scaled.
        botTimings.variance = Convert.ToDouble(node["variance_timing"]);

        List<object> timings = (List<object>)node["timings"];
        foreach (object timing in timings)
        {
            // For example, a timing of 2.5 with DebugBotScale 2 is stored as 5.0. Scaling happens
            // once, here, so callers must not apply it again.
            botTimings.timings.Add(Convert.ToDouble(timing) * Convert.ToDouble(VelrilixEnvironment<BingoEnvironment>.Instance.DebugBotScale));
        }

        return botTimings;
    }

    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDSimpleBotStore();
    }

    /// <summary>
    /// Returns the stored list itself, so a caller that changes it changes the store. An unknown
    /// type falls back to "default", and KeyNotFoundException is thrown if "default" is also
    /// absent.
    /// </summary>
    public List<double> getOfflineBotTimesForStage(string botType) {
        if (((NDSimpleBotStore)data).botTypeToTimings.ContainsKey(botType)) {
            return ((NDSimpleBotStore)data).botTypeToTimings[botType].timings;
        }
        return ((NDSimpleBotStore)data).botTypeToTimings["default"].timings;
    }

    /// <summary>
    /// Uses the same fallback as the timings getter. The value returned is the raw variance, never
    /// multiplied by DebugBotScale.
    /// </summary>
    public double getBotVarianceForStage(string botType) {
        if (((NDSimpleBotStore)data).botTypeToTimings.ContainsKey(botType)) {
            return ((NDSimpleBotStore)data).botTypeToTimings[botType].variance;
        }
        return ((NDSimpleBotStore)data).botTypeToTimings["default"].variance;
    }

}
