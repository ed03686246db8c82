// Replaces the maker's framework: the Android plug-in's device queries.
using System.Globalization;

public static class VelrilixFrameworkAndroidPlugin
{
	// The device locale's two-letter country code ("US" where the locale names none).
	public static string localeCountry()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		if (culture.IsNeutralCulture || culture.Name.Length == 0)
		{
			return "US";
		}
		return new RegionInfo(culture.Name).TwoLetterISORegionName;
	}
}
