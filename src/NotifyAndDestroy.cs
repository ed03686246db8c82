// The game's destroy helper (missing from the first commit): tells BPBehaviours they are about to go
// (OnDestroyNotification, so they drop their observers and timers at once), then destroys them.
using UnityEngine;

public static class NotifyAndDestroy
{
	public static void Behaviour(BPBehaviour behaviour)
	{
		if (behaviour == null)
		{
			return;
		}
		behaviour.OnDestroyNotification();
		UnityEngine.Object.Destroy(behaviour);
	}

	public static void Object(GameObject gameObject)
	{
		if (gameObject == null)
		{
			return;
		}
		foreach (BPBehaviour behaviour in gameObject.GetComponentsInChildren<BPBehaviour>(true))
		{
			behaviour.OnDestroyNotification();
		}
		UnityEngine.Object.Destroy(gameObject);
	}
}
