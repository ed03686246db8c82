// Stand-in for the Unity engine: Resources; text files under EngineHost.ResourcesPath load as TextAssets, missing prefabs as placeholders, other missing assets blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		// Unity hands out one object per asset: loads are kept by path and type.
		static readonly Dictionary<(string, Type), Object> loadedAssets = new Dictionary<(string, Type), Object>();
		// Files under the resources folder by lower-case path without extension.
		static Dictionary<string, string> files;

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			var key = (path, systemTypeInstance);
			if (loadedAssets.TryGetValue(key, out Object found) && !found.destroyed)
				return found;
			Object asset = LoadNew(path, systemTypeInstance);
			if (!(asset is null))
				loadedAssets[key] = asset;
			return asset;
		}

		static Object LoadNew(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string file = FindFile(path);
			if (type == typeof(TextAsset) || (type == typeof(Object) && file != null))
				return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
			if (type == typeof(Object) || type == typeof(GameObject))
				return MakePrefab(name, NamedScript(name, typeof(Component)));
			if (typeof(Component).IsAssignableFrom(type))
			{
				Type script = NamedScript(name, type) ?? (Placeholders.CanAdd(type) ? type : null);
				return script == null ? null : MakePrefab(name, script).GetComponent(type);
			}
			return Blank(type, name);
		}

		// A prefab named after a game script (".../GenericWindowView") has that script at its root, as the game's prefabs do.
		static Type NamedScript(string name, Type asked)
		{
			Type script = Placeholders.ComponentNamed(name) ?? Placeholders.ComponentNamedIgnoringCase(name);
			return script != null && script.Assembly != typeof(Object).Assembly && asked.IsAssignableFrom(script) ? script : null;
		}

		// A placeholder prefab: not in the scene until instantiated.
		static GameObject MakePrefab(string name, Type componentType)
		{
			GameObject prefab = Placeholders.Make(name, null);
			EngineLoop.MakeAsset(prefab);
			if (componentType != null)
				prefab.AddComponent(componentType);
			return prefab;
		}

		// A blank asset of the asked type (a Sprite, an AudioClip, ...), or null when it cannot be made.
		internal static Object Blank(Type type, string name)
		{
			if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			Object asset = (Object)Activator.CreateInstance(type, true);
			asset.name = name;
			return asset;
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return (T[])LoadAll(path, typeof(T));
		}

		// The text files in the folder (and below); no other kind of asset is shipped.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				string folder = path.Trim('/').ToLowerInvariant();
				List<string> keys = new List<string>(Files().Keys);
				keys.Sort(StringComparer.Ordinal);
				foreach (string key in keys)
					if (folder.Length == 0 || key == folder || key.StartsWith(folder + "/"))
						found.Add(Load(key, typeof(TextAsset)));
			}
			Array result = Array.CreateInstance(systemTypeInstance, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}

		// Every live object of the type, in the scene or not.
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
				found.AddRange(EngineLoop.objects.FindAll(o => !o.destroyed));
			found.AddRange(EngineLoop.components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)));
			foreach (Object asset in loadedAssets.Values)
				if (!asset.destroyed && type.IsInstanceOfType(asset))
					found.Add(asset);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return (T[])FindObjectsOfTypeAll(typeof(T));
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { done = true };
		}

		static string FindFile(string path)
		{
			Files().TryGetValue(path.Trim('/').ToLowerInvariant(), out string file);
			return file;
		}

		static Dictionary<string, string> Files()
		{
			if (files != null)
				return files;
			files = new Dictionary<string, string>();
			string root = EngineHost.ResourcesPath;
			if (Directory.Exists(root))
			{
				List<string> all = new List<string>(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
				all.Sort(StringComparer.Ordinal);
				foreach (string file in all)
				{
					if (file.EndsWith(".meta"))
						continue;
					string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
					string dir = Path.GetDirectoryName(relative).Replace('\\', '/');
					string key = (dir.Length > 0 ? dir + "/" : "") + Path.GetFileNameWithoutExtension(relative);
					key = key.ToLowerInvariant();
					if (!files.ContainsKey(key))
						files[key] = file;
				}
			}
			return files;
		}

		internal static void Reset()
		{
			loadedAssets.Clear();
			files = null;
		}
	}
}
