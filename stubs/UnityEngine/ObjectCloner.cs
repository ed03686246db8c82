// Stand-in for the Unity engine (internal): Instantiate's deep copy of an object hierarchy, references inside it pointing into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original is null || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source is null && original is Component c)
				source = c.gameObject;
			if (source is null)
			{
				Object asset = original.CloneAsset();
				asset.name = original.name + "(Clone)";
				return asset;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy;
			EngineLoop.suspended++;
			try
			{
				copy = CopyTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component from && !(from is Transform))
						CopyFields(from, (Component)pair.Value, map);
				copy.name = source.name + "(Clone)";
				copy.transform.SetParentRaw(parent);
				if (placed)
				{
					copy.transform.position = position;
					copy.transform.rotation = rotation;
				}
				else if (worldPositionStays || parent is null)
				{
					copy.transform.position = source.transform.position;
					copy.transform.rotation = source.transform.rotation;
				}
			}
			finally
			{
				EngineLoop.suspended--;
			}
			EngineLoop.RefreshTree(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			if (source.transform is RectTransform)
				EngineLoop.ReplaceTransform(copy);
			copy.transform.CopyFrom(source.transform);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.active = source.active;
			copy.placeholder = source.placeholder;
			copy.hideFlags = source.hideFlags;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				EngineLoop.Attach(copy, made);
				if (c is Behaviour b)
					((Behaviour)made).SetEnabledQuietly(b.enabled);
				map[c] = made;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.SetParentRaw(copy.transform);
			return copy;
		}

		// Game scripts: the fields Unity serializes; engine components: all their fields.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			Type type = from.GetType();
			IEnumerable<FieldInfo> fields = type.Assembly == engineAssembly ? AllFields(type) : Placeholders.SerializedFields(type);
			foreach (FieldInfo f in fields)
			{
				if (f.IsInitOnly)
					continue;
				if (TryCopy(f.GetValue(from), map, 0, out object value))
					f.SetValue(to, value);
			}
		}

		static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					yield return f;
		}

		// Copies a field value as Unity's serializer would; false when the value is not serialized (the copy keeps its own).
		static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			// A null field of a [Serializable] class type stays null in the copy, whereas Unity's
			// serializer gives such a field a new instance with default values.
			if (value == null || value is string)
				return true;
			if (value is Object o)
			{
				if (map.TryGetValue(o, out Object mapped))
					result = mapped;
				return true;
			}
			Type type = value.GetType();
			// Any struct is copied whole, so references to objects inside it still point at the
			// original hierarchy; Unity copies only [Serializable] structs and remaps their
			// references into the copy.
			if (type.IsPrimitive || type.IsEnum || type.IsValueType)
				return true;
			if (value is Delegate || depth > 10)
				return false;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					if (TryCopy(array.GetValue(i), map, depth + 1, out object item))
						copy.SetValue(item, i);
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object element in (IList)value)
					if (TryCopy(element, map, depth + 1, out object item))
						copy.Add(item);
				result = copy;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.Assembly.GetName().Name.StartsWith("System"))
			{
				bool hasConstructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
				object copy = hasConstructor ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				IEnumerable<FieldInfo> fields = type.Assembly == engineAssembly || !hasConstructor ? AllFields(type) : Placeholders.SerializedFields(type);
				foreach (FieldInfo f in fields)
					if ((!f.IsInitOnly || !hasConstructor) && TryCopy(f.GetValue(value), map, depth + 1, out object item))
						f.SetValue(copy, item);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
