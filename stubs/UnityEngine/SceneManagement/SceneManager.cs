// Stand-in for the Unity engine: SceneManager; a load asks the host's scene table (EngineHost.RegisterScene) for the scene's root script and builds it as a placeholder scene.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		sealed class SceneEntry
		{
			internal Type rootType;
			internal Action<Component> setup;
			internal int index;
		}

		sealed class PendingLoad
		{
			internal string name;
			internal LoadSceneMode mode;
			internal AsyncOperation operation;
		}

		internal const int DontDestroyOnLoadHandle = -1;
		static readonly Dictionary<string, SceneEntry> table = new Dictionary<string, SceneEntry>();
		static readonly List<Scene> loaded = new List<Scene>();
		static readonly List<PendingLoad> pending = new List<PendingLoad>();
		static int nextHandle;
		static Scene active;

		static SceneManager()
		{
			Reset();
		}

		internal static int ActiveHandle
		{
			get { return active.handle; }
		}

		public static int sceneCount
		{
			get { return loaded.Count; }
		}

		public static Scene GetActiveScene()
		{
			return active;
		}

		public static void LoadScene(string sceneName)
		{
			LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			LoadSceneAsync(sceneName, mode);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return LoadSceneAsync(sceneName, LoadSceneMode.Single);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single);
		}

		// The load runs at the start of the next frame, as in Unity.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (sceneName == null || !table.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			AsyncOperation operation = new AsyncOperation();
			pending.Add(new PendingLoad { name = sceneName, mode = mode, operation = operation });
			return operation;
		}

		static string NameOf(int buildIndex)
		{
			foreach (KeyValuePair<string, SceneEntry> entry in table)
				if (entry.Value.index == buildIndex)
					return entry.Key;
			return null;
		}

		// Whether the type is the root script of a scene in the table (an object of another scene).
		internal static bool IsSceneRoot(Type type)
		{
			foreach (SceneEntry entry in table.Values)
				if (entry.rootType == type)
					return true;
			return false;
		}

		internal static void Register(string name, Type rootType, Action<Component> setup)
		{
			int index = table.TryGetValue(name, out SceneEntry old) ? old.index : table.Count;
			table[name] = new SceneEntry { rootType = rootType, setup = setup, index = index };
		}

		// Loads asked for during a load (from Awake or OnLevelWasLoaded) wait for the next frame.
		internal static void RunPendingLoads()
		{
			for (int n = pending.Count; n > 0 && pending.Count > 0 && pending[0].operation.allowSceneActivation; n--)
			{
				PendingLoad load = pending[0];
				pending.RemoveAt(0);
				Load(load);
			}
		}

		// Unloads the old scene (single mode), then makes the root object with its script and placeholders and wakes it.
		static void Load(PendingLoad load)
		{
			SceneEntry entry = table[load.name];
			if (load.mode == LoadSceneMode.Single)
			{
				EngineLoop.DestroyRoots(go => go.sceneHandle != DontDestroyOnLoadHandle);
				loaded.Clear();
			}
			Scene scene = new Scene { handle = nextHandle++, sceneName = load.name, index = entry.index };
			loaded.Add(scene);
			if (load.mode == LoadSceneMode.Single)
				active = scene;
			Time.levelLoadTime = Time.now;

			GameObject root;
			EngineLoop.suspended++;
			try
			{
				root = Placeholders.Make(load.name, null);
				root.sceneHandle = scene.handle;
				Component component = root.AddComponent(entry.rootType);
				foreach (Component c in root.components.ToArray())
					if (!(c is Transform))
						Placeholders.Fill(c);
				if (entry.setup != null)
					entry.setup(component);
			}
			finally
			{
				EngineLoop.suspended--;
			}
			EngineLoop.AwakenTree(root);
			load.operation.done = true;
			EngineLoop.SendToActive("OnLevelWasLoaded", scene.index);
			EngineHost.OnSceneLoaded(load.name);
		}

		internal static bool IsLoaded(int handle)
		{
			return loaded.Exists(s => s.handle == handle);
		}

		internal static void SetScene(GameObject go, int handle)
		{
			go.sceneHandle = handle;
			foreach (Transform child in go.transform.children)
				SetScene(child.gameObject, handle);
		}

		internal static void MoveToDontDestroyOnLoad(GameObject root)
		{
			SetScene(root, DontDestroyOnLoadHandle);
		}

		internal static int RootIndex(GameObject go)
		{
			int index = 0;
			foreach (GameObject other in EngineLoop.objects)
			{
				if (ReferenceEquals(other, go))
					return index;
				if (!other.destroyed && other.sceneHandle == go.sceneHandle && other.transform.parent is null)
					index++;
			}
			return -1;
		}

		// Back to one empty scene; the scene table stays.
		internal static void Reset()
		{
			loaded.Clear();
			pending.Clear();
			nextHandle = 1;
			active = new Scene { handle = nextHandle++, sceneName = "", index = -1 };
			loaded.Add(active);
		}
	}
}
