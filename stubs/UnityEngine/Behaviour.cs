// Stand-in for the Unity engine: Behaviour, a component that can be enabled and disabled (OnEnable/OnDisable follow).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				EngineLoop.Refresh(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && !(owner is null) && owner.activeInHierarchy; }
		}

		internal void SetEnabledQuietly(bool value)
		{
			isEnabled = value;
		}
	}
}
