// Stand-in for the localization library's LanguageManager: a replacement reading a language's texts from Resources/Localization/Language.<culture> (a .resx-style XML file of <data name="key"><value>text</value></data>), answering keys with their texts and telling listeners when the language changes.
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using UnityEngine;

public class LanguageManager
{
	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	const string ResourcePrefix = "Localization/Language.";

	static LanguageManager instance;

	public event ChangeLanguageEventHandler OnChangeLanguage;

	public string defaultLanguage = "en";

	// The current language's texts by key.
	readonly Dictionary<string, string> texts = new Dictionary<string, string>();

	public static LanguageManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LanguageManager();
				instance.Load(instance.defaultLanguage);
			}
			return instance;
		}
	}

	// The default language, and each language whose texts the game ships.
	public bool IsLanguageSupported(string language)
	{
		return language == defaultLanguage || Resources.Load<TextAsset>(ResourcePrefix + language) != null;
	}

	public void ChangeLanguage(string language)
	{
		Load(language);
		if (OnChangeLanguage != null)
			OnChangeLanguage(this);
	}

	// The text of the key in the current language; the key itself where there is none.
	public string GetTextValue(string key)
	{
		string text;
		return texts.TryGetValue(key, out text) ? text : key;
	}

	// The system's language as a culture name (e.g. "en"); the default where the system names none.
	public string GetSystemLanguage()
	{
		string culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		return culture == CultureInfo.InvariantCulture.TwoLetterISOLanguageName ? defaultLanguage : culture;
	}

	void Load(string language)
	{
		texts.Clear();
		TextAsset file = Resources.Load<TextAsset>(ResourcePrefix + language);
		if (file == null)
			return;
		foreach (XElement data in XDocument.Parse(file.text).Root.Elements("data"))
			texts[(string)data.Attribute("name")] = (string)data.Element("value") ?? string.Empty;
	}
}
