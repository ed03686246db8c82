using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class LocalizationManager : BaseController
{
	//The key used to store the selected culture in PlayerPrefs
	private const string PlayerPrefsKey = "com.velrilix.framework.selected_culture";
	
	//NetworkData responsible for handling the CultureFunnel
	private NDCultureFunnel cultureFunnel;
	
	//The endpoint used to query the CultureFunnel
	private String cultureFunnelEndpoint;
	
	//Observers notified when the culture has changed
	private List<Action> cultureObservers = new List<Action>();
		
	//Tags
	public class Tag
	{
		public const string Default = "default";
		public const string Text    = "text";
		public const string Images  = "images";
		public const string Audio   = "audio";
		public const string Caller  = "caller";
	}
	
	//--------------------------------------------------------------------------
	//Initializing
	//--------------------------------------------------------------------------
	
	public override void Initialize()
	{		
		base.Initialize();
	}
	
	public override void LoadContent()
	{		
		base.LoadContent();
		
		PrepareCultureFunnel();
		
		RefreshCulture();
	}
	
	//--------------------------------------------------------------------------
	//Network
	//--------------------------------------------------------------------------
		
	public void UpdateNetworkData(Action onComplete = null)
	{
		cultureFunnel.QueryServer((success) => {
			if (onComplete != null)
			{
				onComplete();
			}
		});
	}
	
	//--------------------------------------------------------------------------
	//Culture management
	//--------------------------------------------------------------------------
	
	//Sets the culture and reloads the user data
	public void SetCulture(String culture)
	{
		PlayerPrefs.SetString(PlayerPrefsKey, culture);
		
		Singleton<BingoPop>.Instance.ReloadUserData();
	}
	
	//Clears the selected culture so that the system's default language is used
	public void UseSystemCulture()
	{
		PlayerPrefs.DeleteKey(PlayerPrefsKey);
		
		RefreshCulture();
	}
	
	//Updates the LanguageManager to reflect the currently selected culture
	public void RefreshCulture()
	{
		string culture = CultureFor(LocalizationManager.Tag.Text);
		
		//Select default culture if the text funnel isn't supported
		if (!LanguageManager.Instance.IsLanguageSupported(culture))
		{
			culture = LanguageManager.Instance.defaultLanguage;
		}
		
		//Change language
		LanguageManager.Instance.ChangeLanguage(culture);
		
		if (cultureObservers != null)
		{
			for (int i=cultureObservers.Count-1; i >= 0; i--)
			{
				if (cultureObservers[i] != null)
				{
					cultureObservers[i]();
				}
				else
				{
					cultureObservers.RemoveAt(i);
				}
			}
		}
	}
	
	//--------------------------------------------------------------------------
	//Culture funnel
	//--------------------------------------------------------------------------
		
	public void SetCultureFunnelEndpoint(String endpoint)
	{
		cultureFunnelEndpoint = endpoint;
		PrepareCultureFunnel();
	}
	
	//Prepares the NDCultureFunnel NetworkData
	private void PrepareCultureFunnel()
	{
		NDCultureFunnel.Configure(ref cultureFunnel, "shared", this.cultureFunnelEndpoint, RefreshCulture);
	}
	
	//Selectable culture names
	public Dictionary<String, String> SelectableCultures()
	{
		return cultureFunnel.SelectableCultures();
	}
	
	//Returns the current culture, if selected, or falls back to the system's default language
	public String CurrentCulture()
	{
		if (PlayerPrefs.HasKey(PlayerPrefsKey))
		{
			return PlayerPrefs.GetString(PlayerPrefsKey);
		}
		else
		{
			string culture = LanguageManager.Instance.GetSystemLanguage();
			//Save to player prefs so that it's easier to check in server code for promos
			PlayerPrefs.SetString(PlayerPrefsKey, culture);
			return culture;
		}
	}
	
	//Returns user culture's funnel data
	public CultureFunnelData CurrentCultureFunnelData()
	{
		if (cultureFunnel == null)
		{
			return null;
		}
		
		return cultureFunnel.CultureFunnelData(CurrentCulture());
	}
	
	//Retrieves the culture for a given tag
	public String CultureFor(String tag = "default")
	{
		return cultureFunnel.CultureFor(CurrentCulture(), tag);
	}
	
	//Retrieves localized text for the given key in the current language
	public String Text(String key) {
		if (!key.IsNullOrEmpty()) {
			String text = LanguageManager.Instance.GetTextValue(key);
			return Regex.Unescape(text);
		} else {
			return String.Empty;
		}
	}
	
	public String BuildPathWithCulture(String path, String tag = LocalizationManager.Tag.Default) {
		String culture = CultureFor(tag);

		String localized = "Localized/";
		int index = path.IndexOf(localized) + localized.Length;
		int length = path.IndexOf('/', index);
		String localizedPath = path.Substring(0, index) + culture + path.Substring(length, path.Length - length);
		
		return localizedPath;
	}
	
	//--------------------------------------------------------------------------
	// Observers.
	//--------------------------------------------------------------------------
	public void AddCultureObserver(Action observer)
	{
		cultureObservers.Add(observer);
	}
	
	public void RemoveCultureObserver(Action observer)
	{
		cultureObservers.Remove(observer);
	}
}
