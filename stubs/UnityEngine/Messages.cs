// Stand-in for the Unity engine (internal): finds Unity's messages (Awake, Update, ...) by name on a script's class hierarchy and calls them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived instance method of that name and parameter count, of any visibility.
		internal static MethodInfo Find(Type type, string name, int parameterCount)
		{
			var key = (type, name, parameterCount);
			if (cache.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
					{
						found = m;
						break;
					}
				}
			}
			cache[key] = found;
			return found;
		}

		// Sends a message to a script; returns what the method returned (null when it has none).
		internal static object Send(Component target, string name, params object[] args)
		{
			if (!(target is MonoBehaviour))
				return null;
			MethodInfo method = Find(target.GetType(), name, args.Length);
			if (method == null)
				return null;
			return Call(target, method, args);
		}

		internal static bool Has(Component target, string name)
		{
			return target is MonoBehaviour && Find(target.GetType(), name, 0) != null;
		}

		// Exceptions thrown by game code are logged, as Unity does, and the frame goes on.
		internal static object Call(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}
	}
}
