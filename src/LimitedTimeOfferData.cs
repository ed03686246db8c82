/*
 * Offer event payloads: the base holds display text and pricing, and two subclasses fix the event
 * type for money and virtual-currency offers.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitedTimeOfferData : EventInfo
{
	/// <summary>
	/// The getters are private, so outside code reads these texts only through the Get methods.
	/// </summary>
	public string offerTitleText {private get; set;}
	public string offerTitleTextLocalized {private get; set;}
	public string iconText {private get; set;}
	public string iconTextLocalized {private get; set;}
	public string offerImageName;
	public string currency;
	public string formattedPrice;
	public bool showAtTop; //doesn't do anything as of now...
	public string cost;
	
	/// <summary>
	/// Uses the localized key, with the plain text as fallback, when localization is requested and
	/// the key passes IsNullOrEmptyOrTextNull as non-empty.
	/// </summary>
	public virtual string GetOfferTitleText(bool localized = true) { 
		if(localized && !StringExtensions.IsNullOrEmptyOrTextNull(offerTitleTextLocalized))
		{
			return LM.Text(offerTitleTextLocalized, offerTitleText);
		}
		return offerTitleText;
	}
	
	public virtual string GetIconText(bool localized = true) { 
		if(localized && !StringExtensions.IsNullOrEmptyOrTextNull(iconTextLocalized))
		{
			return LM.Text(iconTextLocalized, iconText);
		}
		return iconText;
	}
}

public class LimitedTimeOfferMoneyData :LimitedTimeOfferData {

	public string productRefName;
	
	public LimitedTimeOfferMoneyData()
	{
		this.eventType = EventTypeKey.LimitedTimeOfferMoney;
	}

}

public class LimitedTimeOfferVirtualCurrencyData : LimitedTimeOfferData 
{
	public KeyValuePair<string, int>[] rewards;

	public LimitedTimeOfferVirtualCurrencyData()
	{
		this.eventType = EventTypeKey.LimitedTimeVirtualCurrency;
	}
}
