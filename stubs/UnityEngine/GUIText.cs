// Stand-in for the Unity engine: old screen-space text (kept, not drawn).
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor anchor { get; set; }
	}
}
