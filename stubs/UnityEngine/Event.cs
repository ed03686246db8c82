// Stand-in for the Unity engine: the immediate-mode GUI event being handled (there is always a Layout one).
namespace UnityEngine
{
	public class Event
	{
		public static Event current { get; } = new Event();

		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }
		public int button { get; set; }
	}
}
