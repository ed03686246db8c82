// Stand-in for the Unity engine: the screen of a portrait phone.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static float dpi { get { return 420f; } }
		public static int sleepTimeout { get; set; } = -2; // the system's setting
	}
}
