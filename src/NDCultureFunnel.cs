/*
 * Network data that downloads a map from culture names to CultureFunnelData and answers which
 * culture to use for a given culture and asset tag. Configure creates or reconfigures an instance
 * and stores the callback that ProcessResponse calls at its end. Each response replaces the whole
 * store. Every top-level entry becomes one CultureFunnelData: its recognized keys set flags and
 * all other keys become tag-to-culture mappings. CultureFor follows those mappings until a culture
 * maps to itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NDCultureFunnelStore : NetworkDataStore
{
	public Dictionary<String, CultureFunnelData> cultures = new Dictionary<String, CultureFunnelData>();
}

public class NDCultureFunnel : NetworkData
{
	private const String DefaultCulture = "en";
	
	public delegate void DataDelegate();
	
	private DataDelegate dataDelegate;

	//-------------------------------------------------------------
	// Override Functions:
	//-------------------------------------------------------------
	public NDCultureFunnel(string dataTag, string urlPath) 
	: base(
	 	"NDCultureFunnel",
		dataTag, 
		urlPath, 
		NetworkData.QueryInterval.Default, 
		true, 
		"NDCultureFunnelStore"
	)
	{
		requestType = VelrilixRequestType.GET;
	}

	public static void Configure(ref NDCultureFunnel networkData, string dataTag, string urlPath, DataDelegate dataDelegate)
	{
		// The ref parameter lets the caller's field receive a new instance on the first call;
		// later calls reconfigure the same object.
		if (networkData == null)
		{
			networkData = new NDCultureFunnel(dataTag, urlPath);
		}
		else
		{
			networkData.Configure(dataTag, urlPath);
		}
		
		networkData.dataDelegate = dataDelegate;
	}

	protected override bool ValidateResponse(ref object response)
	{
		// Only a dictionary response is accepted, which the cast in ProcessResponse relies on.
		Dictionary<string, object> responseDict = response as Dictionary<string, object>;
		
		if (responseDict == null)
		{
			return false;
		}

		return true;
	}

	public override void ProcessResponse(ref object response)
	{
		// A fresh store is created before the base processing, so cultures from earlier responses
		// never linger.
		data = new NDCultureFunnelStore();
		NDCultureFunnelStore dataStore = (NDCultureFunnelStore) data;
		
		//Process common data
		base.ProcessResponse(ref response);

		Dictionary<string, object> responseDict = response as Dictionary<string, object>;
		String key;
		Dictionary<string, object> node;	
		foreach (var cultureKV in responseDict)
		{
			key = cultureKV.Key;
			// Each value must itself be a dictionary, or this cast throws.
			node = (Dictionary<string, object>) cultureKV.Value;
            
			CultureFunnelData cultureFunnelData = ParseCultureFunnelData(key, node);
            if (cultureFunnelData != null)
			{
				dataStore.cultures.Add(key, cultureFunnelData);
			}
		}
		
		if (dataDelegate != null)
		{
			dataDelegate();
		}
	}

	protected override NetworkDataStore GenerateEmptyData()
	{
		return new NDCultureFunnelStore();
	}
			
	public String CultureFor(String culture, String tag = LocalizationManager.Tag.Default, Int32 recursion = 0)
	{
        CultureFunnelData data;
		if (!((NDCultureFunnelStore)this.data).cultures.TryGetValue(culture, out data))
		{
			//fall back to default
			return DefaultCulture;
		}

        String tagCulture;
		// The requested tag falls back to the "default" tag. If neither exists, the result is
		// "en", as it is for an unknown culture.
		if (!data.tags.TryGetValue(tag, out tagCulture) && !data.tags.TryGetValue(LocalizationManager.Tag.Default, out tagCulture))
		{
			//fall back to default
			return DefaultCulture;
		}

		// Example: "es-MX" maps text to "es", and "es" maps text to itself. The first call
		// recurses to "es", which is then returned. Once the depth passes 50, whichever culture
		// has been reached is returned, which ends cycles.
		if (culture == tagCulture || recursion > 50)
		{
			return culture;
		}
		else
		{
			return CultureFor(tagCulture, tag, recursion + 1);
		}
	}
	
	public Dictionary<String, String> SelectableCultures()
	{
        Dictionary<String, String> cultures = new Dictionary<String, String>();
		foreach (KeyValuePair<String, CultureFunnelData> pair in ((NDCultureFunnelStore)data).cultures)
		{
			if (pair.Value.selectable)
			{
				cultures.Add(pair.Key, pair.Value.displayName);
			}
		}
		return cultures;
	}
	
	private CultureFunnelData ParseCultureFunnelData(String name, Dictionary<string, object> node)
	{
        String key;
		object inner;

        CultureFunnelData data = DefaultCultureFunnelData(name);

		foreach (KeyValuePair<string, object> pair in node)
		{	
			key = pair.Key;
			inner = pair.Value;
			
			if (key == "display_name")
			{
				data.displayName = inner.ToString();
			}
			else if (key == "selectable")
			{
				data.selectable = Convert.ToBoolean(inner);
			}
			else if (key == "right_to_left")
			{
				data.rightToLeft = Convert.ToBoolean(inner);
			}
			else
			{
				// Every key other than the three flags is stored as a tag, e.g. "text": "es".
				data.tags[key] = inner.ToString();
			}
		}
		
		return data;
	}

	public CultureFunnelData CultureFunnelData(String culture)
	{
        // The result is null when the culture is not in the store; LM.Text checks for that.
        CultureFunnelData data;
		((NDCultureFunnelStore)this.data).cultures.TryGetValue(culture, out data);
		
		return data;
	}
	
	private CultureFunnelData DefaultCultureFunnelData(String culture)
	{
		CultureFunnelData data = new CultureFunnelData();
		data.culture = culture;
		// Until the response says otherwise, the display name equals the culture name, and the
		// culture is neither selectable nor right-to-left.
		data.displayName = culture;
		data.selectable = false;
		data.rightToLeft = false;
		return data;
	}
}
