using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

//-----------------------------------------------------------------------
// AssetBundleController
//
// Sends a query along with the current metadata to the server.  
// The server then responds back with packages that the user should download with the priority they should be downloaded / loaded
// in, also every asset bundle is cached so repeated assetbundle requests should never be actual server queries
// but should return quickly from the cache.
//------------------------------------------------------------------------
public class AssetBundleController : BaseController {

    private struct AssetBundleLoader
    {
        public WWW loader;
        public Action<bool, UnityEngine.Object> callback;
        public string assetRequested;
        public string bundleRequested;
        public Type resourceType;
    }
    
    private Dictionary<string, AssetBundleData> assetBundles;
    private Dictionary<string, AssetBundleData> assetToBundleMap;

    private Queue<AssetBundleData> queuedAssetBundleDownloads;

    private List<AssetBundleLoader> assetBundleLoadingQueue;

    private WWW assetBundleDownloader;
    private AssetBundleData currentDownload;

    public int totalRequestedPackages;

    public override void Initialize()
    {
        this.assetBundles = new Dictionary<string, AssetBundleData>();
        this.assetToBundleMap = new Dictionary<string, AssetBundleData>();
        this.queuedAssetBundleDownloads = new Queue<AssetBundleData>();
        this.assetBundleLoadingQueue = new List<AssetBundleLoader>();      

        base.Initialize();
    }

    public void UnloadAssetBundles()
    {
        foreach (AssetBundleData bundle in assetBundles.Values)
        {
            bundle.UnloadBundle(true);
        }
    }

    public override void Cleanup()
    {
        UnloadAssetBundles();

        base.Cleanup();
    }

    public override void LoadContent()
    {
        UnityEngine.Object[] assetDataArray = Resources.LoadAll("AssetBundleData");
        foreach (UnityEngine.Object ua in assetDataArray)
        {
            var assetText = ua as TextAsset;
            var assetData = new AssetBundleData();
            var dictionary = JSONHelper.Parse(assetText.text) as Dictionary<string, object>;
            if (dictionary != null)
            {
                assetData.ParseJson(dictionary);
                this.AddAssetBundle (assetData);
                if (assetData.isShippedWithBuild) 
                {
                    this.DownloadAssetBundle (assetData.bundleName);
                }
            }
            else
            {
                VelrilixDebug.LogError ("Error local asset metadata is invalid [" + assetText.name + "]: " + assetText);
            }
        }
        base.LoadContent();
    }

    public void QueryServer(Action<bool> onComplete)
    {
        Dictionary<string, object> metaData = new Dictionary<string, object>();
        metaData.Add("app_version", VelrilixSettings.BuildVersion);
        metaData.Add("culture_code", Singleton<BingoPop>.Instance.localizationManager.CurrentCulture());
        
        Dictionary<string, object> parameters = new Dictionary<string, object>(){
            { "user_data", metaData }
        };

        VelrilixWeb.MakeRequest("/asset_packs", VelrilixRequestType.GET, parameters, (request) => {
            this.OnQueryComplete(request);
            onComplete(true);
        }, (request) => {
            this.OnQueryComplete(request);
            onComplete(false);
        }
        );
    }

    private void OnQueryComplete(VelrilixRequest request)
    {
        if (request.HasError())
        {
            VelrilixDebug.LogError("Error fetching asset_bundle list from server {" + request.Error + "}");
            return;
        }
        this.ParseAssetJSON(request.Www.text);
    }

    private void AddAssetBundle (AssetBundleData bundleData)
    {
        if (bundleData == null)
        {
            VelrilixDebug.LogError("AssetBundleController: Error, null bundle data sent to AssetBundleController");
            return;
        }

        if (!this.assetBundles.ContainsKey(bundleData.bundleName))
        {
            this.assetBundles.Add(bundleData.bundleName, bundleData);
            if (bundleData.IsDownloaded())
            {
                DownloadAssetBundle(bundleData.bundleName);
            }
        }
        else
        {
            VelrilixDebug.LogWarning("AssetBundleController: Warning duplicate assetbundle not added to registry");
        }
    }

    private void ParseAssetJSON(string json)
    {
        try
        {
            var result = JSONHelper.Parse(json) as List<object>;

            for (int i = 0; i < result.Count; i++)
            {
                var dictionary = result[i] as Dictionary<string, object>;
                if (dictionary == null)
                {
                    VelrilixDebug.LogError("Invalid json bundle data in server package: " + result[i].ToString());
                    continue;
                }
                else if (!IsValidAssetDefinition(dictionary))
                {
                    continue;   
                }

                AssetBundleData assetData = new AssetBundleData();
                assetData.ParseJson(dictionary);

                if (!assetBundles.ContainsKey(assetData.bundleName))
                {
                    VelrilixDebug.Log("No previous bundle data found for " + assetData.bundleName + ", creating. . .");
                    assetData.SetLocalVersionUpToDate(false);
                    assetBundles [assetData.bundleName] = assetData;
                }
                else 
                {
                    if (assetBundles [assetData.bundleName].version < assetData.version)
                    {
                        AssetBundleData previousData = assetBundles [assetData.bundleName];
                        previousData.UnloadBundle(false);
                        bool wasQueued = queuedAssetBundleDownloads.Contains(previousData);
                        if (wasQueued)
                        {
                            queuedAssetBundleDownloads = new Queue<AssetBundleData>(queuedAssetBundleDownloads.Where(queued => queued != previousData));
                            totalRequestedPackages--;
                        }
                        assetData.SetLocalVersionUpToDate(false);
                        assetBundles [assetData.bundleName] = assetData;
                        if (wasQueued)
                        {
                            DownloadAssetBundle(assetData.bundleName);
                        }
                        VelrilixDebug.Log("Server has newer version of " + assetData.bundleName);
                    }
                    else
                    {
                        assetBundles [assetData.bundleName].SetLocalVersionUpToDate(true);
                        VelrilixDebug.Log("Local file system has newer or up to date version of " + assetData.bundleName);
                    }
                }

                if (assetData.isRecommended)
                {
                    DownloadAssetBundle(assetData.bundleName);
                }
            }
        }
        catch(Exception e)
        {
            VelrilixDebug.LogError(e.ToString());
        }
    }

    private bool IsValidAssetDefinition(Dictionary<string, object> assetBundleData)
    {
        if (!assetBundleData.ContainsKeyAndValueNotNull("name"))
        {
            VelrilixDebug.LogError("JSON Asset bundle missing name");
            return false;
        }
        if (!assetBundleData.ContainsKeyAndValueNotNull("bundle_version"))
        {
            VelrilixDebug.LogError("JSON Asset bundle missing bundle_version");
            return false;
        }
        if (!assetBundleData.ContainsKeyAndValueNotNull("global"))
        {
            VelrilixDebug.LogError("JSON Asset bundle missing global");
            return false;
        }
        if (!assetBundleData.ContainsKeyAndValueNotNull("recommended"))
        {
            VelrilixDebug.LogError("JSON Asset bundle missing recommended");
            return false;
        }
        return true;
    }

    //Tell the controller to start caching and loading videos without out waiting for an application request to download the bundle
    public void DownloadAssetBundle(string bundleName)
    {
        if (!assetBundles.ContainsKey(bundleName))
        {
            AddAssetBundle(new AssetBundleData(bundleName, 0));
        }

        var bundleData = assetBundles [bundleName];

        if (bundleData.status == AssetBundleData.Status.Downloaded)
            return;

        if (!queuedAssetBundleDownloads.Contains(bundleData))
        {
            VelrilixDebug.Log("Queuing " + bundleName + " for download.");
            queuedAssetBundleDownloads.Enqueue(bundleData);
            totalRequestedPackages++;
        }
        else
        {
            VelrilixDebug.Log("Skipping bundle {" + bundleData.bundleName + "}, it's already in the queue");
        }
    }

    public int GetTotalPackageDownloads()
    {
        //the current download queue size plus one for the item currently being downloaded.
        int val = queuedAssetBundleDownloads.Count;

        if (assetBundleDownloader != null)
        {
            ++val;
        }

        return val;
    }

    public bool IsBundleDownloaded(AssetBundleData data)
    {
        return IsBundleDownloaded(data.bundleName);
    }

    public bool IsBundleDownloaded(string bundleName)
    {
        if (!assetBundles.ContainsKey(bundleName))
        {
            return false;
        }
        //else we know assetController contains this assetBundle because no one has access to the bundles outside of
        //this class, every other object has to make calls to the controller.

        if (assetBundles [bundleName].status != AssetBundleData.Status.Downloaded)
        {
            return false;
        }

        return true;
    }
    
    public void LoadBundle(AssetBundleData bundleData, string assetName, Type resourceType, Action<bool, UnityEngine.Object> onComplete)
    {
        UnityEngine.Object asset = null;
        
        if (bundleData.IsLoaded())
        {
            asset = bundleData.assetBundle.LoadAsset(assetName, resourceType);
            bundleData.TouchBundle();
            onComplete(asset != null, asset);
            return;
        }
        
        //the LoadFromCacheOrDownload appears to localize the request if you pass the version that's associated with the local file as defined in the data bundle
        //by using hte cache and if it doesn't exist there moving to the cloud
        //there is no method I can find for using the cache and not the cloud.
        //so we do that by assuming that the local version up to date is the right version to ask for with Cachoing, if it is RIGHT then we will get the local, if it's wrong we will get the same failure we would normally
        //eg if the file doesn't exist we will get the same behavior as LoadFromCacheOrDownload from the cloud (which is what we want..at the moment).
        string requestWithLocalOrCloud=String.Empty;
        if (bundleData.IsLocalVersionUpToDate())
        {
            requestWithLocalOrCloud = bundleData.GetLocalDownloadURL();
        }
        else
        {
            requestWithLocalOrCloud = bundleData.GetRemoteDownloadURL();
        }
        WWW loader = WWW.LoadFromCacheOrDownload(requestWithLocalOrCloud, bundleData.version);

        AssetBundleLoader bundleLoad;
        bundleLoad = new AssetBundleLoader();
        bundleLoad.assetRequested = assetName;
        bundleLoad.callback = onComplete;
        bundleLoad.loader = loader;
        bundleLoad.bundleRequested = bundleData.bundleName;
        bundleLoad.resourceType = resourceType;

        assetBundleLoadingQueue.Add (bundleLoad);
    }
    
    //Meant to be called each update so bundles are checked for their progress, and if they are done their callback is called.
    private void ProcessLoadingQueue()
    {
        
        if (assetBundleLoadingQueue == null)
        {
            return;
        }
        
        for (int i = assetBundleLoadingQueue.Count - 1; i >= 0; --i)
        {
            AssetBundleLoader currentLoader = assetBundleLoadingQueue[i];
            if (currentLoader.loader.isDone || !string.IsNullOrEmpty(currentLoader.loader.error))
            {          
                if (!string.IsNullOrEmpty(currentLoader.loader.error))
                {
                    VelrilixDebug.LogError("Error loading asset bundle: " + currentLoader.loader.url);
                    currentLoader.callback(false, null);
                }
                else
                {
                    AssetBundleData data = Singleton<BingoPop>.Instance.assetController.GetBundle(currentLoader.bundleRequested);
                    data.assetBundle = currentLoader.loader.assetBundle;                        
                    data.TouchBundle();

                    var asset = data.assetBundle.LoadAsset(currentLoader.assetRequested, currentLoader.resourceType);                    
                    
                    currentLoader.callback(asset != null, asset);
                }
                
                currentLoader.loader.Dispose();
                assetBundleLoadingQueue.RemoveAt(i);
            }
        }
    }
    
    //Meant to be called each update so bundles are checked for their progress, and if they are done, the downloaded bundle is 
    //added to the fileSytem for use.
    private void ProcessDownloadQueue()
    {
        if (assetBundleDownloader == null)
        {
            StartNextDownload();
        }
        else
        {
            if (!assetBundleDownloader.isDone && string.IsNullOrEmpty(assetBundleDownloader.error))
            {
                currentDownload.downloadProgress = assetBundleDownloader.progress;
                return;
            }
            else
            {
                //we are done with the last download
                AssetBundleData bundleFromStreamingAssets  =null ;
                if (string.IsNullOrEmpty(this.assetBundleDownloader.error))
                {
                    currentDownload.status = AssetBundleData.Status.Downloaded;
                    currentDownload.assetBundle = assetBundleDownloader.assetBundle;                    
                    string[] assets = currentDownload.assetBundle.GetAllAssetNames();
                    foreach (string asset in assets)
                    {
                        assetToBundleMap[asset.ToLower()] = currentDownload;
                    }
                    assetBundleDownloader.assetBundle.Unload(false);
                }
                else
                {
                    VelrilixDebug.LogError("Error downloading bundle [" + currentDownload.bundleName + " @ " + assetBundleDownloader.url + "]: " + assetBundleDownloader.error);
                    currentDownload.status = AssetBundleData.Status.Error;
                    if (currentDownload.isShippedWithBuild && this.assetBundleDownloader.url != currentDownload.GetLocalDownloadURL()) 
                    { //a bundle shipped with the build failed to download from the server, fall back to the streamingAssets copy
                        bundleFromStreamingAssets = currentDownload;
                    }                    
                }

                assetBundleDownloader.Dispose();
                assetBundleDownloader = null;
                currentDownload = null;

                if (bundleFromStreamingAssets!=null)
                {
                    VelrilixDebug.Log("Trying to load local asset copy of: [" + bundleFromStreamingAssets.bundleName + " @ " + bundleFromStreamingAssets.GetLocalDownloadURL() + "]");
                    //ok try again from local streaming assets folder path, we know if you can hit it there you already tried the server
                    //so just change the url to get the local version since you must have passed something in that you didn't have locally.
                StartDownload(bundleFromStreamingAssets.GetLocalDownloadURL(),bundleFromStreamingAssets);                    
                }
            }
        }
    }

    private void StartNextDownload()
    {
        if (assetBundleDownloader != null)
        {
            VelrilixDebug.LogError("ERROR, New download started before last one was complete!");
            return;
        }

        if (this.queuedAssetBundleDownloads != null && this.queuedAssetBundleDownloads.Count > 0)
        {
            AssetBundleData nextDownload = this.queuedAssetBundleDownloads.Dequeue();
            string assetDownloadURL = String.Empty;
            VelrilixDebug.Log("Downloading asset bundle: " + nextDownload.bundleName);
            if (nextDownload.IsLocalVersionUpToDate())
            {
                assetDownloadURL = nextDownload.GetLocalDownloadURL();
            }
            else
            {
                assetDownloadURL = nextDownload.GetRemoteDownloadURL();
            }
            StartDownload(assetDownloadURL, nextDownload);
        }
    }

    //Create and download an assetbundle given a web URL and a local assetBundleObject to associate with the eventual file location.
    private void StartDownload(string assetDownloadURL, AssetBundleData downloadObject)
    {
        if (assetBundleDownloader != null)
        {
            VelrilixDebug.LogError("ERROR, New download started before last one was complete!");
            return;
        }                

        currentDownload = downloadObject;
        assetBundleDownloader = WWW.LoadFromCacheOrDownload (assetDownloadURL, currentDownload.version);
        currentDownload.status = AssetBundleData.Status.DownloadingFromServer;
    }

    //Tells the user how far the total download process is, this is 1 at the end of the cycle and dips under 1 each time a new item is added to the queue.
    public float GetTotalDownloadProgress(int startCount)
    {
        // no asset pack is downloading
        if (queuedAssetBundleDownloads.Count <= 0 && currentDownload == null)
        {
            // if we completed the download process, we are 100% done
            return 1.0f;
        }

        float val = queuedAssetBundleDownloads.Count;

        if (currentDownload != null)
        {
            val += currentDownload.downloadProgress;
        }

        val = 1.0f - (val / startCount);
        return val;
    }

    //Is there anything going on with any asset bundles.
    public bool IsDownloadInProgress()
    {
        return queuedAssetBundleDownloads.Count > 0 || assetBundleDownloader != null;
    }

    public AssetBundleData GetBundle(string bundleName)
    {
        if (!assetBundles.ContainsKey(bundleName))
        {
            AddAssetBundle(new AssetBundleData(bundleName, 0));
        }
        
        return assetBundles[bundleName];
    }

    public AssetBundleData GetBundleFromPath (string assetPath)
    {
        assetPath = assetPath.ToLower(); //Keeps all comparisons lower case.
        if (assetToBundleMap.ContainsKey(assetPath))
        {
            return assetToBundleMap[assetPath];
        }
        return null;
    }

    public List<string> GetAssetPathsMatching(string partialPath)
    {
        List<string> keys = new List<string>();

        foreach (string key in Singleton<BingoPop>.Instance.assetController.assetToBundleMap.Keys)
        {
            if (key.Contains(partialPath))
            {
                keys.Add(key);
            }
        }

        return keys;
    }

    public override void Update ()
    {
        ProcessLoadingQueue();
        ProcessDownloadQueue();
        
        base.Update ();
    }
}
