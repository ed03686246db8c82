// Stand-in for the Unity engine (internal): blank stand-ins for the missing scenes and prefabs; fills a script's empty inspector references.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		// How many levels of references a placeholder's script gets filled.
		internal const int Depth = 3;
		// Fills under way; a component added to a prefab placeholder outside them is filled at once.
		internal static int filling;
		// Set while a tap makes the placeholder carrying the tapped script.
		internal static bool tapped;

		// What a placeholder may add when asked for it: a concrete script or engine component.
		internal static bool CanAdd(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
				&& type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform);
		}

		static Dictionary<string, Type> componentsByName;
		static int assembliesScanned;

		// A concrete component class by simple or full name, among the loaded assemblies that use the engine
		// (null when there is none, or when several share the simple name).
		internal static Type ComponentNamed(string name)
		{
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (componentsByName == null || assembliesScanned != assemblies.Length)
			{
				componentsByName = new Dictionary<string, Type>();
				assembliesScanned = assemblies.Length;
				Assembly engine = typeof(Object).Assembly;
				foreach (Assembly assembly in assemblies)
				{
					if (assembly != engine && !Array.Exists(assembly.GetReferencedAssemblies(), n => n.Name == engine.GetName().Name))
						continue;
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = Array.FindAll(e.Types, t => t != null);
					}
					foreach (Type t in types)
					{
						if (!CanAdd(t))
							continue;
						componentsByName[t.Name] = componentsByName.TryGetValue(t.Name, out Type other) && other != t ? null : t;
						componentsByName[t.FullName] = t;
					}
				}
			}
			componentsByName.TryGetValue(name, out Type found);
			return found;
		}

		// The same, ignoring case (a prefab "OLD_X" holding the script Old_X); null when none or several match.
		internal static Type ComponentNamedIgnoringCase(string name)
		{
			ComponentNamed(name);
			Type found = null;
			foreach (KeyValuePair<string, Type> pair in componentsByName)
			{
				if (pair.Value != null && string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
				{
					if (found != null && found != pair.Value)
						return null;
					found = pair.Value;
				}
			}
			return found;
		}

		// A placeholder object (with a RectTransform, as the UI objects have), under parent when given.
		internal static GameObject Make(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.placeholder = true;
			EngineLoop.ReplaceTransform(go);
			if (!(parent is null))
			{
				go.transform.SetParentRaw(parent);
				if (parent.gameObject.isAsset)
					EngineLoop.MakeAsset(go);
			}
			return go;
		}

		// Fills the component's empty references; returns the placeholder objects made under its object (not yet awake).
		internal static List<GameObject> Fill(Component component)
		{
			return Fill(component, Depth);
		}

		internal static List<GameObject> Fill(Component component, int depth)
		{
			List<GameObject> made = new List<GameObject>();
			EngineLoop.suspended++;
			filling++;
			try
			{
				FillFields(component, component.GetType(), component.gameObject, depth, made);
			}
			finally
			{
				EngineLoop.suspended--;
				filling--;
			}
			return made;
		}

		// The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized].
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
						continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						yield return f;
				}
			}
		}

		static void FillFields(object target, Type type, GameObject home, int depth, List<GameObject> made)
		{
			if (depth <= 0)
				return;
			foreach (FieldInfo f in SerializedFields(type))
			{
				Type ft = f.FieldType;
				object value = f.GetValue(target);
				if (ft == typeof(string))
				{
					if (value == null)
						f.SetValue(target, "");
				}
				else if (ft.IsArray)
				{
					if (value == null)
						f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (value == null)
						f.SetValue(target, Activator.CreateInstance(ft));
				}
				else if (typeof(Object).IsAssignableFrom(ft))
				{
					if (value is null)
					{
						Object reference = MakeReference(ft, f.Name, home, depth, made);
						if (!(reference is null))
							f.SetValue(target, reference);
					}
				}
				else if (IsSerializableClass(ft))
				{
					if (value == null)
					{
						value = New(ft);
						if (value != null)
							f.SetValue(target, value);
					}
					if (value != null)
						FillFields(value, value.GetType(), home, depth - 1, made);
				}
			}
		}

		static Object MakeReference(Type type, string name, GameObject home, int depth, List<GameObject> made)
		{
			// A reference named as a prefab stands for an asset, not an object of the scene.
			if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				GameObject prefab = Make(name, null);
				EngineLoop.MakeAsset(prefab);
				if (type == typeof(GameObject))
					return prefab;
				if (typeof(Transform).IsAssignableFrom(type))
					return prefab.transform;
				if (!CanAdd(type))
					return null;
				Component c = prefab.AddComponent(type);
				FillFields(c, type, prefab, depth - 1, made);
				return c;
			}
			if (type == typeof(GameObject))
			{
				GameObject go = Make(name, home.transform);
				made.Add(go);
				return go;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				GameObject go = Make(name, home.transform);
				made.Add(go);
				return go.transform;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (!CanAdd(type))
					return null;
				// A button a tap stands in for sits in the open window or view it refers to (the latest opened).
				if (tapped && type.Assembly != typeof(Object).Assembly)
				{
					Component open = EngineLoop.components.FindLast(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
					if (!(open is null))
						return open;
				}
				// A scene's root script lives in its own scene: the game hands such references on itself.
				if (SceneManagement.SceneManager.IsSceneRoot(type))
					return null;
				GameObject go = Make(name, home.transform);
				made.Add(go);
				Component c = go.AddComponent(type);
				// The engine's own components (a scroll view's content, a field's text) are always filled.
				foreach (Component added in go.components.ToArray())
					if (!(added is Transform))
						FillFields(added, added.GetType(), go, added.GetType().Assembly == typeof(Object).Assembly ? Math.Max(depth - 1, 1) : depth - 1, made);
				return c;
			}
			return Resources.Blank(type, name);
		}

		static bool IsSerializableClass(Type type)
		{
			if (!type.IsClass || type.IsAbstract || !type.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(type))
				return false;
			string assembly = type.Assembly.GetName().Name;
			return !assembly.StartsWith("System") && assembly != "mscorlib" && assembly != "netstandard";
		}

		static object New(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
