// Stand-in for the Facebook SDK for Unity: the result of a log-in.
namespace Facebook.Unity
{
	public interface ILoginResult : IResult
	{
	}
}
