/*
 * Fetches time-limited modifiers with a GET request. Once the reply passes the same "data"-list
 * check, each entry is grouped under a key made by joining its resource type and resource id, and
 * the store is rebuilt on each reply. getStageModifiers then looks up a group and returns the
 * value of the first entry with the wanted key that has not yet ended.
 */
using System;
using System.Collections.Generic;

public class NDLocalModifierStore : NetworkDataStore
{
    /// <summary>
    /// Keyed by resource type followed directly by resource id, so type "stage" with id 12 gives
    /// "stage12"; each list keeps its entries in reply order.
    /// </summary>
    public Dictionary<string, List<LocalModifierData>> referenceToModifiers = new Dictionary<string, List<LocalModifierData>>();

    // Default constructor
    public NDLocalModifierStore()
    {
    }
}

public class LocalModifierData
{
    public string key;
    public string value;
    public int resourceId;
    public string resourceType;
    public DateTime startAt;
    public DateTime endAt;
}
public class NDLocalModifiers : NetworkData
{
    //-----------------------------------------------------------
    //  Constructors
    //-----------------------------------------------------------
    public NDLocalModifiers(string dataTag, string urlPath) :
        base("NDLocalModifiers", dataTag, urlPath, QueryInterval.Default, true, "NDLocalModifierStore", 0f)
    {
        this.requestType = VelrilixRequestType.GET;
    }

    /// <summary>
    /// Creates the instance through the ref parameter on the first call and reconfigures the
    /// existing one on later calls.
    /// </summary>
    public static void Configure(ref NDLocalModifiers networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
            networkData = new NDLocalModifiers(dataTag, urlPath);
        else
            networkData.Configure(dataTag, urlPath);
    }

    //-----------------------------------------------------------
    //  ValidateResponse
    //
    //  Checks for validity of response obtained from the network
    //-----------------------------------------------------------
    protected override bool ValidateResponse(ref object response)
    {
        if (!(response is Dictionary<string, object>)) return false;

        Dictionary<string, object> dataDic = (Dictionary<string, object>) response;

        if (!dataDic.ContainsKey("data")) return false;
        if (!(dataDic["data"] is List<object>)) return false;

        return true;
    }

    //-----------------------------------------------------------
    //  ProcessResponse
    //
    //  Data processing logic for the default case. Can be
    //  overridden by sub-classes.
    //-----------------------------------------------------------
    public override void ProcessResponse(ref object response)
    {
        NDLocalModifierStore oData;
        // A fresh store replaces the old one, so modifiers absent from the latest reply are gone.
        this.data = oData = new NDLocalModifierStore();

        base.ProcessResponse(ref response);
        Dictionary<string, object> response_dic = (Dictionary<string, object>) response;
        List<object> resp_data = (List<object>)response_dic["data"];
        foreach (Dictionary<string, object> node in resp_data)
        {
            LocalModifierData val = ParseLocalModifierData(node);
            if (val != null)
            {
                // Entries with missing fields are still grouped: with no resource_type and no
                // resource_id the key is "0", because a null string concatenates as empty and the
                // id defaults to 0.
                string key = val.resourceType + val.resourceId.ToString();
                if (oData.referenceToModifiers.ContainsKey(key))
                    oData.referenceToModifiers[key].Add(val);
                else
                    oData.referenceToModifiers.Add(key, new List<LocalModifierData>(){val});
            }
        }
    }

    private LocalModifierData ParseLocalModifierData(Dictionary<string, object> node)
    {
        // Every field is optional; absent keys leave null strings, a zero id and DateTime.MinValue
        // for both times.
        LocalModifierData val = new LocalModifierData();
        if (node.ContainsKey("key"))
            val.key = Convert.ToString(node["key"]);
        if (node.ContainsKey("value"))
            val.value = Convert.ToString(node["value"]);
        if (node.ContainsKey("resource_id"))
            val.resourceId = Convert.ToInt32(node["resource_id"]);
        if (node.ContainsKey("resource_type"))
            val.resourceType = Convert.ToString(node["resource_type"]);

        if (node.ContainsKey("start_at"))
            val.startAt = Singleton<BingoPop>.Instance.time.StringToDateTime(node["start_at"].ToString());

        if (node.ContainsKey("end_at"))
            val.endAt = Singleton<BingoPop>.Instance.time.StringToDateTime(node["end_at"].ToString());

        return val;
    }

    //-----------------------------------------------------------
    //  GenerateEmptyData
    //
    //  If the default data is required (for whatever reason),
    //  sub-classes can over-ride this function to provide an
    //  empty instance of their sub-class of NetworkDataStore.
    //-----------------------------------------------------------
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDLocalModifierStore();
    }

    public string getStageModifiers(string key, string modifier)
    {
        if (!((NDLocalModifierStore)this.data).referenceToModifiers.ContainsKey(key))
            return null;
        List<LocalModifierData> modifierList = ((NDLocalModifierStore)this.data).referenceToModifiers[key];
        foreach (LocalModifierData modifierData in modifierList)
        {
            // Only endAt is compared with the current UTC time. An entry without end_at keeps
            // DateTime.MinValue and so never matches, and when several entries match, the first in
            // reply order wins.
            if (modifierData.key == modifier && modifierData.endAt > Singleton<BingoPop>.Instance.time.UtcNow())
            {
                return modifierData.value;
            }
        }
        // Null covers both an unknown group and a group with no live entry for that modifier key.
        return null;
    }
}
