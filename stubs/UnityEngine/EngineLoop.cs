// Stand-in for the Unity engine (internal): the registry of scene objects and components, their messages (Awake ... OnDestroy) and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class EngineLoop
	{
		// Scene objects and their components, in creation order (loaded prefabs are not here).
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		// While above zero, added components get no messages (a copy or a scene is being built).
		internal static int suspended;
		static readonly List<(Object target, double time)> destroyQueue = new List<(Object, double)>();
		static readonly Dictionary<Type, Type[]> requiredCache = new Dictionary<Type, Type[]>();
		static readonly object[] noArgs = new object[0];

		internal static void Attach(GameObject go, Component c)
		{
			c.owner = go;
			if (c is Transform t)
			{
				go.xform = t;
				go.components.Insert(0, t);
			}
			else
				go.components.Add(c);
			if (!go.isAsset)
				components.Add(c);
		}

		// A blank one that a placeholder adds when asked for it is filled; one the game's code adds is not (as in Unity).
		internal static Component AddComponent(GameObject go, Type type, bool blank = false)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
				return type == typeof(RectTransform) && !(go.xform is RectTransform) ? ReplaceTransform(go) : null;
			foreach (Type required in RequiredComponents(type))
				if (!go.components.Exists(c => required.IsInstanceOfType(c)))
					AddComponent(go, required, blank);
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			Attach(go, component);
			if (suspended > 0 && !(go.isAsset && go.placeholder && Placeholders.filling == 0))
				return component;
			List<GameObject> made = go.placeholder && (blank || go.isAsset || Placeholders.tapped) ? Placeholders.Fill(component) : null;
			if (!go.isAsset)
			{
				if (made != null)
					foreach (GameObject child in made)
						AwakenTree(child);
				Refresh(component);
			}
			return component;
		}

		// The types named by [RequireComponent] on the class and its bases.
		internal static Type[] RequiredComponents(Type type)
		{
			if (requiredCache.TryGetValue(type, out Type[] found))
				return found;
			List<Type> list = new List<Type>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (CustomAttributeData data in t.GetCustomAttributesData())
					if (data.AttributeType.Name == "RequireComponent")
						foreach (CustomAttributeTypedArgument arg in data.ConstructorArguments)
							if (arg.Value is Type required && !list.Contains(required))
								list.Add(required);
			found = list.ToArray();
			requiredCache[type] = found;
			return found;
		}

		// Unity swaps an object's Transform for a RectTransform when one is added.
		internal static RectTransform ReplaceTransform(GameObject go)
		{
			Transform old = go.xform;
			RectTransform rt = new RectTransform();
			rt.owner = go;
			rt.CopyFrom(old);
			rt.parentTransform = old.parentTransform;
			if (!(old.parentTransform is null))
				old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
			rt.children = old.children;
			foreach (Transform child in rt.children)
				child.parentTransform = rt;
			go.components[0] = rt;
			go.xform = rt;
			// Searched from the end, where a new object's transform is (a scan of every component per new object slows a
			// run with many objects to a crawl).
			int index = components.LastIndexOf(old);
			if (index >= 0)
				components[index] = rt;
			old.destroyed = true;
			return rt;
		}

		// Brings a component's messages in line with its state: Awake once its object is active, then OnEnable/OnDisable.
		internal static void Refresh(Component c)
		{
			if (suspended > 0 || c.destroyed || c.destroying || c.owner is null || c.owner.isAsset)
				return;
			bool active = c.owner.activeInHierarchy;
			if (active && !c.awoken)
			{
				c.awoken = true;
				Messages.Send(c, "Awake");
				if (c.destroyed || c.destroying)
					return;
				active = c.owner.activeInHierarchy;
			}
			Behaviour behaviour = c as Behaviour;
			bool on = active && c.awoken && (behaviour is null || behaviour.enabled);
			if (on && !c.enableSent)
			{
				c.enableSent = true;
				Messages.Send(c, "OnEnable");
			}
			else if (!on && c.enableSent)
			{
				c.enableSent = false;
				Messages.Send(c, "OnDisable");
			}
			if (!active && c is MonoBehaviour script)
				Coroutine.StopAll(script);
		}

		// Parent first, then children (as activation runs in Unity).
		internal static void RefreshTree(GameObject go)
		{
			if (suspended > 0 || go.isAsset)
				return;
			foreach (Component c in go.components.ToArray())
				Refresh(c);
			foreach (Transform child in go.xform.children.ToArray())
				RefreshTree(child.gameObject);
		}

		// Children first: a placeholder's references are awake before the script that holds them.
		internal static void AwakenTree(GameObject go)
		{
			if (suspended > 0 || go.isAsset)
				return;
			foreach (Transform child in go.xform.children.ToArray())
				AwakenTree(child.gameObject);
			foreach (Component c in go.components.ToArray())
				Refresh(c);
		}

		// Takes an object out of the scene: it becomes an asset (a loaded prefab).
		internal static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			objects.Remove(go);
			foreach (Component c in go.components)
				components.Remove(c);
			foreach (Transform child in go.xform.children)
				MakeAsset(child.gameObject);
		}

		internal static void QueueDestroy(Object target, float delay)
		{
			destroyQueue.Add((target, Time.now + delay));
		}

		internal static void DestroyNow(Object target)
		{
			if (target.destroyed)
				return;
			if (target is GameObject go)
				DestroyTree(go);
			else if (target is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + target.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
				return;
			}
			else if (target is Component c)
			{
				if (c.destroying)
					return;
				SendDestroyMessages(c);
				c.owner.components.Remove(c);
				c.destroyed = true;
			}
			else
				target.destroyed = true;
			Compact();
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed || go.destroying)
				return;
			go.destroying = true;
			foreach (Component c in go.components.ToArray())
				SendDestroyMessages(c);
			foreach (Transform child in go.xform.children.ToArray())
				DestroyTree(child.gameObject);
			if (!(go.xform.parentTransform is null))
				go.xform.parentTransform.children.Remove(go.xform);
			foreach (Component c in go.components)
				c.destroyed = true;
			go.destroyed = true;
		}

		static void SendDestroyMessages(Component c)
		{
			if (c.destroying)
				return;
			c.destroying = true;
			if (c.enableSent)
			{
				c.enableSent = false;
				Messages.Send(c, "OnDisable");
			}
			if (c.awoken)
				Messages.Send(c, "OnDestroy");
			if (c is MonoBehaviour script)
			{
				Coroutine.StopAll(script);
				MonoBehaviour.CancelInvokes(script, null);
			}
		}

		static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		// Destroys the root objects for which the test holds, with their children (a scene unload or a reset).
		internal static void DestroyRoots(Predicate<GameObject> which)
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.xform.parentTransform is null && which(go))
					DestroyTree(go);
			Compact();
		}

		// One frame, in Unity's order.
		internal static void Frame()
		{
			WWW.CompletePending();
			Time.Advance(EngineHost.FrameStep);
			Input.NextFrame();
			SceneManager.RunPendingLoads();
			RunStarts();
			SendToStarted("FixedUpdate");
			SendToStarted("Update");
			MonoBehaviour.RunInvokes();
			Coroutine.RunPhase(false);
			SendToStarted("LateUpdate");
			Coroutine.RunPhase(true);
			RunDestroyQueue();
		}

		// Start runs once, before a script's first Update; an IEnumerator Start runs as a coroutine.
		static void RunStarts()
		{
			bool any = true;
			for (int pass = 0; any && pass < 10; pass++)
			{
				any = false;
				foreach (Component c in components.ToArray())
				{
					if (c.started || !c.enableSent || c.destroying || c.destroyed || !(c is MonoBehaviour script))
						continue;
					c.started = true;
					any = true;
					if (Messages.Send(c, "Start") is IEnumerator routine)
						script.StartCoroutine(routine);
				}
			}
		}

		static void SendToStarted(string message)
		{
			foreach (Component c in components.ToArray())
			{
				if (!c.started || !c.enableSent || c.destroying || c.destroyed || !(c is MonoBehaviour))
					continue;
				MethodInfo method = Messages.Find(c.GetType(), message, 0);
				if (method != null)
					Messages.Call(c, method, noArgs);
			}
		}

		// Sends a message to every live script (active or not): OnApplicationQuit, OnApplicationPause, ...
		internal static void SendToAll(string message, params object[] args)
		{
			foreach (Component c in components.ToArray())
				if (!c.destroyed && !c.destroying)
					Messages.Send(c, message, args);
		}

		// Sends a message to the scripts of active objects (OnLevelWasLoaded).
		internal static void SendToActive(string message, params object[] args)
		{
			foreach (Component c in components.ToArray())
				if (c.enableSent && !c.destroyed && !c.destroying)
					Messages.Send(c, message, args);
		}

		static void RunDestroyQueue()
		{
			if (destroyQueue.Count == 0)
				return;
			var due = destroyQueue.FindAll(d => d.time <= Time.now);
			destroyQueue.RemoveAll(d => d.time <= Time.now);
			foreach (var d in due)
				DestroyNow(d.target);
		}

		internal static void Reset()
		{
			DestroyRoots(go => true);
			objects.Clear();
			components.Clear();
			destroyQueue.Clear();
			suspended = 0;
			Coroutine.Clear();
			MonoBehaviour.ClearInvokes();
		}
	}
}
