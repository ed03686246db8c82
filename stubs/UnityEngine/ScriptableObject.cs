// Stand-in for the Unity engine: ScriptableObject, a script data object that lives outside the scene.
using System;
using System.Reflection;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		// Made blank, then sent Awake and OnEnable as Unity does.
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject made = (ScriptableObject)Activator.CreateInstance(type, true);
			foreach (string message in new[] { "Awake", "OnEnable" })
			{
				MethodInfo method = Messages.Find(type, message, 0);
				if (method != null)
					Messages.Call(made, method, new object[0]);
			}
			return made;
		}
	}
}
