// Stand-in for the Unity engine: the text and image of an immediate-mode GUI control.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text { get; set; } = "";

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			this.text = text;
		}
	}
}
