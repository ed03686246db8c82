/*
 * Runs WebGL purchases through Facebook Canvas payments. PurchaseInternal opens the pay dialog,
 * and the outcome arrives later in a callback. The callback maps the Facebook result to a purchase
 * result, stores the raw result as the product's receipt, copies the result dictionary into a
 * field and then reports to OnPurchaseProcessed. GetLogData merges that field into the base log
 * data, and each callback replaces the field's contents.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TalleTec
{
    public class WebGL_PaymentProvider : VelrilixPaymentProvider
    {
        #region PRIVATE_FIELDS
        private Dictionary<string, object> m_facebookLogData = new Dictionary<string, object>();
        #endregion

        #region PUBLIC_METHODS
        public WebGL_PaymentProvider()
        {
        }

        public override void Initialize(List<VelrilixPaymentProduct> products)
        {
            base.Initialize(products);
        }

        public override bool IsInitialized()
        {
            return base.IsInitialized();
        }
        #endregion

        #region PRIVATE_METHODS
        /// <summary>
        /// Returns true whenever the pay call doesn't throw, which means only that the dialog was
        /// requested and not that payment succeeded.
        /// </summary>
        protected override bool PurchaseInternal(VelrilixPaymentProduct product)
        {
            bool success = false;
            try
            {
                Facebook.Unity.FB.Canvas.Pay(product.m_vendorID, 
                    "purchaseItem", 
                    1, 
                    null, 
                    0, 
                    product.m_transactionID, 
                    null, 
                    null, 
                    
                delegate(Facebook.Unity.IPayResult result) {
                        // Both steps run before OnPurchaseProcessed, so the receipt and log data
                        // for this result are already in place when it is reported.
                        VelrilixPurchaseResult purchaseResult = ProcessFacebookData(result, product);
                        LogFBData(result);
                        OnPurchaseProcessed(purchaseResult, product.m_vendorID);
                } );
              
            
                success = true;
            }
            catch
            {
                success = false;
            }
            return success;
        }

        private void LogFBData(Facebook.Unity.IPayResult result)
        {
            // Clearing first drops keys left over from an earlier purchase and keeps Add from
            // throwing on a repeated key.
            m_facebookLogData.Clear();
            foreach (string key in result.ResultDictionary.Keys)
            {
                m_facebookLogData.Add(key, result.ResultDictionary[key]);
            }
        }

        public override Dictionary<string, object> GetLogData()
        {
            Dictionary<string, object> logdata = base.GetLogData();
            
            foreach (string key in m_facebookLogData.Keys)
            {
                // Base entries win on a key clash, so a Facebook value is added only when the base
                // has no entry for that key.
                if (!logdata.ContainsKey(key))
                {
                    logdata.Add(key, m_facebookLogData[key]);
                }
            }
            

            return logdata;
        }

        /// <summary>
        /// Cancelled is checked before Error, and with neither, only a "status" exactly equal to
        /// "completed" stays Success; for example, "pending" or a missing key gives Failed.
        /// </summary>
        private VelrilixPurchaseResult ProcessFacebookData(Facebook.Unity.IPayResult result, VelrilixPaymentProduct product)
        {
            VelrilixPurchaseResult purchaseResult = VelrilixPurchaseResult.Success;

            if (result.Cancelled)
            {
                purchaseResult = VelrilixPurchaseResult.Cancelled;
            }
            else if (!string.IsNullOrEmpty(result.Error))
            {
                purchaseResult = VelrilixPurchaseResult.Failed;
            }
            else
            {
                bool isCompleted = false;

                if(result.ResultDictionary.ContainsKey("status"))
                {
                    if(result.ResultDictionary["status"].ToString() == "completed")
                    {
                        isCompleted = true;
                    }
                }

                if (!isCompleted)
                {
		            purchaseResult = VelrilixPurchaseResult.Failed;

                }
            }

            // The receipt is set for every outcome, including cancelled and failed ones.
            product.m_receipt = result.RawResult;
            return purchaseResult;
        }
        #endregion
    }
}
