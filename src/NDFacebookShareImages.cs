/*
 * Loads a map from share-image reference names to URLs and answers lookups by reference. The
 * response must be a dictionary with a data key. ProcessResponse rebuilds the store each time and
 * keeps only items that carry both a reference and a url.
 */
using System.Collections.Generic;

public class NDFacebookShareImagesStore : NetworkDataStore
{
	public Dictionary<string, string> facebookShareImages = new Dictionary<string, string>();
}

public class NDFacebookShareImages : NetworkData
{
	/// <summary>
	/// No request type is set here, unlike the decorator and event data, so requestType keeps
	/// whatever NetworkData starts with.
	/// </summary>
	public NDFacebookShareImages(string dataTag, string urlPath) : base("NDFacebookShareImages", dataTag, urlPath, QueryInterval.Default, true, "NDFacebookShareImagesStore", 0f)
	{
	}

	public static void Configure(ref NDFacebookShareImages networkData, string dataTag, string urlPath)
	{
		if (networkData == null)
		{
			networkData = new NDFacebookShareImages(dataTag, urlPath);
		}
		else
		{
			networkData.Configure(dataTag, urlPath);
		}
	}

	protected override bool ValidateResponse(ref object response)
	{
		Dictionary<string, object> dictionary = response as Dictionary<string, object>;
		if (dictionary == null)
		{
			return false;
		}
		if (!dictionary.ContainsKey("data"))
		{
			return false;
		}
		return true;
	}

	public override void ProcessResponse(ref object response)
	{
		NDFacebookShareImagesStore nDFacebookShareImagesStore;
		data = nDFacebookShareImagesStore = new NDFacebookShareImagesStore();
		base.ProcessResponse(ref response);
		foreach (Dictionary<string, object> item in (List<object>)((Dictionary<string, object>)response)["data"])
		{
			// Items lacking either key are skipped. A reference seen twice in one response keeps
			// the url of its last item.
			if (item.ContainsKeyAndValueNotNull("reference") && item.ContainsKeyAndValueNotNull("url"))
			{
				nDFacebookShareImagesStore.facebookShareImages[item["reference"].ToString()] = item["url"].ToString();
			}
		}
	}

	protected override NetworkDataStore GenerateEmptyData()
	{
		return new NDFacebookShareImagesStore();
	}

	public string UrlForReference(string reference)
	{
		// Returns null when no store has been set yet or when the reference is unknown.
		if (data != null && ((NDFacebookShareImagesStore)data).facebookShareImages.ContainsKey(reference))
		{
			return ((NDFacebookShareImagesStore)data).facebookShareImages[reference];
		}
		return null;
	}
}
