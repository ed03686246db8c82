// Stand-in for the Unity engine: the event system, which keeps the selected object (pointer events come from the host).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();

		// The last enabled event system.
		public static EventSystem current
		{
			get { return systems.Count > 0 ? systems[systems.Count - 1] : null; }
		}

		public int pixelDragThreshold = 10;

		public GameObject currentSelectedGameObject { get; private set; }

		protected override void OnEnable()
		{
			base.OnEnable();
			systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}

		// The host sends its taps straight to their target: nothing is ever under a free pointer.
		public bool IsPointerOverGameObject()
		{
			return false;
		}
	}
}
