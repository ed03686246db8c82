// Stand-in for the Facebook SDK for Unity: the result that the stand-in answers its calls with.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
	internal sealed class FacebookResult : ILoginResult, IAppRequestResult, IPayResult, IShareResult, IGraphResult
	{
		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }
		public IEnumerable<string> To { get; private set; }

		// A result carrying this data (its raw text is the data as JSON).
		internal FacebookResult(IDictionary<string, object> data, IEnumerable<string> to = null)
		{
			ResultDictionary = data;
			RawResult = JsonSerializer.Serialize(data);
			To = to;
		}

		internal static FacebookResult Failed(string error)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["error"] = error;
			FacebookResult result = new FacebookResult(data);
			result.Error = error;
			return result;
		}
	}
}
