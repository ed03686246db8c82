// Replaces the maker's framework: the base of the payment providers; it holds the products, runs a purchase through
// the provider's PurchaseInternal, has a paid one's receipt validated and hands the result to the caller.
// QueryServer reads the vendor ids the app store sells from the server's IAP path: {"products": ["<vendor id>", ...]};
// their prices come with Initialize (the game's store data).
using System;
using System.Collections.Generic;

namespace TalleTec
{
	public abstract class VelrilixPaymentProvider
	{
		readonly Dictionary<string, VelrilixPaymentProduct> products = new Dictionary<string, VelrilixPaymentProduct>();
		readonly Dictionary<string, Action<VelrilixPurchaseResult, VelrilixPaymentProduct>> pendingPurchases = new Dictionary<string, Action<VelrilixPurchaseResult, VelrilixPaymentProduct>>();
		bool initialized;
		IVelrilixPaymentValidator paymentValidator;
		VelrilixPaymentProduct lastProduct;

		// Adds the products, replacing those of the same vendor id.
		public virtual void Initialize(List<VelrilixPaymentProduct> products)
		{
			foreach (VelrilixPaymentProduct product in products)
			{
				this.products[product.m_vendorID] = product;
			}
			initialized = true;
		}

		public virtual bool IsInitialized()
		{
			return initialized;
		}

		public void SetPaymentValidator(IVelrilixPaymentValidator validator)
		{
			paymentValidator = validator;
		}

		public IVelrilixPaymentValidator GetPaymentValidator()
		{
			return paymentValidator;
		}

		// Null for a product the provider does not sell.
		public VelrilixPaymentProduct GetProduct(string vendorID)
		{
			VelrilixPaymentProduct product;
			products.TryGetValue(vendorID, out product);
			return product;
		}

		// Adds the listed products not known yet (without a price until Initialize brings it).
		// The unclaimed purchases are the app store's to report; the billing here leaves none, so only the products are read.
		public void QueryServer(string productsPath, string unclaimedPurchasesPath, Action<bool> completion)
		{
			VelrilixWeb.MakeRequest(productsPath, VelrilixRequestType.GET, new Dictionary<string, object>(),
				(request) =>
				{
					List<VelrilixPaymentProduct> found = new List<VelrilixPaymentProduct>();
					foreach (object item in (List<object>)((Dictionary<string, object>)request.json)["products"])
					{
						string vendorID = (string)item;
						if (!products.ContainsKey(vendorID))
						{
							found.Add(new VelrilixPaymentProduct(vendorID, string.Empty, 0f, VelrilixPurchaseType.Consumable));
						}
					}
					Initialize(found);
					completion(true);
				},
				(request) => completion(false),
				null, 1, null, true);
		}

		// The callback gets the result once the provider has processed the purchase.
		public void Purchase(string vendorID, string payload, Action<VelrilixPurchaseResult, VelrilixPaymentProduct> callback)
		{
			VelrilixPaymentProduct product = GetProduct(vendorID);
			if (product == null)
			{
				VelrilixDebug.LogWarning("VelrilixPaymentProvider: no product " + vendorID);
				callback(VelrilixPurchaseResult.Failed, null);
				return;
			}
			product.SetCustomPayload(payload);
			product.m_transactionID = Guid.NewGuid().ToString();
			product.m_receipt = null;
			lastProduct = product;
			pendingPurchases[vendorID] = callback;
			if (!PurchaseInternal(product))
			{
				OnPurchaseProcessed(VelrilixPurchaseResult.Failed, vendorID);
			}
		}

		// Restores nothing: there is no earlier purchase to restore.
		public virtual void RestorePurchases(Action<bool> completion)
		{
			if (completion != null)
			{
				completion(true);
			}
		}

		// What the last purchase was, for the purchase log.
		public virtual Dictionary<string, object> GetLogData()
		{
			Dictionary<string, object> logData = new Dictionary<string, object>();
			if (lastProduct != null)
			{
				logData["vendor_id"] = lastProduct.m_vendorID;
				logData["transaction_id"] = lastProduct.m_transactionID;
				logData["payload"] = lastProduct.m_customPayload;
				logData["price"] = lastProduct.m_price;
			}
			return logData;
		}

		// Starts the purchase with the store; false when it could not be started.
		protected abstract bool PurchaseInternal(VelrilixPaymentProduct product);

		// The store has answered the purchase of this product; a paid one counts, and is credited, once the validator accepts its receipt.
		protected void OnPurchaseProcessed(VelrilixPurchaseResult result, string vendorID)
		{
			Action<VelrilixPurchaseResult, VelrilixPaymentProduct> callback;
			if (!pendingPurchases.TryGetValue(vendorID, out callback))
			{
				return;
			}
			pendingPurchases.Remove(vendorID);
			VelrilixPaymentProduct product = GetProduct(vendorID);
			if (result != VelrilixPurchaseResult.Success)
			{
				callback(result, product);
				return;
			}
			paymentValidator.ValidatePurchase(vendorID, product.m_transactionID, product.m_receipt, (valid) =>
			{
				if (valid)
				{
					// The validated purchase's reward group (its payload) is credited and claimed under its transaction.
					BingoPop.Instance.userController.GiveUserRewards(product.m_customPayload, "purchase", vendorID, product.m_transactionID);
				}
				callback(valid ? VelrilixPurchaseResult.Success : VelrilixPurchaseResult.Failed, product);
			});
		}
	}
}
