/*
 * Downloads decorator settings and keeps one DecoratorData per decoration resource name, so a
 * window can be matched to a decorative effect and its look. Each response replaces the whole
 * store. ProcessResponse walks the "data" list and builds each entry by laying the keys that are
 * present over the values from DefaultDecorator, then indexes it by name. GetWindowDecorator reads
 * only that latest store, or the empty one from GenerateEmptyData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NDDecorators : NetworkData
{
	public NDDecorators(string dataTag, string urlPath) : base("NDDecorators", dataTag, urlPath, QueryInterval.ThirtyMinutes, true, "NDDecoratorsStore", 0f)
	{
		requestType = VelrilixRequestType.GET;
	}

	/// <summary>
	/// Creates the object on the first call and otherwise reconfigures the existing one through the
	/// ref, so the caller's field keeps a single instance.
	/// </summary>
	public static void Configure(ref NDDecorators networkData, string dataTag, string urlPath)
	{
		if (networkData == null)
		{
			networkData = new NDDecorators(dataTag, urlPath);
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
		return true;
	}

	public override void ProcessResponse(ref object response)
	{
		NDDecoratorsStore nDDecoratorsStore;
		// A fresh store is assigned before parsing, so decorators absent from this response
		// disappear; the loop fills it in place through the local reference.
		data = nDDecoratorsStore = new NDDecoratorsStore();
		base.ProcessResponse(ref response);
		// Each element of the data list must be a dictionary for this cast. Entries without a
		// non-null decoration_resource_name are skipped, and a repeated name overwrites the
		// earlier entry.
		foreach (Dictionary<string, object> item in (List<object>)((Dictionary<string, object>)response)["data"])
		{
			if (item.ContainsKeyAndValueNotNull("decoration_resource_name"))
			{
				DecoratorData decoratorData = ParseDecoratorData(item);
				nDDecoratorsStore.decoratorInfo[decoratorData.decorationResourceName] = decoratorData;
			}
		}
	}

	private DecoratorData ParseDecoratorData(Dictionary<string, object> node)
	{
		// Every field starts at its default and is overwritten only when its key is present with a
		// non-null value.
		DecoratorData decoratorData = DefaultDecorator();
		if (node.ContainsKeyAndValueNotNull("decoration_resource_name"))
		{
			decoratorData.decorationResourceName = node["decoration_resource_name"].ToString();
		}
		if (node.ContainsKeyAndValueNotNull("randomize_colors"))
		{
			decoratorData.bRandomizeColors = Convert.ToBoolean(node["randomize_colors"]);
		}
		if (node.ContainsKeyAndValueNotNull("pixel_density"))
		{
			// Convert.ToInt32 rounds a fractional number to the nearest even integer at a tie, so
			// 34.5 becomes 34 and 35.5 becomes 36.
			decoratorData.pixelDensity = Convert.ToInt32(node["pixel_density"]);
		}
		if (node.ContainsKeyAndValueNotNull("position_range"))
		{
			decoratorData.PositionRange = Convert.ToSingle(node["position_range"]);
		}
		if (node.ContainsKeyAndValueNotNull("random_scale"))
		{
			decoratorData.RandomScale = Convert.ToSingle(node["random_scale"]);
		}
		if (node.ContainsKeyAndValueNotNull("pulse_scale"))
		{
			decoratorData.PulseScale = Convert.ToSingle(node["pulse_scale"]);
		}
		if (node.ContainsKeyAndValueNotNull("rotation_range"))
		{
			decoratorData.RotationRange = Convert.ToSingle(node["rotation_range"]);
		}
		if (node.ContainsKeyAndValueNotNull("decorated_windows"))
		{
			List<object> list = (List<object>)node["decorated_windows"];
			foreach (object item in list)
			{
				if (item != null)
				{
					// Window names are appended in list order and null entries are skipped.
					decoratorData.decoratedWindows.Add(item.ToString());
				}
			}
		}
		if (node.ContainsKeyAndValueNotNull("source_colors"))
		{
			List<Color> colors = new List<Color>();
			List<object> colorNodes = (List<object>)node["source_colors"];
			foreach (object colorNode in colorNodes)
			{
				if (colorNode != null)
				{
					colors.Add(ColorHelper.HexToRGB(colorNode.ToString()));
				}
			}
			// A supplied list replaces the default colors outright; nulls are skipped, so a
			// three-item list with one null gives a two-element array.
			decoratorData.sourceColors = colors.ToArray();
		}
		return decoratorData;
	}

	protected override NetworkDataStore GenerateEmptyData()
	{
		return new NDDecoratorsStore();
	}

	private DecoratorData DefaultDecorator()
	{
		DecoratorData decoratorData = new DecoratorData();
		decoratorData.bRandomizeColors = true;
		decoratorData.decorationResourceName = string.Empty;
		decoratorData.pixelDensity = 35;
		decoratorData.PositionRange = 0.1f;
		decoratorData.RandomScale = 0.1f;
		decoratorData.RotationRange = 40f;
		decoratorData.sourceColors = new Color[3];
		decoratorData.sourceColors[0] = new Color(1f, 0f, 0f);
		decoratorData.sourceColors[1] = new Color(0f, 1f, 0f);
		decoratorData.sourceColors[2] = new Color(0f, 0f, 1f);
		return decoratorData;
	}

	public DecoratorData GetWindowDecorator(string windowName)
	{
		// Returns the first decorator whose ShouldBeDecorated accepts the window. Dictionary
		// enumeration order is not defined, so when several decorators claim one window, which one
		// wins is not fixed. Returns null when none matches.
		foreach (DecoratorData value in ((NDDecoratorsStore)data).decoratorInfo.Values)
		{
			if (value.ShouldBeDecorated(windowName))
			{
				return value;
			}
		}
		return null;
	}
}
