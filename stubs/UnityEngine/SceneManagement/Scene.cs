// Stand-in for the Unity engine: Scene, a handle to a loaded scene (name, build index, root objects).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// A scene is identified by its handle alone; equality, hashing and validity ignore name and
	/// index.
	/// </summary>
	public struct Scene
	{
		internal int handle;
		internal string sceneName;
		internal int index;

		public string name
		{
			get { return sceneName; }
		}

		public int buildIndex
		{
			get { return index; }
		}

		public bool isLoaded
		{
			get { return SceneManager.IsLoaded(handle); }
		}

		public bool IsValid()
		{
			return handle != 0;
		}

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in EngineLoop.objects)
				if (!go.destroyed && go.sceneHandle == handle && go.transform.parent is null)
					roots.Add(go);
			return roots.ToArray();
		}

		public static bool operator ==(Scene a, Scene b)
		{
			return a.handle == b.handle;
		}

		public static bool operator !=(Scene a, Scene b)
		{
			return a.handle != b.handle;
		}

		public override bool Equals(object other)
		{
			return other is Scene s && s.handle == handle;
		}

		public override int GetHashCode()
		{
			return handle;
		}
	}
}
