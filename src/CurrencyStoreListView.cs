/*
 * Supplies and lays out the product rows for one CurrencyStoreView. GetList fetches the products
 * once and caches them, taking either impulse products or every store product.
 * FilteredVisibleItems then keeps only the StoreProductData entries that match productType.
 * InstantiateListViewItem picks one of two prefabs for each entry and links the item back to
 * currencyStore, and UpdateLayout sets the pivot from the item count. productType and
 * currencyStore are set from outside and read on every call, so both must be assigned before the
 * list is built.
 */
using System.Collections.Generic;
using System.Linq;

public class CurrencyStoreListView : ListView
{
    public string productType;
    public CurrencyStoreView currencyStore;
    /// <summary>
    /// Cache for GetList, built on the first call and returned as-is afterwards. A later change of
    /// productType changes what is filtered, not what was fetched.
    /// </summary>
    List<object> products;

    public override List<object> GetList()
    {
        // The impulse path runs only when a parent store is set, its name contains "impulse" in
        // any letter case, and VelrilixAb.InGroup returns true for these arguments. The fetch uses
        // the store's actionCost and the multiplier for productType as they are at the first call.
        if (currencyStore != null && currencyStore.name.ToLower().Contains("impulse") && VelrilixAb.InGroup("BP_impulse_window", "new_flow"))
        {
            if (products == null)
            {
                products = ListHelper.CastToObjectList(Singleton<BingoPop>.Instance.userController.store.GetImpulseProducts(productType,
                    currencyStore.actionCost, currencyStore.scaleData.GetMultiplier(productType)));
            }

            return products;
        }

        if (products == null)
        {
            List<StoreProductData> storeProducts = new List<StoreProductData>();
            storeProducts.AddRange(Singleton<BingoPop>.Instance.userController.store.data.storeProductData.Values);
            products = ListHelper.CastToObjectList(storeProducts);
        }
        
        return products;
    }

    protected override void UpdateLayout(List<object> list)
    {
        base.UpdateLayout(list);
        
        //if there are 6 or less products, center the pivot so they're centered in the collection view. This is a single row that uses
        //more than 1 ListView - so pivot center works here. Note that the pivot makes the list scroll (it scrolls on its x axis - regardless
        //of the pivot's x value). That's why we need to set the pivot on the fly.
        if (items.Count <= 6)
        {
            GetRectTransform().pivot = new UnityEngine.Vector2(0.5f, 0.5f);
        }
        else //default - the list will scroll on its left edge. Remember the x axis controls direction.
        {
            GetRectTransform().pivot = new UnityEngine.Vector2(0f, 0.5f);
        }
    }

    protected override List<object> FilteredVisibleItems(List<object> list)
    {
        List<object> filteredItems = new List<object>();
        // The in-line flag is true only when the setting is exactly "1". The ads flag is false on
        // Amazon builds whatever the feature says.
        bool showInLineAdStatus = Singleton<BingoPop>.Instance.userController.gameSettings.GetSetting("ShowInLineVideoAd") == "1";
        bool unityAdsStatus = Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled(VelrilixFeatureType.unity_video_ads.ToString()) && !VelrilixSettings.BuildPlatformAmazon;

        foreach(object item in list)
        {
            StoreProductData data = item as StoreProductData;
            if (data == null)
            {
                continue;
            }

            // With both flags on, an entry whose category equals productType is kept here and
            // skips the productType check below, so it is added once.
            if (unityAdsStatus == true && showInLineAdStatus == true)
            {
                if (data.category != null || data.category != "Null")
                {
                    if (data.category == productType)
                    {
                        filteredItems.Add(data);
                        continue;
                    }
                }
            }

            // Otherwise an entry is kept only when its own productType matches. Entries that match
            // none of these tests are dropped.
            if(data.productType != null && data.productType == productType)
            {
                filteredItems.Add(data);
            }
        }

        return filteredItems;
    }

    protected override ListViewItem InstantiateListViewItem(int index, object item)
    {
        string prefab;
        StoreProductData itemData = (StoreProductData)item;
        // Entries whose category equals productType, the ones kept by category in
        // FilteredVisibleItems, get the special prefab. All other entries get the standard prefab.
        if (itemData != null && itemData.category == productType)
        {
            prefab = SpecialPrefabPath();
        }
        else
        {
            prefab = PrefabPath();
        }

        var result = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(UnityEngine.Resources.Load<UnityEngine.GameObject>(prefab));

        if (result == null)
        {
            VelrilixDebug.LogError("CurrencyStoreListView ERROR: instatitation failed");
        }

        var lviScript = result.GetComponent<ListViewItem>();

        if (lviScript != null)
        {
            // The item's parent is the owning CurrencyStoreView. CurrencyStoreListViewItem reads
            // it back to get scale data, so currencyStore must be set before items are created.
            lviScript.index = index;
            lviScript.data = item;
            lviScript.parent = currencyStore;
        }
        else
        {
            VelrilixDebug.LogError("CurrencyStoreListView ERROR: instantiated a listview item without a listviewitem component");
        }

        return lviScript;
    }

    public override string PrefabPath()
    {
        return "Prefabs/LobbyView/Store/CurrencyStoreListViewItem";
    }

    public string SpecialPrefabPath()
    {
        return "Prefabs/LobbyView/Store/CurrencyStoreSpecialListViewItem";
    }
}
