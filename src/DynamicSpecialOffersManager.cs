/*
 * Plain field holders for one limited offer and its reward icons; nothing here validates or fills
 * values, so callers must set every field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DynamicLimitedOfferData
{
	public int id;
	public string name;
	public bool active;
	public int versionId;

	public string BGImage;
	public string HudImage;
	public bool ShowBadge;
	public string Price;
	public string SavingsValue;
	public string Description_Text;
	public string Price_Text;
	public string Time_Text;
	public string BadgeBig_Text;
	public string BadgeSmall_Text;

	public string productRefName;

	public string VirtualCurrency;
	/// <summary>
	/// Starts empty rather than null, so icons can be iterated before any are added.
	/// </summary>
	public List<DynamicIcon> icons = new List<DynamicIcon> ();
	
	/// <summary>
	/// Unlike icons, traits and obtainables have no initializer and stay null until assigned.
	/// </summary>
	public Dictionary<string, object> traits;
	
	public Dictionary<string, object> obtainables;

	/// <summary>
	/// Defaults to 48 when nothing else is assigned.
	/// </summary>
	public int duration = 48;

	public bool acceptedLTO;
	public DateTime userStart;
	public DateTime userEnd;
	public int recordId;

	//LTO button action
	public string buttonAction;
	public string buttonReference;
    public string rewardGroupName;

};

public class DynamicIcon
{
	public string name;
	public string IconImage;
	public bool ShowBadge;
	public string SavingsValue;
	public string Type;
	public string Quantity;
	public string BadgeBig_Text;
	public string BadgeSmall_Text;
	
	public string Big_Text;
	public string Small_Text;
	public float multiplier;
};
