// Stand-in for the Facebook SDK for Unity: the result of an app request, with the ids it went to.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}
}
