/*
 * Holds fixed button palettes: each named button color maps to a three-color array of light or top
 * fill, dark or bottom fill, and outline, in that order, and GetColorByName looks that array up by
 * enum value.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BPButtonColor
{
	//Blue
	public static Color BlueLight       = new Color(0.1764706f, 0.63529414f, 0.91764706f, 1);
	public static Color BlueDark        = new Color(0.12156863f, 0.46666667f, 0.8784314f, 1);
	public static Color BlueOutline     = new Color (0.0627451f, 0.27058825f, 0.52156866f, 1);
	//Green
	public static Color GreenLight      = new Color(0.5647059f, 0.9529412f, 0.09411765f, 1);
	public static Color GreenDark       = new Color(0.30588236f, 0.6431373f, 0, 1);
	public static Color GreenOutline    = new Color(0.17254902f, 0.34901962f, 0.011764706f, 1);
	//Red
	public static Color RedTop          = new Color(0.89411765f, 0.22352941f, 0, 1);
	public static Color RedBottom       = new Color(0.68235296f, 0.09019608f, 0.003921569f, 1);
	public static Color RedOutline      = new Color(0.38039216f, 0.07058824f, 0.02745098f, 1);
	//Yellow
	public static Color YellowLight     = new Color(0.9490196f, 0.72156864f, 0.2f, 1);
	public static Color YellowDark      = new Color(0.91764706f, 0.5411765f, 0.12941177f, 1);
	public static Color YellowOutline   = new Color(0.3882353f, 0.21176471f, 0.019607844f, 1);
	//Grey
	public static Color GreyLight       = new Color(0.6f,0.6f,0.6f);
	public static Color GreyDark        = new Color(0.35f,0.35f,0.35f);
	public static Color GreyOutline     = new Color(0.21960784f,0.21960784f,0.21960784f);

	public enum BPButtonColors
	{
		None 	= 0,
		Blue 	= 1,
		Red  	= 2,
		Green 	= 3,
		Grey 	= 4,
        Yellow  = 5,
		/// <summary>
		/// Default shares the value 0 with None, and neither has a dictionary entry, so both make
		/// GetColorByName log an error and return null.
		/// </summary>
		Default = None,
	}

	/// <summary>
	/// The fields above are read when this initializer runs, and Color is a struct, so each array
	/// keeps the values copied then; reassigning a static field later leaves the arrays unchanged.
	/// </summary>
	public static Dictionary<BPButtonColors, Color[]> BPColorsDictionary = new Dictionary<BPButtonColors, Color[]>()
	{
		{BPButtonColors.Red,    new Color[]{RedTop,RedBottom,RedOutline} },
		{BPButtonColors.Blue,   new Color[]{BlueLight,BlueDark,BlueOutline} },
		{BPButtonColors.Green,  new Color[]{GreenLight,GreenDark,GreenOutline} },
		{BPButtonColors.Grey,   new Color[]{GreyLight,GreyDark,GreyOutline} },
        {BPButtonColors.Yellow, new Color[]{YellowLight,YellowDark,YellowOutline} },
	};

	public static Color[] GetColorByName(BPButtonColors color)
	{
		if (BPColorsDictionary.ContainsKey(color))
		{
			return BPColorsDictionary[color];
		}
		else
		{
			Debug.LogError(string.Format("Oops! The BPButtonColor {0} you tried to set does not exist.", color.ToString()));
			return null;
		}

	}
}
