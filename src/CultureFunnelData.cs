/*
 * Per-culture settings from the culture funnel; tags maps an asset tag to the culture used for it.
 */
using System.Collections.Generic;

public class CultureFunnelData
{
	public string culture;
	public string displayName;
	public bool selectable;
	public bool rightToLeft;
	public Dictionary<string, string> tags = new Dictionary<string, string>();
}
