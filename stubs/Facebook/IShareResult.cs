// Stand-in for the Facebook SDK for Unity: the result of a share.
namespace Facebook.Unity
{
	public interface IShareResult : IResult
	{
	}
}
