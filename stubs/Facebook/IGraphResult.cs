// Stand-in for the Facebook SDK for Unity: the result of a graph call.
namespace Facebook.Unity
{
	public interface IGraphResult : IResult
	{
	}
}
