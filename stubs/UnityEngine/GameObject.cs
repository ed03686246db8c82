// Stand-in for the Unity engine: GameObject, a named node of the scene carrying components, with active state, tag and layer.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Each object keeps its components in a list and is given a fresh Transform when it is built.
	/// Every new object joins EngineLoop.objects under the active scene's handle. Lookups either
	/// scan that component list, walk the Transform tree up or down, or scan EngineLoop.objects for
	/// matching objects.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform xform;
		internal bool active = true;
		// A stand-in for a missing scene or prefab object: GetComponent adds what is asked for.
		internal bool placeholder;
		// Not in a scene (a loaded prefab): no messages, not found by Find.
		internal bool isAsset;
		internal int sceneHandle;
		internal bool destroying;
		string objectName;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			objectName = name;
			sceneHandle = SceneManager.ActiveHandle;
			EngineLoop.objects.Add(this);
			Transform t = new Transform();
			EngineLoop.Attach(this, t);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
				AddComponent(type);
		}

		internal override string GetName() { return objectName; }
		internal override void SetName(string value) { objectName = value; }

		public Transform transform
		{
			get { return xform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = xform; !(t is null); t = t.parentTransform)
					if (!t.gameObject.active)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			EngineLoop.RefreshTree(this);
		}

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return EngineLoop.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		// On a placeholder, a missing concrete component is added blank, unless a component it requires is
		// already there as a subclass of its own (a button of another kind): the object is that other kind's.
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			if (placeholder && !destroyed && Placeholders.CanAdd(type)
				&& !Array.Exists(EngineLoop.RequiredComponents(type), r => components.Exists(c => r.IsInstanceOfType(c) && c.GetType() != r)))
				return EngineLoop.AddComponent(this, type, true);
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			GetComponents(found);
			return found.ToArray();
		}

		public void GetComponents<T>(List<T> results)
		{
			results.Clear();
			foreach (Component c in components)
				if (c is T t)
					results.Add(t);
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					found.Add(c);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type)
		{
			return GetComponentInChildren(type, false);
		}

		// On a placeholder where none is found, a missing engine component is added blank, as GetComponent does;
		// a game script is not: a lookup of one in the children finds only what is there.
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component found = FindInChildren(type, includeInactive);
			if (found is null && placeholder && !destroyed && (includeInactive || activeInHierarchy) && type.Assembly == typeof(Object).Assembly && Placeholders.CanAdd(type))
				return EngineLoop.AddComponent(this, type, true);
			return found;
		}

		Component FindInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return null;
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			foreach (Transform child in xform.children)
			{
				Component found = child.gameObject.FindInChildren(type, includeInactive);
				if (!(found is null))
					return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		public void GetComponentsInChildren<T>(List<T> results)
		{
			GetComponentsInChildren(false, results);
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			CollectInChildren(results, includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(found, includeInactive);
			return found.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			foreach (Component c in components)
				if (c is T t)
					found.Add(t);
			foreach (Transform child in xform.children)
				child.gameObject.CollectInChildren(found, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = xform; !(t is null); t = t.parentTransform)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				foreach (Component c in t.gameObject.components)
					if (type.IsInstanceOfType(c))
						return c;
			}
			return null;
		}

		public T[] GetComponentsInParent<T>()
		{
			return GetComponentsInParent<T>(false);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			for (Transform t = xform; !(t is null); t = t.parentTransform)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
					continue;
				foreach (Component c in t.gameObject.components)
					if (c is T item)
						found.Add(item);
			}
			return found.ToArray();
		}

		// An active scene object by name, or by path ("a/b/c") when the name holds '/'.
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			bool fromRoot = name.StartsWith("/");
			foreach (GameObject go in EngineLoop.objects)
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != path[path.Length - 1])
					continue;
				Transform t = go.xform;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.parentTransform;
					match = !(t is null) && t.gameObject.name == path[i];
				}
				if (match && (!fromRoot || t.parentTransform is null))
					return go;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// A tag that no object carries gives an empty array here, and so FindGameObjectWithTag
		/// gives null; Unity instead throws for a tag the project has not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in EngineLoop.objects)
				if (!go.destroyed && go.activeInHierarchy && go.tag == tag)
					found.Add(go);
			return found.ToArray();
		}
	}
}
