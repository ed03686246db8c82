/*
 * Loads the coin-to-cherry converter setting from the server with a GET request and exposes it as
 * CherryConverterData. A response must be a dictionary holding active, coins_to_cherry_ratio and
 * starting_cherry_percentage. ProcessResponse replaces the store and converts each of those
 * values. Configure creates or reconfigures the instance and then tells KV observers the current
 * active value.
 */
using System;
using System.Collections.Generic;

public class NDCherryConverter : NetworkData
{
    /// <summary>
    /// Observers registered here are told the active flag under the key "active" each time
    /// Configure runs.
    /// </summary>
    public KVNotifier kv = new KVNotifier();

    public NDCherryConverter(
        string dataTag,
        string urlPath,
        float maxQueryDelay = 0) : base(typeof(NDCherryConverter).Name, dataTag, urlPath, NetworkData.QueryInterval.Default, true, typeof(NDCherryConverterStore).Name, maxQueryDelay)
    {
        requestType = VelrilixRequestType.GET;
    }

    // Constructs the configurable parameters of NDCherryConverter
    public static void Configure(ref NDCherryConverter networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDCherryConverter(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }

        // This is sent on every Configure call, whether the instance is new or reused, using
        // whatever data the store holds at that moment.
        networkData.kv.NotifyKVObservers(networkData, "active", networkData.GetCherryConverterData().active);
    }

    // Verify if response contains any data
    protected override bool ValidateResponse(ref object response)
    {
        var dict = response as Dictionary<string, object>;
        if (dict == null)
        {
            return false;
        }

        if (!dict.ContainsKey("active"))
        {
            return false;
        }

        if (!dict.ContainsKey("coins_to_cherry_ratio"))
        {
            return false;
        }

        if (!dict.ContainsKey("starting_cherry_percentage"))
        {
            return false;
        }

        return true;
    }

    // Do the processing of the network resopnse, sort it into data for use by the game
    public override void ProcessResponse(ref object response)
    {
        // A new store replaces the old one before base processing, and the lookups below rely on
        // the three keys that ValidateResponse checks.
        data = new NDCherryConverterStore();
        NDCherryConverterStore store = (NDCherryConverterStore)data;
        base.ProcessResponse(ref response);

        var dict = (Dictionary<string, object>)response;

        store.cherryConverterData.active = Convert.ToBoolean(dict["active"]);
        // The server's coins_to_cherry_ratio becomes coinsPerCherry, converted to an int.
        store.cherryConverterData.coinsPerCherry = Convert.ToInt32(dict["coins_to_cherry_ratio"]);
        store.cherryConverterData.startingCherryPercentage = Convert.ToSingle(dict["starting_cherry_percentage"]);
    }

    // Generates an empty data placeholder
    protected override NetworkDataStore GenerateEmptyData()
    {
        NDCherryConverterStore store = new NDCherryConverterStore();

        return store;
    }

    // Accessor functions for NDCherryConverter
    public CherryConverterData GetCherryConverterData()
    {
        return ((NDCherryConverterStore)data).cherryConverterData;
    }
}
