// The game's dictionary helpers.
using System.Collections.Generic;

public static class DictionaryExtensions
{
	// Whether the dictionary (which may be null) holds the key with a non-null value.
	public static bool ContainsKeyAndValueNotNull<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
	{
		TValue value;
		return dictionary != null && key != null && dictionary.TryGetValue(key, out value) && value != null;
	}
}
