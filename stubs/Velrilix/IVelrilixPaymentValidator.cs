// Replaces the maker's framework: what the payment provider hands a paid purchase's receipt to before it counts as bought.
using System;

public interface IVelrilixPaymentValidator
{
	void ValidatePurchase(string productId, string transactionId, string receipt, Action<bool> onValidated);
}
