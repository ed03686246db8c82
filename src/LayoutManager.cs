/*
 * The game's screen layout: phone, tablet or wide tablet (a tablet screen of phone-like shape), from the
 * screen's size and density. The persistent instance watches the screen each frame and tells KV.Layout
 * observers when the layout changes (a rotation or resize).
 */
using UnityEngine;

public class LayoutManager : Singleton<LayoutManager>
{
	public enum Layout
	{
		Phone,
		Tablet,
		WideTablet
	}

	public enum KV
	{
		Layout
	}

	// Screens of at least this diagonal (inches) are tablets; tablets longer than this ratio are wide.
	public const float TabletDiagonalInches = 6.5f;
	public const float WideAspectRatio = 1.7f;
	// Density assumed when the screen does not tell its own.
	public const float DefaultDpi = 160f;

	public KVNotifier kv = new KVNotifier();

	private Layout currentLayout;

	public static float dpi
	{
		get { return Screen.dpi > 0f ? Screen.dpi : DefaultDpi; }
	}

	public static Layout layout
	{
		get
		{
			float width = Mathf.Max(Screen.width, Screen.height);
			float height = Mathf.Min(Screen.width, Screen.height);
			float diagonal = Mathf.Sqrt(width * width + height * height) / dpi;
			if (diagonal < TabletDiagonalInches)
			{
				return Layout.Phone;
			}
			return (height > 0f && width / height > WideAspectRatio) ? Layout.WideTablet : Layout.Tablet;
		}
	}

	// The screen's height in world units, as the main camera sees it.
	public static float screenHeightInUnits
	{
		get
		{
			Camera camera = Camera.main;
			if (camera == null)
			{
				return 0f;
			}
			return camera.ScreenToWorldPoint(new Vector3(0f, Screen.height, 0f)).y - camera.ScreenToWorldPoint(Vector3.zero).y;
		}
	}

	public static bool IsTablet()
	{
		return layout != Layout.Phone;
	}

	void Awake()
	{
		currentLayout = layout;
		kv.UpdateKV(this, KV.Layout, ref currentLayout, currentLayout, false);
	}

	void Update()
	{
		kv.UpdateKV(this, KV.Layout, ref currentLayout, layout);
	}
}
