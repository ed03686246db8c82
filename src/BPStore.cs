/*
 * The game's store: the product list from the server (the store path of the network data endpoints),
 * purchases paid with virtual currency through the inventory, and real-money products handed to the
 * payment provider. The reply is {"products": [...], "daubers": [...]}; each product's keys are the
 * snake_case names of the StoreProductData / DauberProductData fields ("vendor_product_id", "cost", ...).
 */
using System;
using System.Collections.Generic;
using TalleTec;

/// <summary>
/// Holds the store's product lists in data, which each successful QueryServer replaces whole, so
/// anyone holding the old StoreData never sees a half-parsed state. Configure creates the instance
/// on first use and otherwise only swaps its url. The lookup helpers filter data.storeProductData
/// by product type, and GetImpulseProducts ranks those by pack size against a cost.
/// PurchaseItemsWithVirtualCurrency checks the player's balance and books cost and items as one
/// inventory transaction. InitializePaymentProvider runs only after a parse and gives every product
/// priced outside the cash and tokens currencies to the purchase controller.
/// </summary>
public class BPStore
{
	public enum StoreType
	{
		/// <summary>
		/// BDShowStore opens the coin store for Cash, the cherry store for Tokens and the general
		/// store for anything else.
		/// </summary>
		Cash,
		Tokens,
		All
	}

	public class StoreData
	{
		// Products by vendor product id.
		public Dictionary<string, StoreProductData> storeProductData = new Dictionary<string, StoreProductData>();
		/// <summary>
		/// Products whose product_type is "scratcher"; the same objects also sit in
		/// storeProductData.
		/// </summary>
		public List<StoreProductData> scratcherProducts = new List<StoreProductData>();
		/// <summary>
		/// Every dauber in the reply, active or not; GetDauberProducts does the filtering.
		/// </summary>
		public List<DauberProductData> dauberProducts = new List<DauberProductData>();
		// Rewarded videos watched for cherries.
		public int videoAdViewsCherry;
	}

	public const string ScratcherProductType = "scratcher";

	/// <summary>
	/// Replaced, never edited, by each successful parse.
	/// </summary>
	public StoreData data = new StoreData();

	private string url;

	public static void Configure(ref BPStore store, string url)
	{
		if (store == null)
		{
			store = new BPStore();
		}
		store.url = url;
	}

	// Reads the product list; with queryPurchases the real-money products are then handed to the payment provider.
	public void QueryServer(Action<bool> onComplete, bool queryPurchases = false)
	{
		// No url configured, so the caller hears of failure without a request being made.
		if (string.IsNullOrEmpty(url))
		{
			if (onComplete != null)
			{
				onComplete(false);
			}
			return;
		}
		VelrilixWeb.MakeRequest(url, VelrilixRequestType.GET, new Dictionary<string, object>(),
			delegate(VelrilixRequest request)
			{
				Dictionary<string, object> reply = request.json as Dictionary<string, object>;
				// A reply that is not a JSON object fails without touching data or the payment
				// provider.
				if (reply != null)
				{
					Parse(reply);
					if (queryPurchases)
					{
						// Runs after Parse so the provider is given the freshly parsed products.
						InitializePaymentProvider();
					}
				}
				if (onComplete != null)
				{
					onComplete(reply != null);
				}
			},
			delegate(VelrilixRequest request)
			{
				if (onComplete != null)
				{
					onComplete(false);
				}
			});
	}

	public List<StoreProductData> GetStoreProductsByProductType(string productType)
	{
		List<StoreProductData> products = new List<StoreProductData>();
		// The order follows dictionary enumeration, not the order of the reply.
		foreach (StoreProductData product in data.storeProductData.Values)
		{
			if (product.productType == productType)
			{
				products.Add(product);
			}
		}
		return products;
	}

	// Products of the type whose (scaled) quantity covers actionCost, smallest first; the biggest one when none does.
	public List<StoreProductData> GetImpulseProducts(string productType, int actionCost, float multiplier)
	{
		List<StoreProductData> products = GetStoreProductsByProductType(productType);
		// Ascending by quantity plus bonus, so the result below comes smallest-first.
		products.Sort((a, b) => (a.quantity + a.bonus).CompareTo(b.quantity + b.bonus));
		// Example: packs of 100+0, 500+50 and 1000+200 with actionCost 400 and multiplier 1 keep
		// 550 and 1200; with actionCost 2000 none qualifies, but multiplier 2 would keep 1200
		// (2400 ≥ 2000).
		List<StoreProductData> enough = products.FindAll(p => (p.quantity + p.bonus) * multiplier >= actionCost);
		if (enough.Count == 0 && products.Count > 0)
		{
			// When no pack covers the cost, the largest is still offered; a type with no products
			// gives an empty list.
			enough.Add(products[products.Count - 1]);
		}
		return enough;
	}

	public List<DauberProductData> GetDauberProducts()
	{
		// FindAll builds a new list, so changing it leaves data.dauberProducts as it was.
		return data.dauberProducts.FindAll(d => d.active);
	}

	// Pays cost (a negative amount of currency) for the items through the inventory; false when the player has too little.
	public void PurchaseItemsWithVirtualCurrency(KeyValuePair<string, int>[] items, string currency, int cost, Action<bool> onComplete, string eventName, string sourceSink)
	{
		InventoryController inventory = Singleton<BingoPop>.Instance.userController.Inventory;
		// cost is a negative delta: a balance of 100 with cost -150 gives -50, so the purchase is
		// refused and no transaction is made.
		if (inventory.QuantityOfItem(currency) + cost < 0)
		{
			if (onComplete != null)
			{
				onComplete(false);
			}
			return;
		}
		// Currency and items share one delta map, so an item keyed like the currency, or listed
		// twice, adds to the same entry; TryGetValue leaves quantity at 0 for a new key.
		Dictionary<string, int> deltas = new Dictionary<string, int>();
		deltas[currency] = cost;
		foreach (KeyValuePair<string, int> item in items)
		{
			int quantity;
			deltas.TryGetValue(item.Key, out quantity);
			deltas[item.Key] = quantity + item.Value;
		}
		inventory.Transaction(deltas, eventName, sourceSink);
		// Success is reported straight after Transaction is called, with nothing awaited.
		if (onComplete != null)
		{
			onComplete(true);
		}
	}

	private void Parse(Dictionary<string, object> reply)
	{
		StoreData parsed = new StoreData();
		// The video-ad view count is not in the reply, so it is carried over into the new data.
		parsed.videoAdViewsCherry = data.videoAdViewsCherry;
		foreach (Dictionary<string, object> node in Nodes(reply, "products"))
		{
			StoreProductData product = new StoreProductData();
			ReadBase(product, node);
			product.currencySymbol = Text(node, "currency_symbol");
			product.currencyCode = Text(node, "currency_code");
			product.quantity = Int(node, "quantity");
			product.bonus = Int(node, "bonus");
			product.rewardGroupName = Text(node, "reward_group_name");
			product.imageName = Text(node, "image_name");
			product.productType = Text(node, "product_type");
			product.currency = Text(node, "currency");
			product.category = Text(node, "category");
			product.currentClaimed = Int(node, "current_claimed");
			product.viewsPerDay = Int(node, "views_per_day");
			product.description = Text(node, "description");
			product.descriptionLocalized = Text(node, "description_localized");
			product.bannerText = Text(node, "banner_text");
			product.bannerTextLocalized = Text(node, "banner_text_localized");
			// Keyed by vendor product id, or by ref name when that is missing; a later product
			// with the same key replaces the earlier one here, yet scratcherProducts keeps both.
			parsed.storeProductData[product.vendorProductId ?? product.refName] = product;
			if (product.productType == ScratcherProductType)
			{
				parsed.scratcherProducts.Add(product);
			}
		}
		foreach (Dictionary<string, object> node in Nodes(reply, "daubers"))
		{
			DauberProductData dauber = new DauberProductData();
			ReadBase(dauber, node);
			dauber.productId = Text(node, "product_id");
			dauber.section = Text(node, "section");
			dauber.sectionLocalized = Text(node, "section_localized");
			dauber.description = Text(node, "description");
			dauber.descriptionLocalized = Text(node, "description_localized");
			dauber.bannerText = Text(node, "banner_text");
			dauber.bannerTextLocalized = Text(node, "banner_text_localized");
			// A dauber with no active value counts as active.
			dauber.active = !node.ContainsKeyAndValueNotNull("active") || Convert.ToBoolean(node["active"]);
			dauber.imageName = Text(node, "image_name");
			dauber.currency = Text(node, "currency");
			dauber.currencyCode = Text(node, "currency_code");
			dauber.unlockLevel = Int(node, "unlock_level");
			dauber.featureName = Text(node, "feature_name");
			dauber.minAppVersioniOS = Text(node, "min_app_version_ios");
			dauber.inventoryName = Text(node, "inventory_name");
			parsed.dauberProducts.Add(dauber);
		}
		// Swapped in only once the whole reply has been read.
		data = parsed;
	}

	// The real-money products (those with a vendor product id and no virtual currency) go to the payment provider.
	private void InitializePaymentProvider()
	{
		List<VelrilixPaymentProduct> products = new List<VelrilixPaymentProduct>();
		foreach (StoreProductData product in data.storeProductData.Values)
		{
			// A currency of "tokens" or "cash" marks a virtual-currency product; anything else
			// with a vendor id, a missing currency included, goes to the provider.
			if (!string.IsNullOrEmpty(product.vendorProductId) && product.currency != "tokens" && product.currency != "cash")
			{
				products.Add(product.CreateVelrilixPaymentProduct());
			}
		}
		Singleton<BingoPop>.Instance.purchaseController.Initialize(products);
	}

	private static void ReadBase(AbstractProductData product, Dictionary<string, object> node)
	{
		product.vendorProductId = Text(node, "vendor_product_id");
		product.refName = Text(node, "ref_name");
		product.name = Text(node, "name");
		product.nameLocalized = Text(node, "name_localized");
		// Cost is read as a float and is 0 when absent.
		product.cost = node.ContainsKeyAndValueNotNull("cost") ? Convert.ToSingle(node["cost"]) : 0f;
		product.formattedPrice = Text(node, "formatted_price");
	}

	/// <summary>
	/// A missing or non-list value gives an empty list, so Parse's loops simply run zero times;
	/// items that are not JSON objects are dropped.
	/// </summary>
	private static List<Dictionary<string, object>> Nodes(Dictionary<string, object> reply, string key)
	{
		List<Dictionary<string, object>> nodes = new List<Dictionary<string, object>>();
		List<object> list = reply.ContainsKeyAndValueNotNull(key) ? reply[key] as List<object> : null;
		if (list != null)
		{
			foreach (object item in list)
			{
				Dictionary<string, object> node = item as Dictionary<string, object>;
				if (node != null)
				{
					nodes.Add(node);
				}
			}
		}
		return nodes;
	}

	private static string Text(Dictionary<string, object> node, string key)
	{
		// Null, not an empty string, when the key is absent or its value is null.
		return node.ContainsKeyAndValueNotNull(key) ? node[key].ToString() : null;
	}

	private static int Int(Dictionary<string, object> node, string key)
	{
		// Zero when absent; otherwise Convert turns a JSON integer or double into an int.
		return node.ContainsKeyAndValueNotNull(key) ? Convert.ToInt32(node[key]) : 0;
	}
}
