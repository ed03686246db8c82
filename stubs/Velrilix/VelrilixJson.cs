// Replaces the maker's framework: its JSON reader and writer (for the web layer and MiniJSON), on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

static class VelrilixJson
{
	static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions
	{
		Converters = { new JsonStringEnumConverter() }
	};

	// Objects become Dictionary<string, object> (Hashtable when legacy), arrays List<object> (ArrayList when legacy),
	// numbers long or double; null for text that is not JSON.
	public static object Parse(string text, bool legacy = false)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				return ToObject(document.RootElement, legacy);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string Serialize(object value)
	{
		return JsonSerializer.Serialize(value, writeOptions);
	}

	static object ToObject(JsonElement element, bool legacy)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			if (legacy)
			{
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = ToObject(property.Value, true);
				}
				return table;
			}
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				dictionary[property.Name] = ToObject(property.Value, false);
			}
			return dictionary;
		case JsonValueKind.Array:
			IList list = legacy ? (IList)new ArrayList() : new List<object>();
			foreach (JsonElement item in element.EnumerateArray())
			{
				list.Add(ToObject(item, legacy));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			long integer;
			if (element.TryGetInt64(out integer))
			{
				return integer;
			}
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
