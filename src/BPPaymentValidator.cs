// The game's receipt check for real-money purchases: the payment provider hands each purchase's receipt to the server's validation path.
using System;
using System.Collections.Generic;

public class BPPaymentValidator : IVelrilixPaymentValidator
{
	private string validationURL;

	public void SetPaymentValidationURL(string url)
	{
		validationURL = url;
	}

	// POST {product_id, transaction_id, receipt} to the validation path; the reply {"valid": true} accepts the purchase.
	public void ValidatePurchase(string productId, string transactionId, string receipt, Action<bool> onValidated)
	{
		if (string.IsNullOrEmpty(validationURL))
		{
			onValidated(false);
			return;
		}
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["product_id"] = productId;
		parameters["transaction_id"] = transactionId;
		parameters["receipt"] = receipt;
		VelrilixWeb.MakeRequest(validationURL, VelrilixRequestType.POST, parameters,
			delegate(VelrilixRequest request)
			{
				Dictionary<string, object> reply = request.json as Dictionary<string, object>;
				onValidated(reply.ContainsKeyAndValueNotNull("valid") && Convert.ToBoolean(reply["valid"]));
			},
			delegate(VelrilixRequest request)
			{
				onValidated(false);
			});
	}
}
