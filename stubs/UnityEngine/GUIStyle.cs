// Stand-in for the Unity engine: the look of an immediate-mode GUI control (kept, not drawn).
namespace UnityEngine
{
	public class GUIStyle
	{
		public string name { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
	}
}
