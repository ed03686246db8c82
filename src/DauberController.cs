/*
 * Builds dauber styles from item catalogue entries on top of a default classic style, caches them
 * by item name, and maps server hue values to ink hue shifts.
 */
using System.Collections.Generic;
using UnityEngine;

public class DauberController : BaseController
{
	private const string DauberPath = "Assets/Bundles/Auto/Sprites/Daubs/";

	private const string DauberAudioPath = "Audio/Game/Daubers/";

	private const string DauberClassic = "dauber_classic";

	public const string DauberClassicImageName = "dauberClassic";

	private Dictionary<string, DauberStyle> daubers = new Dictionary<string, DauberStyle>();

	private static List<string> DauberClassicSounds = new List<string>
	{
		DauberAudioPath + "daubSelect1", DauberAudioPath + "daubSelect2", DauberAudioPath + "daubSelect3", DauberAudioPath + "daubSelect4"
	};

	/// <summary>
	/// With ownershipRequired, a cached style is returned at once, and an unowned name gets a fresh
	/// default that is not cached. Otherwise an image_name that names an existing sprite becomes
	/// both sprites with a random rotation of 10. A missing sprite returns the default without
	/// caching, while a missing item or empty image name caches the default under the name.
	/// </summary>
	public DauberStyle GetStyleByName(string name, bool ownershipRequired = true)
	{
		if (daubers.ContainsKey(name) && ownershipRequired == true)
		{
			return daubers[name];
		}

		DauberStyle dauber = DefaultDauber();
		if (!Singleton<BingoPop>.Instance.userController.Inventory.HasItem(name) && ownershipRequired == true)
		{
			return dauber;
		}

		Item item = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(name);
		if (item != null)
		{
			string imageName = item["image_name"].ToString();
			if (!imageName.IsNullOrEmpty())
			{
				if (ResourceHelper.Exists<Sprite>(imageName))
				{
					dauber.sprite = dauber.freeSprite = imageName;
				}
				else
				{
					return dauber;
				}

				dauber.randomRotation = 10f;
			}
		}

		daubers[name] = dauber;
		return dauber;
	}

	/// <summary>
	/// Returns a new instance on each call, so callers can edit it, but sounds is the single shared
	/// static list.
	/// </summary>
	public DauberStyle DefaultDauber()
	{
		DauberStyle dauber = new DauberStyle
		{
			prefab = "Prefabs/Daubs/daub",
			fontSpecifier = new FontSpecifier
			{
				fontName = "HammersmithOne",
				materialName = "HammersmithOne_WhiteOutline",
				characterSize = 0.1f,
				fontSize = 32,
				color = Color.white,
				strokeColor = Color.black
			},
			labelOffset = Vector3.zero,
			sprite = string.Format("{0}{1}.png", DauberPath, DauberClassicImageName),
			freeSprite = string.Format("{0}{1}Free.png", DauberPath, DauberClassicImageName),
			sounds = DauberClassicSounds
		};

		return dauber;
	}

	public class InkHueShift
	{
		public static float Red;

		public static float Blue = 154f;

		public static float Green = 256f;

		public static float Purple = 86f;

		/// <summary>
		/// Only the exact values 0, 2 and 4.9 map to Red, Green and Purple; any other value gives
		/// Blue.
		/// </summary>
		public static float ConvertServerShift(float rad)
		{
			if (rad == 0f)
			{
				return Red;
			}
			else if (rad == 2f)
			{
				return Green;
			}
			else if (rad == 4.9f)
			{
				return Purple;
			}
			else
			{
				return Blue;
			}
		}
	}
}
