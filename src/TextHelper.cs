// The game's number and text formatting for labels.
using System;
using System.Globalization;

public static class TextHelper
{
	// At or above threshold: "1.5K", "2.25M" (abbreviatedDecimals decimals, trailing zeros dropped); below: "12,345".
	public static string AbbreviateWithThousandsThreshold(double value, double threshold = 1000000, int abbreviatedDecimals = 1, int decimals = 0)
	{
		// Below threshold nothing is abbreviated: 999999 with the defaults gives "999,999".
		if (Math.Abs(value) < threshold)
		{
			return value.ToString("N" + decimals, CultureInfo.InvariantCulture);
		}
		string[] suffixes = { "", "K", "M", "B", "T" };
		int index = 0;
		double scaled = value;
		// Divides by 1000 per step, capped at T: 1500000 becomes 1.5 with index 2, giving "1.5M";
		// past a thousand trillion the number keeps growing under T.
		while (Math.Abs(scaled) >= 1000 && index < suffixes.Length - 1)
		{
			scaled /= 1000;
			index++;
		}
		// Each '#' is an optional digit, so 2000000 gives "2M", not "2.0M".
		return scaled.ToString("0." + new string('#', abbreviatedDecimals), CultureInfo.InvariantCulture) + suffixes[index];
	}

	// "25K" or "3M" when that loses nothing, else "25,500".
	public static string AbbreviateQuantityWhenPossible(int quantity)
	{
		// Millions are tested first so 3000000 gives "3M" rather than "3000K"; zero falls through
		// to "0".
		if (quantity != 0 && quantity % 1000000 == 0)
		{
			return (quantity / 1000000) + "M";
		}
		if (quantity != 0 && quantity % 1000 == 0)
		{
			return (quantity / 1000) + "K";
		}
		return AddThousandsSeperators(quantity);
	}

	// "25 500"
	public static string AddSpaceToThousands(double value)
	{
		return AddThousandsSeperators(value).Replace(",", " ");
	}

	// "25,500"
	public static string AddThousandsSeperators(double value)
	{
		// Math.Round sends halves to the even neighbour: 2.5 gives "2", 3.5 gives "4".
		return Math.Round(value).ToString("N0", CultureInfo.InvariantCulture);
	}

	// 1 → "1st", 2 → "2nd", 3 → "3rd", 11 → "11th", 22 → "22nd".
	public static string GetRanking(int rank)
	{
		// Eleven to thirteen go by the last two digits: 112 gives "112th", not "112nd".
		int lastTwo = rank % 100;
		if (lastTwo >= 11 && lastTwo <= 13)
		{
			return rank + "th";
		}
		switch (rank % 10)
		{
			case 1: return rank + "st";
			case 2: return rank + "nd";
			case 3: return rank + "rd";
			default: return rank + "th";
		}
	}

	public static string ToUpperFirstCharacter(this string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		return char.ToUpper(text[0]) + text.Substring(1);
	}

	public static string UnderscoresToSpaces(string text)
	{
		return text.Replace('_', ' ');
	}
}
