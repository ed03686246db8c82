/*
 * Keeps a cached set of server feature switches, each a name mapped to an on/off flag, and reports
 * each flag to kv observers under a "features." key. The server response is checked by
 * ValidateResponse and then parsed by ProcessResponse into a fresh store. Configure creates or
 * reconfigures the instance and then replays every cached flag to observers, so listeners get
 * values even before a new response arrives. IsFeatureEnabled reads the current store and answers
 * false for unknown names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NDFeatures : NetworkData
{
    public KVNotifier kv = new KVNotifier();

    public NDFeatures(string dataTag, string urlPath) : base("NDFeatures", dataTag, urlPath, QueryInterval.Default, true, "NDFeaturesStore") { }

    /// <summary>
    /// Observer keys are namespaced: a feature "chat" is reported as "features.chat".
    /// </summary>
    public static string KVKey(string featureKey)
    {
        return "features." + featureKey;
    }
    
    public static void Configure(ref NDFeatures networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDFeatures(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
        
        // Replays whatever the store holds right now, which may be cached data rather than a fresh
        // server answer.
        foreach (KeyValuePair<string, bool> feature in (networkData.data as NDFeaturesStore).featureInfo)
        {
            networkData.kv.NotifyKVObservers(networkData, KVKey(feature.Key), feature.Value);
        }
    }
    
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> dict = response as Dictionary<string, object>;
        // A response is accepted only if it is a dictionary holding a "data" entry;
        // ProcessResponse relies on this check.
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
        // The old store is replaced before parsing, so features missing from this response are no
        // longer known.
        NDFeaturesStore data = new NDFeaturesStore();
        this.data = data;
        
        base.ProcessResponse(ref response);
        
        List<object> features = (response as Dictionary<string, object>)["data"] as List<object>;
        foreach (object featureData in features)
        {
            Dictionary<string, object> dict = featureData as Dictionary<string, object>;
            if (dict.ContainsKeyAndValueNotNull("name") && dict.ContainsKeyAndValueNotNull("enabled"))
            {
                // When a name appears twice, the first entry wins and only that entry is sent to
                // observers.
                if (!data.featureInfo.ContainsKey(dict["name"].ToString()))
                {
                    data.featureInfo.Add(dict["name"].ToString(), Convert.ToBoolean(dict["enabled"]));
                    kv.NotifyKVObservers(this, KVKey(dict["name"].ToString()), Convert.ToBoolean(dict["enabled"]));
                }

            }
        }
    }
    
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDFeaturesStore();
    }
    
    // public methods
    public bool IsFeatureEnabled(string featureKey)
    {
        // Unknown keys return false rather than throwing, and a warning is logged.
        if ((data as NDFeaturesStore).featureInfo.ContainsKey(featureKey))
        {
            return (data as NDFeaturesStore).featureInfo[featureKey];
        }
        else
        {
            VelrilixDebug.LogWarning("NDFeatures::Tried to access feature dictionary with invalid key \"" + featureKey + "\"");
            return false;
        }
    }
}
