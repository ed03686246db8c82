// Stand-in for the Facebook SDK for Unity: the result of a canvas payment.
namespace Facebook.Unity
{
	public interface IPayResult : IResult
	{
	}
}
