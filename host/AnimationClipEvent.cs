// Stands in for an animation clip's event: when the animator's bool that plays the clip turns on, the
// event named is sent to the animator's object at the clip's end (a frame later).
using System.Reflection;
using UnityEngine;

public class AnimationClipEvent : MonoBehaviour
{
	public string parameter;
	public string eventName;
	bool played;

	void Update()
	{
		bool on = GetComponent<Animator>().GetBool(parameter);
		if (on && !played)
		{
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
			{
				MethodInfo handler = script.GetType().GetMethod(eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (handler != null)
				{
					handler.Invoke(script, null);
				}
			}
		}
		played = on;
	}
}
