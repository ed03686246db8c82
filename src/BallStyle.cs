/*
 * Plain visual settings for a ball: prefab name, title and label fonts with offsets, color, and
 * whether a title is shown.
 */
using UnityEngine;

public class BallStyle
{
	public enum BallColor
	{
		Red,
		Yellow,
		Purple,
		Green,
		Blue,
	}

	public string prefab;

	public FontSpecifier fontSpecifierTitle;
	public FontSpecifier fontSpecifierLabel;

	public Vector3 titleOffset;
	public Vector3 labelOffset;
	public BallColor color;

	public bool hasTitle;
}
