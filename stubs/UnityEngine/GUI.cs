// Stand-in for the Unity engine: immediate-mode GUI. Nothing is drawn; controls answer as though untouched.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		// Whether a control's value changed in this event: never, as no input reaches these controls.
		public static bool changed { get; set; }

		public static void Label(Rect position, GUIContent content, GUIStyle style) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }

		public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
		{
			return selected;
		}
	}
}
