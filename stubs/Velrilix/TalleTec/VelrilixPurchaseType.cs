// Replaces the maker's framework: the kinds of store product.
namespace TalleTec
{
	public enum VelrilixPurchaseType
	{
		Consumable
	}
}
