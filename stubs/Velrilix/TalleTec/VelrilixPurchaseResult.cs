// Replaces the maker's framework: how a real-money purchase ended.
namespace TalleTec
{
	public enum VelrilixPurchaseResult
	{
		InProgress,
		Success,
		Failed,
		Cancelled
	}
}
