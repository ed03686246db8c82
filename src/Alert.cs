/*
 * Builds alerts from parsed dictionary data. Each alert holds an image URL, an optional promo name
 * and a list of item name/quantity pairs. ParseAlerts turns a list of dictionaries into an Alert
 * array. Both constructors go through Initialize, which also resets Seen to false. AwardPromoItems
 * passes every item to the user inventory's Transaction, tagged with "promo_item" and the promo
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class Alert
{
	public class Item
	{
		public string Name { get; private set; }
		public int Quantity { get; private set; }

		public Item(Dictionary<string, object> itemData)
		{
			Initialize(
				itemData["name"].ToString(),
				System.Convert.ToInt32(itemData["quantity"])
			);
		}

		public Item(string name, int quantity)
		{
			Initialize(name, quantity);
		}

		private void Initialize(
			string name,
			int quantity
		)
		{
			Name = name;
			Quantity = quantity;
		}
	}

	public Item[] Items { get; private set; }
	public string ImageUrl { get; private set; }
	public bool Seen { get; set; }
	public string PromoName { get; private set; }

	public Alert(Dictionary<string, object> alertData)
	{
		List<object> items = new List<object>();
	
		if (alertData.ContainsKeyAndValueNotNull("promo_items"))
		{
			// Without "promo_items" the empty list stays, so Items becomes an empty array and
			// HasPromoItems returns false.
			items = (List<object>) alertData["promo_items"];
		}
		
		var parsedItems = new Item[items.Count];
		int i = 0;
		foreach(var item in items)
		{
			var itemData = (Dictionary<string, object>)item;
			parsedItems[i++] = new Item(itemData);
		}
		
		// "url" is indexed directly, so it is required: data without it makes the dictionary
		// indexer throw.
		string imageUrl = alertData["url"].ToString();
		string promoName = null;
		if (alertData.ContainsKeyAndValueNotNull("promo_name"))
		{
			promoName = alertData["promo_name"].ToString();
		}
		
		Initialize(imageUrl, parsedItems, promoName);
	}

	public Alert(string imageUrl, Item[] items, string promoName)
	{
		Initialize(imageUrl, items, promoName);
	}

	private void Initialize(
		string imageUrl,
		Item[] items,
		string promoName
	)
	{
		// A null items array becomes an empty one, so HasPromoItems and AwardPromoItems never meet
		// null.
		Items = items == null ? new Item[0] : items;
		ImageUrl = imageUrl;
		Seen = false;
		PromoName = promoName;
	}

	public bool HasPromoItems()
	{
		return Items.Length > 0;
	}

	public void AwardPromoItems()
	{
		foreach (Item item in Items)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.Transaction(item.Name, item.Quantity, "promo_item", PromoName);
		}
	}
	
	public static Alert[] ParseAlerts(List<object> node)
	{
		int i = 0;
		var parsedAlerts = new Alert[node.Count];
		
		foreach(var alert in node)
		{
			var alertData = (Dictionary<string, object>)alert;
			parsedAlerts[i++] = new Alert(alertData);
		}
		
		return parsedAlerts;
	}
}
