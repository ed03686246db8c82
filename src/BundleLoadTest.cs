/*
 * Loads a single asset bundle from a local file URL on Start. It logs the name and type of every
 * asset in the bundle and shows the first Sprite found in the assigned SpriteRenderer. It returns
 * early without logging anything if the request reports an error.
 */
using System.Collections;
using UnityEngine;

public class BundleLoadTest : MonoBehaviour {

    public SpriteRenderer spriteRenderer;

	// Use this for initialization
	void Start () {
        StartCoroutine(LoadBundle());
    }

    private IEnumerator LoadBundle () {

        // Load the bundle - https://docs.unity3d.com/Documentation/ScriptReference/WWW.assetBundle.html
        using (WWW www = new WWW("file://localhost/Users/devuser/Development/Bazingo-Unity/BuiltBundles.and/Resources/Sprites/Stages/Themes/stage2/backgroundGame.jpg.and.unity3d"))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
                yield break;

            AssetBundle bundle = www.assetBundle;

            VelrilixDebug.Log("loaded bundle " + bundle);

            // List all assets
            Object[] loadedAssets = bundle.LoadAllAssets();
            foreach (Object loadedAsset in loadedAssets)
            {
                VelrilixDebug.Log("loaded asset " + loadedAsset.name + " of type " + loadedAsset.GetType());
            }

            spriteRenderer.sprite = bundle.LoadAllAssets(typeof(Sprite))[0] as Sprite;
        }
    }
}
