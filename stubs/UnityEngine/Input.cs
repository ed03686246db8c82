// Stand-in for the Unity engine: Input; no real device, only keys pressed through EngineHost.PressKey (down for one frame)
// and the primary pointer that EngineHost.Swipe holds and moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> up = new HashSet<KeyCode>();
		static bool pointerHeld;
		static Vector3 pointerPosition;

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return up.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && pointerHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return false;
		}

		public static Vector3 mousePosition
		{
			get { return pointerPosition; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		// The stand-in's pointer is a mouse's, not a touch screen's.
		public static bool touchSupported
		{
			get { return false; }
		}

		public static bool multiTouchEnabled { get; set; } = true;

		// The pointer stays where it was let go, as a mouse does.
		internal static void Point(Vector3 position, bool held)
		{
			pointerPosition = position;
			pointerHeld = held;
		}

		internal static void Press(KeyCode key)
		{
			pressed.Add(key);
		}

		// A key pressed before this frame is down during it and up during the next.
		internal static void NextFrame()
		{
			up = down;
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			pressed.Clear();
			down.Clear();
			up.Clear();
			Point(Vector3.zero, false);
		}
	}
}
