/*
 * The game's asset loading. The game names assets by project paths ("Assets/Bundles/Auto/Sprites/x.png",
 * "Assets/Resources/Audio/y", "Resources/Sprites/z", "Sprites/w"); each is loaded from Resources under its
 * path without the project folders and the extension. Loaded assets are kept until Initialize.
 * Loads finish at once: the callbacks run before the call returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ResourceHelper
{
	private static Dictionary<string, UnityEngine.Object> loaded = new Dictionary<string, UnityEngine.Object>();

	public static void Initialize()
	{
		loaded.Clear();
	}

	public static bool Exists<T>(string path) where T : UnityEngine.Object
	{
		return Load<T>(path) != null;
	}

	public static void LoadSprite(string path, Action<bool, Sprite> onLoaded, bool async = true)
	{
		Load(path, onLoaded);
	}

	public static void LoadAudioClip(string path, Action<bool, AudioClip> onLoaded, bool async = true)
	{
		Load(path, onLoaded);
	}

	public static void LoadGameObject(string path, Action<bool, GameObject> onLoaded, bool async = true)
	{
		Load(path, onLoaded);
	}

	public static void LoadTexture2D(string path, Action<bool, Texture2D> onLoaded, bool async = true)
	{
		Load(path, onLoaded);
	}

	// The resource paths (as above, without extension) of the assets whose path starts with prefix.
	public static List<string> GetAssetPathsMatching(string prefix)
	{
		string path = ResourcePath(prefix);
		int slash = path.LastIndexOf('/');
		string folder = slash >= 0 ? path.Substring(0, slash) : string.Empty;
		string namePrefix = path.Substring(slash + 1);
		List<string> paths = new List<string>();
		foreach (UnityEngine.Object asset in Resources.LoadAll(folder))
		{
			string assetPath = folder.Length > 0 ? folder + "/" + asset.name : asset.name;
			if (asset.name.StartsWith(namePrefix) && !paths.Contains(assetPath))
			{
				paths.Add(assetPath);
			}
		}
		return paths;
	}

	private static void Load<T>(string path, Action<bool, T> onLoaded) where T : UnityEngine.Object
	{
		T asset = Load<T>(path);
		if (onLoaded != null)
		{
			onLoaded(asset != null, asset);
		}
	}

	private static T Load<T>(string path) where T : UnityEngine.Object
	{
		string resourcePath = ResourcePath(path);
		string key = typeof(T).Name + ":" + resourcePath;
		UnityEngine.Object asset;
		if (!loaded.TryGetValue(key, out asset) || asset == null)
		{
			asset = Resources.Load<T>(resourcePath);
			if (asset != null)
			{
				loaded[key] = asset;
			}
		}
		return asset as T;
	}

	private static string ResourcePath(string path)
	{
		string[] projectFolders = { "Assets/", "Bundles/Auto/", "Resources/" };
		foreach (string folder in projectFolders)
		{
			if (path.StartsWith(folder))
			{
				path = path.Substring(folder.Length);
			}
		}
		return FileHelper.RemoveExtension(path);
	}
}
