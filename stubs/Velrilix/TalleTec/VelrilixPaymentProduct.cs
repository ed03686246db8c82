// Replaces the maker's framework: a real-money store product as the payment provider sells it.
using System.Globalization;

namespace TalleTec
{
	public class VelrilixPaymentProduct
	{
		public string m_vendorID;
		public string m_currencySymbol;
		public float m_price;
		public VelrilixPurchaseType m_purchaseType;
		// Set per purchase: its id, the caller's payload (the reward group) and the store's receipt.
		public string m_transactionID;
		public string m_customPayload;
		public string m_receipt;

		public VelrilixPaymentProduct(string vendorID, string currencySymbol, float price, VelrilixPurchaseType purchaseType)
		{
			m_vendorID = vendorID;
			m_currencySymbol = currencySymbol;
			m_price = price;
			m_purchaseType = purchaseType;
		}

		public void SetCustomPayload(string payload)
		{
			m_customPayload = payload;
		}

		// "$4.99"
		public string GetFormattedPrice()
		{
			return m_currencySymbol + m_price.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}
}
