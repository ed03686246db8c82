/*
 * Exercises asset bundle upload and download. Start posts one bundle file from streaming assets as
 * a form upload. LoadManifest begins a chain that Update polls: first the server manifest loads,
 * then the local one, then each queued bundle. A bundle is streamed locally when both manifests
 * give the same hash and is fetched through the cache by server hash otherwise. Each loaded
 * bundle's asset names become cloned buttons, and a click loads that asset as an AudioClip and
 * plays it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DownloadPackageTest:MonoBehaviour
{
	public Image img;
	public AudioSource audioSrc;
	public RectTransform container;

	private string currentBundle;

	private WWW cachingWww;
	private WWW streamingWww;

	private WWW manifestWww;
	private bool serverManifestLoaded;
	private AssetBundleManifest serverManifest;
	private AssetBundleManifest localManifest;

	private Queue<string> bundleQueue = new Queue<string>();
	private Dictionary<string, string> assetToBundleMap = new Dictionary<string, string>();
	private byte[] tempData;
	private string baseUrl = "localhost:3000/asset_bundles/4/android/";
	public GameObject cloneButton;

	void Start()
	{
		try
		{
			byte[] data = System.IO.File.ReadAllBytes( Application.streamingAssetsPath + "/stage15" );
			StartCoroutine(UploadBundle(data,"testBundle",4));
		}
		catch ( System.Exception exp )
		{
			Debug.Log(exp.Message);
		}
	}

	void Update()
	{
		// Update polls the three requests, and each request is set to null once handled so it is
		// not processed again.
		if (manifestWww != null && manifestWww.isDone)
		{
			// A failed manifest request is dropped, which ends the chain.
			if (!string.IsNullOrEmpty(manifestWww.error) || manifestWww.assetBundle == null)
			{
				Debug.Log(manifestWww.error);
				manifestWww = null;
			}
			else
			{
				OnManifestLoaded();
			}
		}
		// Errors are checked before isDone. A failed local stream falls back to the server or
		// cache through OnLocalBundleLoaded(false).
		if (streamingWww != null)
		{
			if (!string.IsNullOrEmpty(streamingWww.error))
			{
				Debug.Log(streamingWww.error);
				streamingWww = null;
				OnLocalBundleLoaded(false);
			}
			else if (streamingWww.isDone)
			{
				OnLocalBundleLoaded(true);
			}
		}
		if (cachingWww != null)
		{
			if (!string.IsNullOrEmpty(cachingWww.error))
			{
				Debug.LogError(cachingWww.error);
				cachingWww = null;
			}
			else if (cachingWww.isDone)
			{
				OnBundleLoaded(cachingWww.assetBundle, cachingWww.url);
			}
		}
	}

	public void LoadManifest()
	{
		manifestWww = new WWW(baseUrl + "BuiltBundles");
	}

	public void TestLoadFromBundle( Button button)
	{
		string toolActionId = button.GetComponentInChildren<Text>().text;

		string toolActionBundleUrl = assetToBundleMap[toolActionId];
		Debug.Log(toolActionBundleUrl);
		// Start a download of the given URL
		StartCoroutine(LoadBundle(toolActionBundleUrl, toolActionId));
	}

	public IEnumerator LoadBundle(string url, string assetName)
	{
		// Wait for download to complete
		WWW request = WWW.LoadFromCacheOrDownload(url, 2);

		yield return request;

		// Load and retrieve the AssetBundle
		AssetBundle assetBundle = request.assetBundle;
		// A null bundle means the request failed; the error is logged and the coroutine ends.
		if (assetBundle == null)
		{
			Debug.Log(request.error);
			yield break;
		}

		// Load the requested asset from the downloaded AssetBundle
		audioSrc.clip = assetBundle.LoadAsset<AudioClip>(assetName);
		audioSrc.Play();

		// Unload the AssetBundle compressed contents to conserve memory
		assetBundle.Unload(false);
	}

	void StartNext()
	{
		currentBundle = bundleQueue.Dequeue();
		Hash128 localHash = localManifest.GetAssetBundleHash(currentBundle);
		Hash128 serverHash = serverManifest.GetAssetBundleHash(currentBundle);
		Debug.Log(localHash + " == " + serverHash);
		// Equal hashes mean the copy in streaming assets is current, so it is read from disk.
		// Otherwise the server copy is requested with the server hash as the cache version, so a
		// changed bundle is downloaded again.
		if (localHash.Equals(serverHash))
		{
			//load local bundle from streamingWwwPath
			string streamingWwwPath = "file://" + Application.streamingAssetsPath + "/" + currentBundle;
			Debug.Log("next - " + streamingWwwPath);
			streamingWww = new WWW(streamingWwwPath);
		}
		else
		{
			//load from server/cache

			string downloadingWwwPath = baseUrl + currentBundle;
			Debug.Log("next - " + downloadingWwwPath);
			cachingWww = WWW.LoadFromCacheOrDownload(downloadingWwwPath , serverHash);
		}
	}

	void OnManifestLoaded()
	{
		if (!serverManifestLoaded)
		{
			// The first manifest to complete is the server's. Loading it starts the local manifest
			// request, which the second pass handles.
			serverManifest = manifestWww.assetBundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest");
			manifestWww.assetBundle.Unload(false);
			serverManifestLoaded = true;
			manifestWww = new WWW("file://" + Application.streamingAssetsPath + "/BuiltBundles");
			string[] serverBundles = serverManifest.GetAllAssetBundles();
			foreach (string bundle in serverBundles)
			{
				Debug.Log("SERVER: " + bundle);
			}
		}
		else
		{
			localManifest = manifestWww.assetBundle.LoadAsset<AssetBundleManifest>("assetbundlemanifest");
			manifestWww.assetBundle.Unload(false);
			manifestWww = null;

			string[] localBundles = localManifest.GetAllAssetBundles();
			foreach (string bundle in localBundles)
			{
				Debug.Log("LOCAL: " + bundle);
			}
			// Only this one bundle is queued; StartNext needs both manifests loaded before it can
			// compare hashes.
			bundleQueue.Enqueue("caller_default.fr");
			StartNext();
		}
	}

	void OnLocalBundleLoaded(bool success)
	{
		if (success)
		{
			WWW loadedWww = streamingWww;
			streamingWww = null;
			OnBundleLoaded(loadedWww.assetBundle, loadedWww.url);
		}
		else
		{
			Hash128 serverHash = serverManifest.GetAssetBundleHash(currentBundle);
			Debug.Log(currentBundle + " - " + serverHash);
			cachingWww = WWW.LoadFromCacheOrDownload(baseUrl + currentBundle, serverHash);
		}
	}

	void OnBundleLoaded(AssetBundle assetBundle, string sourcePath)
	{
		foreach (string assetName in assetBundle.GetAllAssetNames())
		{
			// Maps each asset name to the URL its bundle came from; Add throws if the same name
			// comes up twice.
			assetToBundleMap.Add(assetName, sourcePath);

			//instantiating clone 
			GameObject button = GameObject.Instantiate( cloneButton) as GameObject;
			button.transform.SetParent( container);
			button.GetComponentInChildren<Text>().text = assetName;
			// Each clone's listener passes its own Button, whose label text later serves as the
			// lookup key.
			button.GetComponent<Button>().onClick.AddListener( delegate(){
				TestLoadFromBundle(button.GetComponent<Button>() );
			});
		}

		// Unload(false) frees the bundle but keeps anything already loaded from it. A later click
		// loads the bundle again by URL.
		assetBundle.Unload(false);
		cachingWww = null;

		if (bundleQueue.Count > 0)
		{
			StartNext();
		}
		else
		{
			// Destroys the template button once the queue is empty, after all clones have been
			// made.
			Destroy( cloneButton);
		}
	}

	private IEnumerator UploadBundle(byte[] data, string fileName, int version)
	{
		WWWForm form = new WWWForm();
		form.AddField("file_name", fileName);
		form.AddField("platform", "android");
		form.AddField("version", version);
		form.AddBinaryData("asset_bundle", data);
		byte[] binData = form.data;
		Dictionary<string, string> headers = form.headers;
		// form.headers carries the multipart content type, and the Authorization header is added
		// to the same dictionary before posting.
		headers["Authorization"] = "UKN "+ "<API_KEY>" +":"+"<API_SECRET>";

		WWW www = new WWW("https://dev-tunnel.example/upload_bundle", binData, headers);

		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error);
		}
		else
		{
			Debug.Log("upload finished!");
		}
	}
}
