// Stand-in for the Unity engine: AssetBundle, a downloaded bundle of assets; its assets load blank, as missing resources do.
using System;
using System.IO;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle(string name)
		{
			this.name = name;
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			return new AssetBundle(Path.GetFileName(path));
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(GameObject));
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return (T)LoadAsset(name, typeof(T));
		}

		public Object LoadAsset(string name, Type type)
		{
			return Resources.Load(this.name + "/" + name, type);
		}

		// The bundle's contents are not known: no assets.
		public Object[] LoadAllAssets()
		{
			return new Object[0];
		}

		public Object[] LoadAllAssets(Type type)
		{
			return (Object[])Array.CreateInstance(type, 0);
		}

		public string[] GetAllAssetNames()
		{
			return new string[0];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			destroyed = true;
		}
	}
}
