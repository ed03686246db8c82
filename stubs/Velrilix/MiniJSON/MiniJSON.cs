// Replaces the maker's framework: the MiniJSON bundled in it (Hashtable/ArrayList JSON), handing on to System.Text.Json.
namespace Velrilix.Framework.MiniJSON
{
	public class MiniJSON
	{
		// An object becomes a Hashtable, an array an ArrayList; null for text that is not JSON.
		public static object jsonDecode(string json)
		{
			return VelrilixJson.Parse(json, true);
		}

		public static string jsonEncode(object json)
		{
			return VelrilixJson.Serialize(json);
		}
	}
}
