// The game's string helpers.
using System.Text;

public static class StringExtensions
{
	public static bool IsNullOrEmpty(this string text)
	{
		return string.IsNullOrEmpty(text);
	}

	// Also true for the text "null", which the server sends for an unset value.
	public static bool IsNullOrEmptyOrTextNull(this string text)
	{
		return string.IsNullOrEmpty(text) || text.Trim().ToLowerInvariant() == "null";
	}

	// "DauberBlueStar" becomes "Dauber_Blue_Star".
	public static string CamelCaseToUnderscore(string text)
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < text.Length; i++)
		{
			if (i > 0 && char.IsUpper(text[i]) && text[i - 1] != '_' && !char.IsUpper(text[i - 1]))
			{
				builder.Append('_');
			}
			builder.Append(text[i]);
		}
		return builder.ToString();
	}
}
