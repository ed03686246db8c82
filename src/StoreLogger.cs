// The game's store analytics: a store opened or closed, a buy button clicked, a diamond finder purchase finished.
using TalleTec;

public class StoreLogger
{
	/// <summary>
	/// Every event here is sent under this type; the second Create argument names the action.
	/// </summary>
	public const string EventType = "store";

	// Logger of the gem (diamond finder) purchases.
	public static readonly StoreLogger GemLog = new StoreLogger("Gem");

	public class StorePurchaseLogger
	{
		/// <summary>
		/// Read only when the buy button is clicked, so its id, type, currency and cost are those
		/// at click time.
		/// </summary>
		private AbstractProductData product;

		public StorePurchaseLogger(AbstractProductData product)
		{
			this.product = product;
		}

		public void LogBuyClick()
		{
			AnalyticsLogger.Create(EventType, "buy_click")
				.EventData("product_id", product.GetProductId())
				.EventData("product_type", product.GetProductType())
				.EventData("currency", product.GetCurrency())
				.EventData("cost", product.cost)
				.Send();
		}
	}

	/// <summary>
	/// Goes with every store-level event as store_name; buy clicks carry product fields instead.
	/// </summary>
	private string storeName;

	public StoreLogger(string storeName)
	{
		this.storeName = storeName;
	}

	public void LogStoreOpen()
	{
		AnalyticsLogger.Create(EventType, "store_open").EventData("store_name", storeName).Send();
	}

	public void LogStoreClose()
	{
		AnalyticsLogger.Create(EventType, "store_close").EventData("store_name", storeName).Send();
	}

	public void LogDiamondFinderPurchaseComplete(VelrilixPurchaseResult result)
	{
		// The result is logged as its ToString text, under the fixed product type diamond_finder.
		AnalyticsLogger.Create(EventType, "purchase_complete")
			.EventData("store_name", storeName)
			.EventData("product_type", "diamond_finder")
			.EventData("result", result.ToString())
			.Send();
	}
}
