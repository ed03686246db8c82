// Stand-in for the Facebook SDK for Unity: the method of a graph call.
namespace Facebook.Unity
{
	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}
}
