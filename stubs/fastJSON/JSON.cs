// Stand-in for the fastJSON library: JSON.ToJSON, a replacement handing on to System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace fastJSON
{
	public static class JSON
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
		};

		// The object as JSON text: dictionaries as objects, lists as arrays, by the values' own types.
		public static string ToJSON(object obj)
		{
			return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), options);
		}
	}
}
