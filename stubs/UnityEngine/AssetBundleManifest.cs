// Stand-in for the Unity engine: AssetBundleManifest, the list of bundles and their hashes (empty here).
namespace UnityEngine
{
	public class AssetBundleManifest : Object
	{
		public Hash128 GetAssetBundleHash(string assetBundleName)
		{
			return new Hash128();
		}

		public string[] GetAllAssetBundles()
		{
			return new string[0];
		}
	}
}
