/*
 * Maps the BPColors enum to fixed Unity colors through a static dictionary; GetColorByName returns
 * the matching entry, or logs an error and falls back to white when the value has no entry. The
 * color fields are copied into the dictionary when it is built, so each entry keeps the value its
 * field had at that moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BPColor
{
	public static Color RedOutline      = new Color(0.5019608f,0.019607844f,0f, 1);
	public static Color BlueOutline     = new Color(0, 0.21568628f, 0.45490196f, 1);
	public static Color GreenOutline    = new Color(0.105882354f, 0.32941177f, 0, 1);
	public static Color BrownOutline    = new Color(0.32156864f, 0.21176471f, 0.1254902f, 1);

	public static Color Red         = new Color(0.83137256f, 0.1254902f, 0f, 1);
	public static Color Orange      = new Color(0.9764706f, 0.5411765f, 0.050980393f, 1);
	public static Color Yellow      = new Color(0.88235295f, 0.8235294f, 0.15686275f, 1);
	public static Color Green       = new Color(0.24705882f, 0.62352943f, 0f, 1);
	public static Color Blue        = new Color(0.2627451f, 0.73333335f, 0.91764706f, 1);
	public static Color Pink        = new Color(0.8666667f, 0.2f, 0.67058825f, 1);
	public static Color Grey        = new Color(0.56078434f, 0.56078434f, 0.69803923f, 1);
	/// <summary>
	/// Alpha 0.4 makes this a see-through black; ConnectFacebook in Authenticator uses it for the
	/// overlay that blocks input during Facebook login.
	/// </summary>
	public static Color BlackTranslucent = new Color(0, 0, 0, 0.4f);
	public static Color YellowHighlight = new Color(1f, 0.9647059f, 0.7294118f, 1f);
	public static Color Brown 		= new Color(0.41960785f, 0.18039216f, 0.023529412f, 1);
	/// <summary>
	/// Three-argument constructors give alpha 1, matching the four-argument entries.
	/// </summary>
	public static Color DarkGold    = new Color(0.5803922f, 0.36078432f, 0.007843138f);
	public static Color DarkSilver  = new Color(0.4509804f, 0.4509804f, 0.4509804f);
	public static Color DarkBronze  = new Color(0.63529414f,0.28627452f,0f, 1);
	public static Color DarkRed     = new Color(0.4117647f,0.05490196f,0.011764706f);
	public static Color Beige       = new Color(0.99215686f,0.81960785f,0.61960787f);

	/// <summary>
	/// Keys are typed as Enum, so each BPColors lookup boxes the value, and a key from any other
	/// enum type never matches these entries.
	/// </summary>
	public static Dictionary<Enum, Color> BPColorsDictionary = new Dictionary<Enum, Color>()
	{
		{ BPColors.None, Color.clear },
		{ BPColors.BlackTranslucent, BlackTranslucent },
		{ BPColors.Black, Color.black },
		{ BPColors.White, Color.white },
		{ BPColors.RedOutline, RedOutline },
		{ BPColors.BlueOutline, BlueOutline },
		{ BPColors.GreenOutline, GreenOutline },
		{ BPColors.BrownOutline, BrownOutline },
		{ BPColors.Red, Red },
		{ BPColors.Orange, Orange },
		{ BPColors.Yellow, Yellow },
		{ BPColors.Green, Green },
		{ BPColors.Blue, Blue },
		{ BPColors.Pink, Pink },
		{ BPColors.Grey, Grey },
		{ BPColors.YellowHighlight, YellowHighlight },
		{ BPColors.Brown, Brown },
		{ BPColors.DarkGold, DarkGold },
		{ BPColors.DarkSilver, DarkSilver },
		{ BPColors.DarkBronze, DarkBronze },
		{ BPColors.DarkRed, DarkRed },
		{ BPColors.Beige, Beige }
	};

	public static Color GetColorByName(BPColors color)
	{
		if (BPColorsDictionary.ContainsKey(color))
		{
			return BPColorsDictionary[color];
		}
		else
		{
			// ColorCount is the only member without an entry, so it always lands here, as would
			// any integer cast to BPColors outside the declared members.
			Debug.LogError(string.Format("Oops! The BPColor {0} you tried to set does not exist.", color.ToString()));
			return Color.white;
		}

	}
	
	public enum BPColors
	{
        /// <summary>
        /// Member order sets each integer value, from None at 0 to ColorCount last; the
        /// dictionary's order plays no part in lookups.
        /// </summary>
        None, RedOutline, BlueOutline, GreenOutline, BrownOutline, Red, Orange, Yellow, Green, 
		Blue, Pink, Grey, YellowHighlight, BlackTranslucent, Black, White, Brown, DarkGold, DarkSilver, DarkBronze, DarkRed, Beige, ColorCount
	}
}
