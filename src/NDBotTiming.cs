/*
 * Fetches per-stage bot bingo timing curves from the server and samples bot bingo times from them.
 * ProcessResponse replaces the store and turns each stage's list of time and
 * cumulative-probability points into a BotTimingData entry. GenerateBingoTimeForStage then draws a
 * random value, conditions it on the bot not having won before a minimum time, and interpolates a
 * time along the curve. Configure creates the instance or reconfigures an existing one held by the
 * caller.
 */
using System.Collections.Generic;
using UnityEngine;
using fastJSON;
using System;

public class BotTimingData
{
    public string key;
    public List<Point> points;
    /// <summary>
    /// One sample of a cumulative curve: by this time, this fraction of bots has called bingo. The
    /// sampling interpolates between neighbours, so points are read in increasing time and cdf
    /// order.
    /// </summary>
    public struct Point
    {
        public float time;
        public float cdf;
    }
}

// This is a great example of a static network data source that doesn't validate on time
public class NDBotTiming : NetworkData
{
    public NDBotTiming(
        string dataTag, 
        string urlPath, 
        float maxQueryDelay = 0) : base(typeof(NDBotTiming).Name, dataTag, urlPath, NetworkData.QueryInterval.Default, false, typeof(NDBotTimingStore).Name, maxQueryDelay)
    {}

    // Constructs the configurable parameters of NDBotTiming
    public static void Configure(ref NDBotTiming networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDBotTiming(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }

    // Verify if response contains any data
    protected override bool ValidateResponse(ref object response)
    {
        var dict = response as Dictionary<string, object>;
        if (dict == null)
        {
            return false;
        }

        // Check that 'data' is in the response
        if(!dict.ContainsKey("data"))
        {
            return false;
        }

        return true;
    }

    // Do the processing of the network resopnse, sort it into data for use by the game
    public override void ProcessResponse(ref object response)
    {
        // A fresh store is made for every response, so stages missing from the new data disappear.
        // Keys come from the response dictionary, so Add never meets a duplicate.
        data = new NDBotTimingStore();
        NDBotTimingStore store = (NDBotTimingStore)data;
        base.ProcessResponse(ref response);

        Dictionary<string, object> dict = (Dictionary<string, object>)response;

        Dictionary<string, object> timingDict = (Dictionary<string, object>)dict["data"];

        foreach (KeyValuePair<string, object> stageItem in timingDict)
        {
            List<object> node = (List<object>)stageItem.Value;
            BotTimingData timingData = ParseBotTimingData(stageItem.Key, node);
            if (timingData != null)
            {
                store.timing.Add(timingData.key, timingData);
            }
        }
    }

    // Generates an empty data placeholder
    protected override NetworkDataStore GenerateEmptyData()
    {
        // The missing-default-data error is logged unless the debug setting suppresses it, and an
        // empty store is returned either way.
        if (!VelrilixEnvironment<BingoEnvironment>.Instance.DebugIgnoreDefaultData)
        {
            VelrilixDebug.LogError("NDBotTiming requires default data!");
        }
        NDBotTimingStore store = new NDBotTimingStore();
        return store;
    }

    public float GenerateBingoTimeForStage(string stageKey, float minimumBingoTime)
    {
        // An unknown stage falls back to the stage1 curve, which must then exist and hold at least
        // one point.
        if(!((NDBotTimingStore)data).timing.ContainsKey(stageKey))
        {
            stageKey = "stage1";
        }
        BotTimingData timingData = ((NDBotTimingStore)data).timing[stageKey];

        float value = UnityEngine.Random.Range(0f, 1f);
        float bingoTime = -1;
        bool reachedMinimumTime = false;

        BotTimingData.Point prev = timingData.points[0];
        foreach (BotTimingData.Point point in timingData.points)
        {
            // At the first point at or past the minimum time, the draw is rescaled into the range
            // from that point's cdf to 1. For example, cdf 0.4 and draw 0.5 give 0.5 × 0.6 + 0.4 =
            // 0.7, so only outcomes after that point remain.
            if (reachedMinimumTime == false && point.time >= minimumBingoTime)
            {
                value *= (1f - point.cdf); 
                value += point.cdf;
                reachedMinimumTime = true;
            }

            if (reachedMinimumTime && point.cdf >= value)
            {
                // Linear interpolation between neighbouring points: prev (10 s, 0.5) and point (20
                // s, 0.9) with value 0.7 give 10 + 10 × 0.2 / 0.4 = 15 s.
                bingoTime = prev.time + ((point.time - prev.time) * (value - prev.cdf) / (point.cdf - prev.cdf));
                break;
            }
            prev = point;
        }
        // If no point's cdf reaches the value, the last point's time is used.
        if (bingoTime == -1)
        {
            bingoTime = timingData.points[timingData.points.Count - 1].time;
        }

        // Before the rigged tutorial game has been played, the tutorial bot scale is used in place
        // of DebugBotScale.
        if(!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame))
        {
            return bingoTime * Singleton<BingoPop>.Instance.tutorialController.tutorialBotScale;
        }

        return bingoTime * VelrilixEnvironment<BingoEnvironment>.Instance.DebugBotScale;
    }

    private BotTimingData ParseBotTimingData(string key, List<object> node)
    {
        var data = DefaultBotTimingData(key);

        // Each point's time is stored unscaled; GenerateBingoTimeForStage applies DebugBotScale
        // to the result outside the tutorial.
        foreach (Dictionary<string, object> pointDict in node)
        {
            data.points.Add(new BotTimingData.Point
            {
                time = Convert.ToSingle(pointDict["t"]),
                cdf = Convert.ToSingle(pointDict["cdf"])
            });
        }

        return data;
    }
    private BotTimingData DefaultBotTimingData(string key)
    {
        return new BotTimingData()
        {
            key = key,
            points = new List<BotTimingData.Point>()
        };
    }
}
