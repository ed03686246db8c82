// Replaces the app-store billing provider with a stand-in: every purchase is answered unpaid (Failed) a frame later, and
// nothing is restored. Only a test sets TestPaid, to have purchases answered paid.
namespace TalleTec
{
	public class UnityIAP_PaymentProvider : VelrilixPaymentProvider
	{
		public static bool TestPaid;

		protected override bool PurchaseInternal(VelrilixPaymentProduct product)
		{
			string vendorID = product.m_vendorID;
			bool paid = TestPaid;
			VelrilixTimer.SetTimeout(0f, () =>
			{
				if (paid)
				{
					product.m_receipt = "test-receipt-" + product.m_transactionID;
				}
				OnPurchaseProcessed(paid ? VelrilixPurchaseResult.Success : VelrilixPurchaseResult.Failed, vendorID);
			});
			return true;
		}
	}
}
