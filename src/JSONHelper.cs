// The game's JSON helper: text to Dictionary<string, object> / List<object> / string / long / double / bool (through the framework's reader), and back.
using System.Text.Json;

public static class JSONHelper
{
	// null for null, empty or malformed text.
	public static object Parse(string json)
	{
		return VelrilixJson.Parse(json);
	}

	public static string ToJson(object value)
	{
		return JsonSerializer.Serialize(value);
	}
}
