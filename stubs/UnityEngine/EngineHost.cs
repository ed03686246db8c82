// Stand-in for the Unity engine: EngineHost, the control surface the host program and the tests drive the engine with (frames, scenes, taps, drags, swipes, keys, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineHost
	{
		static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static string ResourcesPath
		{
			get { return resourcesPath; }
			set
			{
				resourcesPath = value;
				Resources.Reset();
			}
		}

		public static float FrameStep { get; set; } = 1f / 30f;

		public static bool QuitRequested { get; private set; }

		public static string LastOpenedUrl { get; internal set; }

		public static event Action<string> SceneLoaded;

		// Destroys every object and clears the engine's state; the scene table, ResourcesPath and FrameStep stay.
		public static void Reset(string persistentDataPath)
		{
			EngineLoop.Reset();
			WWW.Reset();
			SceneManager.Reset();
			Resources.Reset();
			Caching.Reset();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			QuitRequested = false;
			LastOpenedUrl = null;
			Directory.CreateDirectory(persistentDataPath);
			Application.persistentDataPath = persistentDataPath;
		}

		// The scene table: a load of name makes an object named after it carrying rootType; setup runs on that component before its Awake.
		public static void RegisterScene(string name, Type rootType, Action<Component> setup = null)
		{
			SceneManager.Register(name, rootType, setup);
		}

		internal static void OnSceneLoaded(string name)
		{
			if (SceneLoaded != null)
				SceneLoaded(name);
		}

		public static void Frame()
		{
			EngineLoop.Frame();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				EngineLoop.Frame();
		}

		// Runs frames until the condition holds (checked before each frame); false when maxFrames ran out first.
		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				EngineLoop.Frame();
			}
			return condition();
		}

		public static void PressKey(KeyCode key)
		{
			Input.Press(key);
		}

		// Sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to every live script, as a device does when the app goes to the background and back.
		public static void Pause(bool paused)
		{
			EngineLoop.SendToAll("OnApplicationFocus", !paused);
			EngineLoop.SendToAll("OnApplicationPause", paused);
		}

		public static void Quit()
		{
			EngineLoop.SendToAll("OnApplicationQuit");
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		// Live components of type T on scene objects, active or not, in creation order.
		public static IEnumerable<T> FindAll<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in EngineLoop.components)
				if (!c.destroyed && c is T t)
					found.Add(t);
			return found;
		}

		// Clicks the index-th active object carrying a component of that class (making a placeholder one when there is none), after setting the given fields on it.
		public static Component Tap(string typeName, int index = 0, IDictionary<string, string> fields = null)
		{
			Component target = FindActive(typeName, index);
			if (target is null)
			{
				Type type = Placeholders.ComponentNamed(typeName);
				if (type == null)
				{
					Debug.LogError("Tap: no component class named " + typeName);
					return null;
				}
				GameObject go = Placeholders.Make(type.Name, null);
				Placeholders.tapped = true;
				try
				{
					target = go.AddComponent(type);
				}
				finally
				{
					Placeholders.tapped = false;
				}
				if (target is null)
					return null;
			}
			if (fields != null)
				foreach (KeyValuePair<string, string> field in fields)
					SetMember(target, field.Key, field.Value);
			Click(target);
			return target;
		}

		// Drags the source object onto the target object through the drag and drop events.
		public static void Drag(string fromType, int fromIndex, string toType, int toIndex)
		{
			Component from = FindActive(fromType, fromIndex);
			Component to = FindActive(toType, toIndex);
			if (from is null || to is null)
			{
				Debug.LogError("Drag: no active " + (from is null ? fromType + "#" + fromIndex : toType + "#" + toIndex));
				return;
			}
			GameObject source = from.gameObject;
			GameObject target = to.gameObject;
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.pointerPress = source;
			data.pointerDrag = source;
			data.position = target.transform.position;
			foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(source))
				Run(() => h.OnBeginDrag(data));
			data.pointerEnter = target;
			data.pointerCurrentRaycast = new RaycastResult { gameObject = target };
			foreach (IDragHandler h in Handlers<IDragHandler>(source))
				Run(() => h.OnDrag(data));
			for (Transform t = target.transform; !(t is null); t = t.parent)
			{
				List<IDropHandler> drops = Handlers<IDropHandler>(t.gameObject);
				if (drops.Count == 0)
					continue;
				foreach (IDropHandler h in drops)
					Run(() => h.OnDrop(data));
				break;
			}
			foreach (IEndDragHandler h in Handlers<IEndDragHandler>(source))
				Run(() => h.OnEndDrag(data));
		}

		// Holds the primary pointer down and moves it across the active object's screen rect (an overlay canvas: screen is
		// world), row by row from its lower left corner to its upper right, one of steps × steps points a frame; then lets go.
		public static void Swipe(string typeName, int index = 0, int steps = 5)
		{
			Component target = FindActive(typeName, index);
			if (target is null)
			{
				Debug.LogError("Swipe: no active " + typeName + "#" + index);
				return;
			}
			Transform t = target.transform;
			Rect rect = t is RectTransform r ? r.rect : new Rect();
			for (int row = 0; row < steps; row++)
			{
				for (int column = 0; column < steps; column++)
				{
					Vector2 local = rect.min + Vector2.Scale(rect.size, new Vector2(column, row) / (steps - 1));
					Input.Point(t.TransformPoint(local), true);
					EngineLoop.Frame();
				}
			}
			Input.Point(Input.mousePosition, false);
		}

		// Pointer down, up and click to the object's handlers, the click to the first interactable Button only (so a placeholder
		// that gathered several Buttons clicks once); with none of those, the component's own OnClick().
		static void Click(Component target)
		{
			GameObject go = target.gameObject;
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.pointerPress = go;
			data.pointerEnter = go;
			data.position = go.transform.position;
			data.pointerCurrentRaycast = new RaycastResult { gameObject = go };
			bool clickable = go.components.Exists(c => c is Button || c is IPointerDownHandler || c is IPointerUpHandler || c is IPointerClickHandler);
			List<IPointerDownHandler> downs = Handlers<IPointerDownHandler>(go);
			List<IPointerUpHandler> ups = Handlers<IPointerUpHandler>(go);
			List<IPointerClickHandler> clicks = Handlers<IPointerClickHandler>(go).FindAll(h => !(h is Button));
			Button button = Handlers<Button>(go).Find(b => b.IsInteractable());
			foreach (IPointerDownHandler h in downs)
				Run(() => h.OnPointerDown(data));
			foreach (IPointerUpHandler h in ups)
				Run(() => h.OnPointerUp(data));
			foreach (IPointerClickHandler h in clicks)
				Run(() => h.OnPointerClick(data));
			if (!(button is null))
				Run(() => button.OnPointerClick(data));
			if (clickable)
				return;
			MethodInfo onClick = Messages.Find(target.GetType(), "OnClick", 0);
			if (onClick == null)
				Debug.LogError("Tap: " + target.GetType().Name + " has no click handler and no OnClick()");
			else
				Messages.Call(target, onClick, new object[0]);
		}

		// The handlers on the object that would get an event (Unity skips disabled behaviours).
		static List<T> Handlers<T>(GameObject go)
		{
			List<T> found = new List<T>();
			if (!go.activeInHierarchy)
				return found;
			foreach (Component c in go.components.ToArray())
				if (c is T handler && !c.destroyed && (!(c is Behaviour b) || b.enabled))
					found.Add(handler);
			return found;
		}

		static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		static Component FindActive(string typeName, int index)
		{
			int seen = 0;
			foreach (Component c in EngineLoop.components)
			{
				if (c.destroyed || (c.GetType().Name != typeName && c.GetType().FullName != typeName) || !c.gameObject.activeInHierarchy)
					continue;
				if (seen++ == index)
					return c;
			}
			return null;
		}

		// Sets a field or property (any visibility, on the class or its bases) from its text form.
		static void SetMember(Component target, string name, string text)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, flags);
				if (field != null)
				{
					field.SetValue(target, Convert(text, field.FieldType));
					return;
				}
				PropertyInfo property = t.GetProperty(name, flags);
				if (property != null && property.CanWrite)
				{
					property.SetValue(target, Convert(text, property.PropertyType));
					return;
				}
			}
			Debug.LogError("Tap: " + target.GetType().Name + " has no field " + name);
		}

		static object Convert(string text, Type type)
		{
			if (type == typeof(string))
				return text;
			if (type.IsEnum)
				return Enum.Parse(type, text, true);
			return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
