/// <summary>
/// Static helpers for localized text through the game's localization manager. When no fallback is
/// given, Text uses the key with every "BP#" removed, so "BP#Play" falls back to "Play". For
/// right-to-left cultures it runs the text through ArabicFixer before the empty check. FixArabic
/// does the same only for such cultures, unless forceFix is set. TextRoman returns the raw lookup
/// with neither step.
/// </summary>
public class LM
{
	public static string TextRoman(string key) 
	{
		return Singleton<BingoPop>.Instance.localizationManager.Text(key);
	}
	
	public static string Text(string key, string fallbackText = "")
	{
		if (string.IsNullOrEmpty(fallbackText))
		{
			if (key.Contains("BP#"))
			{
				fallbackText = key.Replace("BP#", string.Empty);
			}
			else
			{
				fallbackText = key;
			}
		}

		string text = Singleton<BingoPop>.Instance.localizationManager.Text(key);

		if (Singleton<BingoPop>.Instance.localizationManager.CurrentCultureFunnelData() != null
		    && Singleton<BingoPop>.Instance.localizationManager.CurrentCultureFunnelData().rightToLeft)
		{
			text = FixArabic(text);
		}

		if (text.IsNullOrEmptyOrTextNull())
		{
			text = fallbackText;
		}

		return text;
	}
	
	public static string FixArabic(string text, bool forceFix = false)
	{
		if ((Singleton<BingoPop>.Instance.localizationManager.CurrentCultureFunnelData() != null
		     && Singleton<BingoPop>.Instance.localizationManager.CurrentCultureFunnelData().rightToLeft) || forceFix)
		{
			text = ArabicSupport.ArabicFixer.Fix(text);
		}
		return text;
	}
}
