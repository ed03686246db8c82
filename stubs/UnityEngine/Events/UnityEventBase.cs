// Stand-in for the Unity engine: the listener list shared by the UnityEvent kinds (no inspector-set listeners).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		readonly List<Delegate> listeners = new List<Delegate>();

		protected void AddCall(Delegate call)
		{
			listeners.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			int i = listeners.LastIndexOf(call);
			if (i >= 0)
				listeners.RemoveAt(i);
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}

		// A copy, so listeners may add or remove listeners while the event runs.
		protected Delegate[] Calls()
		{
			return listeners.ToArray();
		}
	}
}
