/*
 * Loads level-banded purchase multipliers and works out which band the current player level falls
 * in. Each entry of the reply's "data" list is parsed into a PurchaseScaleData and stored under
 * its position (0, 1, 2 and so on), which lets GetNextPurchaseScale step to the following band by
 * index. Callers ask for a multiplier by item name and get 1 when no band matches.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Keys are list positions assigned by ProcessResponse, not player levels.
/// </summary>
public class NDPurchaseScalesStore : NetworkDataStore
{
    public Dictionary<int, PurchaseScaleData> scaleInfo = new Dictionary<int, PurchaseScaleData>();
}

public class NDPurchaseScales : NetworkData
{
    public NDPurchaseScales(string dataTag, string urlPath)
        : base("NDPurchaseScales", dataTag, urlPath, QueryInterval.Default, true, "NDPurchaseScalesStore")
    {
        requestType = VelrilixRequestType.GET;
    }

    public static void Configure(ref NDPurchaseScales networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDPurchaseScales(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }
    #region API Get Methods
    /// <summary>
    /// Maps "tokens" to the cherry multiplier and "cash" to the coin multiplier; any other name, or
    /// a level outside every band, yields the neutral multiplier 1.
    /// </summary>
    public float GetPurchaseScaleForItem(string itemName)
    {
        PurchaseScaleData purchaseScale = GetCurrentPurchaseScale();

        if (purchaseScale != null)
        {
            if (itemName == "tokens")
            {
                return purchaseScale.cherryMultiplier;
            }
            else if (itemName == "cash")
            {
                return purchaseScale.coinMultiplier;
            }
        }

        return 1f;
    }

    /// <summary>
    /// Returns the first band, in dictionary enumeration order, whose inclusive min and max contain
    /// the player's level, so when bands overlap the one found first wins. Example: level 12 with
    /// bands 1–10 and 11–20 returns the second band.
    /// </summary>
    public PurchaseScaleData GetCurrentPurchaseScale()
    {
        // We need to find out the first one to match
        foreach (PurchaseScaleData scaleData in (data as NDPurchaseScalesStore).scaleInfo.Values)
        {
            if (BingoPop.Instance.userController.Level >= scaleData.minLevel
                && BingoPop.Instance.userController.Level <= scaleData.maxLevel)
            {
                return scaleData;
            }
        }

        // No corresponding multiplier (empty data)
        return null;
    }

    /// <summary>
    /// Finds the current band's position by comparing references, then returns the entry one
    /// position later. Example: with three bands and level 12 matching index 1, it returns index 2;
    /// a match at index 2 returns null.
    /// </summary>
    public PurchaseScaleData GetNextPurchaseScale()
    {
        NDPurchaseScalesStore store = data as NDPurchaseScalesStore;

        int currentIndex = -1;
        PurchaseScaleData currentPurchaseScale = GetCurrentPurchaseScale();

        if (currentPurchaseScale == null)
        {
            return null;
        }

        for (int i = 0; i < store.scaleInfo.Count; i++)
        {
            if (store.scaleInfo[i] == currentPurchaseScale)
            {
                currentIndex = i;
                break;
            }
        }

        // Null when the current band was not found among the keys or is the last band, so there is
        // nothing further to step to.
        if (currentIndex == -1 || currentIndex == store.scaleInfo.Count - 1)
        {
            return null;
        }
        else
        {
            return store.scaleInfo[currentIndex + 1];
        }
    }
    #endregion
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDPurchaseScalesStore();
    }

    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> inKeys = response as Dictionary<string, object>;
        if (inKeys == null) // Something went wrong, we were expecting a JSON object not a list
        {
            return false;
        }
        if (!inKeys.ContainsKey("data")) // Something went wrong, we expected these values from this endpoint
        {
            return false;
        }

        return true;
    }

    public override void ProcessResponse(ref object response)
    {
        data = new NDPurchaseScalesStore();
        NDPurchaseScalesStore store = data as NDPurchaseScalesStore;

        base.ProcessResponse(ref response);

        Dictionary<string, object> config = response as Dictionary<string, object>;
        List<object> scaleList = config["data"] as List<object>;

        // dataCount gives consecutive keys starting at 0, which the index loop in
        // GetNextPurchaseScale depends on.
        int dataCount = 0;
        foreach (Dictionary<string, object> scaleInfo in scaleList)
        {
            PurchaseScaleData aPurchaseScaleData = ParseScaleData(scaleInfo);

            store.scaleInfo.Add(dataCount, aPurchaseScaleData);
            dataCount++;
        }
    }
    #region Parser Methods
    /// <summary>
    /// Fields missing from the node keep PurchaseScaleData's own initial values; this parser
    /// applies no defaults.
    /// </summary>
    private PurchaseScaleData ParseScaleData(Dictionary<string, object> node)
    {
        PurchaseScaleData parsedData = new PurchaseScaleData();

        if (node.ContainsKeyAndValueNotNull("min_level"))
        {
            parsedData.minLevel = Convert.ToInt32(node["min_level"]);
        }

        if (node.ContainsKeyAndValueNotNull("max_level"))
        {
            parsedData.maxLevel = Convert.ToInt32(node["max_level"]);
        }

        if (node.ContainsKeyAndValueNotNull("coin_multiplier"))
        {
            parsedData.coinMultiplier = Convert.ToSingle(node["coin_multiplier"]);
        }

        if (node.ContainsKeyAndValueNotNull("cherry_multiplier"))
        {
            parsedData.cherryMultiplier = Convert.ToSingle(node["cherry_multiplier"]);
        }

        if (node.ContainsKeyAndValueNotNull("image_path"))
        {
            parsedData.imagePath = node["image_path"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("badge_alignment"))
        {
            parsedData.badgeAlignment = node["badge_alignment"].ToString();
        }

        return parsedData;
    }
    #endregion
}
