/*
 * Fetches limited-time offers with a GET request, checks that the reply is a dictionary holding a
 * "data" list, and rebuilds the offer store from that list on every processed reply, keyed by each
 * entry's id as a string. Each entry becomes one offer object carrying its display texts, prices,
 * reward names, per-item icons built from prefixed trait keys, and the user's own start and end
 * times. Callers read the store through getCurrentOffers and GetDynamicLTO, and report offer
 * events through LogEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


//-------------------------------------------------------------------
//
//  NDDynamicLimitedOffer
//
//    Loads dynamic limited offer data from the web
//-------------------------------------------------------------------
public class NDDynamicLimitedOffer : NetworkData
{
    // Constructors
    public NDDynamicLimitedOffer(string dataTag, string urlPath) :
        base("NDDynamicLimitedOffer", dataTag, urlPath, QueryInterval.Default, true, "NDDynamicLimitedOfferStore", 0f)
    {
        this.requestType = VelrilixRequestType.GET;
    }

    /// <summary>
    /// The ref parameter lets a caller keep one instance in a field: the first call creates it, and
    /// later calls reconfigure that same object with the new tag and path instead of replacing it.
    /// </summary>
    public static void Configure(ref NDDynamicLimitedOffer networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
            networkData = new NDDynamicLimitedOffer(dataTag, urlPath);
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
        // Only the outer shape is checked here; ProcessResponse relies on it for its casts to the
        // dictionary and the "data" list, and casts the individual entries itself.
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
        NDDynamicLimitedOfferStore oData;
        // A new store replaces the previous one before parsing, so offers missing from the latest
        // reply are no longer returned.
        this.data = oData = new NDDynamicLimitedOfferStore();

        base.ProcessResponse(ref response);
        Dictionary<string, object> response_dic = (Dictionary<string, object>) response;
        List<object> resp_data = (List<object>)response_dic["data"];
        foreach (Dictionary<string, object> node in resp_data)
        {
            string recordId = Convert.ToString(node["id"]);
            // When two entries share an id, the first one in the list is kept and later ones are
            // skipped; the string form of the id is also the key GetDynamicLTO expects.
            if (!oData.idToOffer.ContainsKey(recordId))
            {
                DynamicLimitedOfferData val = ParseDynamicOffers(node);
                if (val != null)
                {
                    oData.idToOffer.Add(recordId, val);
                }
            }
        }
    }

    private DynamicLimitedOfferData ParseDynamicOffers(Dictionary<string, object> node)
    {
        DynamicLimitedOfferData val = new DynamicLimitedOfferData();
        val.id = Convert.ToInt32(node["id"]);
        val.name = Convert.ToString(node["name"]);
        val.active = Convert.ToBoolean(node["active"]);
        val.versionId = Convert.ToInt32(node["version_id"]);
        // Duration is optional and may be present but null; in both cases the field keeps its
        // default.
        if (node.ContainsKeyAndValueNotNull("duration"))
            val.duration = Convert.ToInt32(node["duration"]);

        // The traits and record sections are required, and traits must hold bg_image, hud_image,
        // show_badge, description_text, price_text and time_text, since those are read without a
        // key check.
        Dictionary<string, object> traits = (Dictionary<string, object>)node["traits"];
        val.BGImage = Convert.ToString(traits["bg_image"]);
        val.HudImage = Convert.ToString(traits["hud_image"]);
        val.ShowBadge = Convert.ToBoolean(traits["show_badge"]);

        if (traits.ContainsKey("price"))
            val.Price = Convert.ToString(traits["price"]);

        if (traits.ContainsKey("savings_value"))
            val.SavingsValue = Convert.ToString(traits["savings_value"]);

        if (traits.ContainsKey("product_id"))
            val.productRefName = Convert.ToString(traits["product_id"]);

        // This is checked after product_id, so when both keys are present product_ref_name wins;
        // the same ordering makes reward_group_name override set_name.
        if (traits.ContainsKey("product_ref_name"))
            val.productRefName = traits["product_ref_name"].ToString();
        
        if (traits.ContainsKey("virtual_currency"))
            val.VirtualCurrency = Convert.ToString(traits["virtual_currency"]);
        
        if (traits.ContainsKey("set_name"))
            val.rewardGroupName = Convert.ToString(traits["set_name"]);

        if (traits.ContainsKey("reward_group_name"))
            val.rewardGroupName = Convert.ToString(traits["reward_group_name"]);

        val.Description_Text = Convert.ToString(traits["description_text"]);
        val.Price_Text = Convert.ToString(traits["price_text"]);
        val.Time_Text = Convert.ToString(traits["time_text"]);

        if (traits.ContainsKey("badge_big_text"))
            val.BadgeBig_Text = Convert.ToString(traits["badge_big_text"]);
        if (traits.ContainsKey("badge_small_text"))
            val.BadgeSmall_Text = Convert.ToString(traits["badge_small_text"]);

        // The whole traits dictionary is kept as well, giving access to keys that are not copied
        // into named fields.
        val.traits = traits;

        if (traits.ContainsKey("button_action"))
            val.buttonAction = Convert.ToString(traits["button_action"]);
        if (traits.ContainsKey("button_reference"))
            val.buttonReference = Convert.ToString(traits["button_reference"]);

        if (node.ContainsKey("obtainables"))
            val.obtainables = (Dictionary<string, object>)node["obtainables"];

        // Icons come from keys whose first underscore-separated segment contains "item". For
        // "item1_icon_image" the segment is "item1", so every "item1_*" key is gathered into one
        // icon, and iconExists stops the other item1 keys from creating duplicates. Keys such as
        // "bg_image" give "bg" and are ignored.
        foreach (KeyValuePair<string, object> entry in traits)
        {
            string iconName = entry.Key.Split(new string[]{"_"}, StringSplitOptions.RemoveEmptyEntries)[0];
            if (!iconExists(val, iconName) && iconName.Contains("item"))
            {
                DynamicIcon icon = new DynamicIcon();
                icon.name = iconName;
                if (traits.ContainsKey(iconName + "_icon_image"))
                    icon.IconImage = Convert.ToString(traits[iconName + "_icon_image"]);
                if (traits.ContainsKey(iconName + "_show_badge"))
                    icon.ShowBadge = Convert.ToBoolean(traits[iconName + "_show_badge"]);
                if (traits.ContainsKey(iconName + "_savings_value"))
                    icon.SavingsValue = Convert.ToString(traits[iconName + "_savings_value"]);
                if (traits.ContainsKey(iconName + "_type"))
                    icon.Type = Convert.ToString(traits[iconName + "_type"]);
                if (traits.ContainsKey(iconName + "_quantity"))
                    icon.Quantity = Convert.ToString(traits[iconName + "_quantity"]);
                if (traits.ContainsKey(iconName + "_badge_big_text"))
                    icon.BadgeBig_Text = Convert.ToString(traits[iconName + "_badge_big_text"]);
                if (traits.ContainsKey(iconName + "_badge_small_text"))
                    icon.BadgeSmall_Text = Convert.ToString(traits[iconName + "_badge_small_text"]);
                // The big text is set only when the _big_text key exists. For Cherries or Coins
                // icons it is replaced by the bought amount from obtainables multiplied by the
                // multiplier, which defaults to 1.
                if (traits.ContainsKey(iconName + "_big_text"))
                {
                    icon.multiplier = 1;
                    if (traits.ContainsKey(iconName + "_multiplier"))
                        icon.multiplier = Convert.ToSingle(traits[iconName + "_multiplier"]);
                    if (icon.Type == "Cherries" && val.obtainables != null && val.obtainables.ContainsKey("bought_tokens"))
                    {
                        // Example: bought_tokens 500 with multiplier 1.5 gives 750 and a Big_Text
                        // of "750"; Convert.ToInt32 rounds to the nearest value with ties going to
                        // even, so 12.5 becomes 12.
                        double result = Convert.ToInt32(val.obtainables["bought_tokens"]) * icon.multiplier;
                        icon.Big_Text = Convert.ToInt32(result).ToString();
                    }
                    else if (icon.Type == "Coins" && val.obtainables != null && val.obtainables.ContainsKey("bought_cash"))
                    {
                        double result = Convert.ToInt32(val.obtainables["bought_cash"]) * icon.multiplier;
                        icon.Big_Text = Convert.ToInt32(result).ToString();
                    }
                    else
                        icon.Big_Text = Convert.ToString(traits[iconName + "_big_text"]);
                }
                if (traits.ContainsKey(iconName + "_small_text"))
                    icon.Small_Text = Convert.ToString(traits[iconName + "_small_text"]);
                val.icons.Add(icon);
            }
        }

        // The record holds this user's own offer window and record id; start_at and end_at go
        // through the game's time helper, and end_at is the value getCurrentOffers compares
        // against.
        Dictionary<string, object> record = (Dictionary<string, object>) node["record"];

        if (record.ContainsKey("start_at"))
            val.userStart = Singleton<BingoPop>.Instance.time.StringToDateTime(record["start_at"].ToString());

        if (record.ContainsKey("end_at"))
            val.userEnd = Singleton<BingoPop>.Instance.time.StringToDateTime(record["end_at"].ToString());

        if (record.ContainsKey("id"))
            val.recordId = Convert.ToInt32(record["id"]);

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
        // Supplies an empty store of the type that the getters cast this.data to.
        return new NDDynamicLimitedOfferStore();
    }

    /// <summary>
    /// Linear scan by exact name match; ParseDynamicOffers calls it for every item trait key before
    /// creating an icon.
    /// </summary>
    public bool iconExists(DynamicLimitedOfferData offer, string iconName)
    {
        foreach (DynamicIcon icon in offer.icons)
        {
            if (icon.name.Equals(iconName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns offers flagged active whose userEnd is still after the current UTC time; userStart
    /// is not consulted, and the list follows the store's dictionary order.
    /// </summary>
    public List<DynamicLimitedOfferData> getCurrentOffers()
    {
        List<DynamicLimitedOfferData> currOffers = new List<DynamicLimitedOfferData>();
        foreach (KeyValuePair<string, DynamicLimitedOfferData> kvp in ((NDDynamicLimitedOfferStore)this.data).idToOffer)
        {
            DynamicLimitedOfferData offer = kvp.Value;
            if (offer.active && offer.userEnd > Singleton<BingoPop>.Instance.time.UtcNow())
            {
                currOffers.Add(offer);
            }
        }
        return currOffers;
    }

    public DynamicLimitedOfferData GetDynamicLTO(string id)
    {
        // Takes the string id as stored by ProcessResponse; an unknown id returns null rather than
        // throwing.
        if (!((NDDynamicLimitedOfferStore)this.data).idToOffer.ContainsKey(id))
            return null;

        return ((NDDynamicLimitedOfferStore)this.data).idToOffer[id];
    }

    public void LogEvent(DynamicLimitedOfferData offer, string eventName)
    {
        AnalyticsEventLog eventLog = AnalyticsLogger.Create("limited_offer", eventName);
        eventLog.EventData("lto_name", offer.name);
        eventLog.EventData("duration", offer.duration);
        eventLog.EventData("price", offer.Price);
        // Each obtainable becomes a numbered pair counted from 1. For example, obtainables
        // {bought_tokens: 500, bought_cash: 1000} log item_1 = bought_tokens, amount_1 = "500",
        // item_2 = bought_cash, amount_2 = "1000", in the dictionary's enumeration order; amounts
        // are converted to integers first.
        if (offer.obtainables != null)
        {
            int i = 1;
            foreach (KeyValuePair<string, object> iconItem in offer.obtainables)
            {
                eventLog.EventData("item_" + i, iconItem.Key);
                eventLog.EventData("amount_" + i, Convert.ToInt32(iconItem.Value).ToString());
                i++;
            }
        }
        eventLog.Send();
    }
}
