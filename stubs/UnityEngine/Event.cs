// Stand-in for the Unity engine: the immediate-mode GUI event being handled (there is always a Layout one).
namespace UnityEngine
{
	public class Event
	{
		static Event s_Current = new Event();

		public static Event current
		{
			get { return s_Current; }
			set { s_Current = value ?? new Event(); }
		}

		public EventType type { get; set; } = EventType.Layout;
		public Vector2 mousePosition { get; set; }
		public int button { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }

		public void Use()
		{
			type = EventType.Used;
		}
	}
}
