/*
 * Keeps limited offers in a string-keyed dictionary that starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class NDDynamicLimitedOfferStore : NetworkDataStore
{
	public Dictionary<string, DynamicLimitedOfferData> idToOffer = new Dictionary<string, DynamicLimitedOfferData>();
}
