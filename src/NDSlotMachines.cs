/*
 * Loads each stage's prize-wheel setup from the server into a store keyed by stage_id, and returns
 * the entry for a given stage id. ProcessResponse keeps only entries that carry a stage_id.
 * ParseSlotMachineData starts each one from DefaultSlotMachineData and overwrites the reel images,
 * prizes, ticker text and postcard flag with whatever the entry provides. Each prize's reward
 * becomes a one-element bundle whose product depends on its currency: powerups are named through
 * the item catalogue, and postcards through the stage key parsed earlier in the same entry.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Store object for NDSlotMachines. It is made up of a dictionary with keys mapped to slotMachineData. This store is not a global one (is part of NDSlotMachines)
/// </summary>
public class NDSlotMachinesStore : NetworkDataStore {
    /// <summary>
    /// Keys are stage_id values as strings, which is why GetSlotMachineDataForStage converts its
    /// int argument with ToString.
    /// </summary>
    public Dictionary<string, SlotMachineData> slotMachineInfo = new Dictionary<string, SlotMachineData>();
}

/// <summary>
/// NetworkData adapter for the Slot Machine. This gets all the information about the reels, probabilities, prize types and so on.
/// </summary>
public class NDSlotMachines : NetworkData
{
    public NDSlotMachines(string dataTag, string urlPath) : base("NDSlotMachines", dataTag, urlPath)
    {
    }

    /// <summary>
    /// Variant of Configure where you can pass a reference pointer to a NDSlotMachines so we only configure it if it hasn't been set.
    /// </summary>
    /// <param name="networkData"></param>
    /// <param name="dataTag"></param>
    /// <param name="urlPath"></param>
    public static void Configure(ref NDSlotMachines networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDSlotMachines(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }

    private static Dictionary<string, int> weights;

    /// <summary>
    /// For example, id 3 reads key "3". A stage with no entry throws KeyNotFoundException; this
    /// lookup never falls back to DefaultSlotMachineData.
    /// </summary>
    public SlotMachineData GetSlotMachineDataForStage(int id) {
        return ((NDSlotMachinesStore) data).slotMachineInfo[id.ToString()];
    }

    /// <summary>
    /// Only the top-level shape is checked here. Missing fields inside each entry surface later as
    /// exceptions during parsing.
    /// </summary>
    protected override bool ValidateResponse(ref object response) {

        Dictionary<string, object> r = response as Dictionary<string, object>;
        if (r == null) {
            return false;
        }

        if (!r.ContainsKey("data")) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Processes the response from the CMS.
    /// </summary>
    /// <param name="response"></param>
    public override void ProcessResponse(ref object response) {
        // Replacing the store first ensures stages from an earlier response do not linger.
        data = new NDSlotMachinesStore();
        NDSlotMachinesStore nds = (NDSlotMachinesStore)data;
        base.ProcessResponse(ref response);
        Dictionary<string, object> r = (Dictionary<string, object>)response;

        List<object> slotMachines = (List<object>)r["data"];
        foreach (Dictionary<string, object> slotData in slotMachines) {
            if (slotData.ContainsKeyAndValueNotNull("stage_id")) // If it is within a bingo pop stage
            {
                SlotMachineData nextSlot = ParseSlotMachineData(slotData);
                // A repeated stage_id makes Add throw and stops processing the remaining entries.
                nds.slotMachineInfo.Add(nextSlot.slotKey, nextSlot);
            }
        }
    }

    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDSlotMachinesStore();
    }

    private SlotMachineData ParseSlotMachineData(Dictionary<string, object> node) {
        // Starting from the defaults means any section the entry omits keeps the default ticker
        // text, empty prize and reel collections, and forcePostcard false.
        SlotMachineData smd = DefaultSlotMachineData();

        // values from API
        if (node.ContainsKeyAndValueNotNull("stage_id")) {
            smd.slotKey = Convert.ToString(node["stage_id"]);
        }
        if (node.ContainsKeyAndValueNotNull("stage_reference")) {
            // Drops the first five characters without checking what they are, so "stage12" becomes
            // "12". A value shorter than five characters throws ArgumentOutOfRangeException.
            smd.stageKey = node["stage_reference"].ToString().Substring("stage".Length); // Remove the "stage" text
        }

        if (node.ContainsKeyAndValueNotNull("reel")) {
            foreach (Dictionary<string, object> reelElement in (List<object>)node["reel"]) {
                if (reelElement.ContainsKeyAndValueNotNull("image")) {
                    // Reel entries without an image are skipped. Those with one must also carry an
                    // "id", and a repeated id throws from Add.
                    smd.reelElements.Add(reelElement["id"].ToString(), reelElement["image"].ToString());
                }
            }
        }

        // All possible outcomes on the reels 
        if (node.ContainsKeyAndValueNotNull("prizes")) {
            foreach (Dictionary<string, object> prize in (List<object>)node["prizes"]) {
                // Every field read here is required, and a missing key throws
                // KeyNotFoundException. stageKey must already be parsed at this point because
                // postcard rewards use "stage" plus that key; without stage_reference it is the
                // default "1".
                smd.prizes.Add(new SlotMachineData.Prize() {
                    name = prize["name"].ToString(), // For debugging purposes
                    nameLocalized = prize["name_localized"].ToString(),
                    nameLocalizedPluralized = prize["name_localized_pluralized"].ToString(),
                    probability = Convert.ToSingle(prize["probability"]),
                    image = prize["image"].ToString(),
                    reels = Convert.ToInt32(prize["reels"]), // Amount of reels to be shown when winning with _this_ prize
                    gameRewardData = ParseSlotMachinePrizeRewardData(prize, "stage" + smd.stageKey)
                });
            }
        }

        // Amount of messages used to alert the player of the probabilities, postcards to be won and so on
        if (node.ContainsKeyAndValueNotNull("ticker")) {
            foreach (Dictionary<string, object> tickerData in (List<object>)node["ticker"])
            {
                // Only the first entry holding either message is used, and within an entry the
                // localized message wins. Entries holding neither are passed over. If no entry
                // qualifies, the default ticker text stays.
                if (tickerData.ContainsKeyAndValueNotNull("message_localized")) {
                    smd.tickerText = tickerData["message_localized"].ToString();
                    smd.tickerTextLocalized = true;
                    break; // just one for now
                } else if (tickerData.ContainsKeyAndValueNotNull("message")){
                    smd.tickerText = tickerData["message"].ToString();
                    smd.tickerTextLocalized = false;
                    break;
                }
            }
        }

        // Whether there will be an awarding of a postcard to the player per win
        if (node.ContainsKeyAndValueNotNull("force_postcard"))
        {
            // Convert.ToBoolean accepts a boolean, the strings "true" or "false", or a number,
            // where any non-zero value counts as true.
            smd.forcePostcard = Convert.ToBoolean(node["force_postcard"]);
        }

        return smd;
    }

    private ContextualGameRewardData ParseSlotMachinePrizeRewardData(Dictionary<string, object> node, string stageKey)
    {
        string product;

        // For example, currency "powerup" with powerup_id 7 takes the catalogue name for 7.
        // "postcard" builds an item from the stage key, and any other currency string is used
        // directly as the product.
        switch (node["currency"].ToString())
        {
            case "powerup":
                int pID = Convert.ToInt32(node["powerup_id"]);
                product = Singleton<BingoPop>.Instance.itemCatalogue.PowerupNameForId(pID);
                break;

            case "postcard":
                product = ItemConstants.Postcard.Unmerged(stageKey);
                break;

            default:
                product = node["currency"].ToString();
                break;
        }
        
        ContextualGameRewardData gameRewardData = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.SlotMachine, String.Empty);
        // The bundle holds one inventory element for the chosen product, with "amount" as its
        // quantity.
        gameRewardData.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.SlotMachine, "inventory", product, Convert.ToInt32(node["amount"])));
        return gameRewardData;
    }


    // There is always a default
    private SlotMachineData DefaultSlotMachineData()
    {
        // slotKey is always overwritten in parsing, because only entries with a stage_id reach
        // here.
        SlotMachineData smd = new SlotMachineData();
        smd.slotKey = "1";
        smd.stageKey = "1";
        smd.prizes = new List<SlotMachineData.Prize>();
        smd.reelElements = new Dictionary<string, string>();
        // The default text is flagged as localized, so it is handled the same way as a
        // message_localized value.
        smd.tickerText = "BP#Pull the lever to win prizes!";
        smd.tickerTextLocalized = true;
        smd.forcePostcard = false;
        return smd;
    }

}
