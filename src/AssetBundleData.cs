using UnityEngine;
using System;
using System.Collections.Generic;

public class AssetBundleData  
{
    public static string bundlePlatform = "android"; //platform folder of the remote bundles, public so the platform can be overridden for testing
    private static int ASSET_CACHE_EXPIRATION_TIME = 30;
    public enum Status
    {
        NotInitialized, Queued, DownloadingFromStreamingAssets, DownloadingFromServer, Downloaded, Error,
        None = NotInitialized
    }
    
    public string bundleName;
    public int version;
    public bool isGlobal;
    public bool isRecommended;
    public bool isShippedWithBuild;
    public string variant;
    public Status status;
    public UnityEngine.AssetBundle assetBundle;
    public float downloadProgress; // used if we are downloading video, in the future prepopulate these when they are done, and get updates
    
    private bool bIsLoaded;
    private bool bLocalVersionUpToDate;
    private float lastAccessTime; // this is used as a guesstamate to see how long we should linger before unloading, its the last time we touched the bundle      
    //use the Touch bundle to intialize or put in a new usage.

    public AssetBundleData()
    {
        this.bundleName = "invalid";
        this.version = -1;
        this.status = Status.NotInitialized;
        this.assetBundle = null;
        this.bIsLoaded = false;
        this.lastAccessTime = 0;
        this.downloadProgress = 0.0f;
        this.isGlobal = false;
        this.isRecommended = false;
        this.isShippedWithBuild = false;
        this.bLocalVersionUpToDate = false;
    }

    public AssetBundleData(string BundleName, int Version)
    {
        this.bundleName = BundleName;
        this.version = Version;
        this.status = Status.NotInitialized;
        this.assetBundle = null;
        this.bIsLoaded = false;
        this.lastAccessTime = 0;        
        this.downloadProgress = 0.0f;
        this.isGlobal = false;
        this.isRecommended = false;
        this.isShippedWithBuild = false;
        this.bLocalVersionUpToDate = false;
    }

    public void SetLocalVersionUpToDate(bool value)
    {
        if (isShippedWithBuild)
            bLocalVersionUpToDate = value;
        else//it has not been shipped with the build so it cannot be local up to date
            bLocalVersionUpToDate = false;
    }

    public bool IsLocalVersionUpToDate()
    {
        return bLocalVersionUpToDate;
    }

    public void ParseJson(Dictionary<string,object> jsonDict)
    {
        this.bundleName = jsonDict["name"].ToString();
        this.version = int.Parse(jsonDict["bundle_version"].ToString());
        this.isGlobal = bool.Parse(jsonDict["global"].ToString());
        this.isRecommended = bool.Parse(jsonDict["recommended"].ToString());
        //special case for backwards compatibility with the assets pack response from the server, older server responses
        //don't have this key, so check for the key before doing the parse
        if(jsonDict.ContainsKey("is_shipped_with_build")) {
            this.isShippedWithBuild = bool.Parse(jsonDict["is_shipped_with_build"].ToString());
        } else {
            this.isShippedWithBuild = false;
        }
    }
    
    public string GetJson()
    {
        string s = JSONHelper.ToJson(new Dictionary<string,object>(){
        {"name",this.bundleName},
        {"bundle_version",this.version},
        {"global",this.isGlobal},
        {"recommended",this.isRecommended},
        {"is_shipped_with_build",this.isShippedWithBuild}});
        return s;
    }

    //get whether the asset is in memory at the moment 
    public bool IsLoaded() //Is it loaded into somethings hands. (not that you can really use the assets at that point, you still have to do bundle.load)
        // you can hold onto the bundle as long as you like, and call asset.load and cache those results so you only load the bundle at set times...lighter impact, this is also why
        // we recommend you cache the bundle.load assets themsevles.
    {
        return bIsLoaded;
    }

    // is this version of the bundle in our cahce (is this bundle up to date to the latest specified version, so we don't have to download it
    public bool IsDownloaded()  //Can we get to this instantaneously because its on the local device
    {
        return Caching.IsVersionCached(bundleName, version);
    }
    
    // has the cache time expired for this bundle
    public bool IsCacheExpired()  //Have we not used this asset in a while, should we force an unload on it.
    {
        if ((Time.time - this.lastAccessTime) > ASSET_CACHE_EXPIRATION_TIME)
        {
            return true;            
        }
        return false;
    }

    // updates the cache time for this bundle, used when you need to touch methods like load assets, etc
    public void TouchBundle()
    {
        this.bIsLoaded = true;
        this.lastAccessTime = Time.time;
    }

    //force this bundle to show it's not loaded
    public void UnloadBundle(bool unloadAll)
    {
        this.bIsLoaded = false;
        if (this.assetBundle != null)
        {
            this.assetBundle.Unload(unloadAll);
        }        
    }

    public string GetLocalDownloadURL()
    {
        string url= string.Empty;
        string platform = "android";
        url = System.IO.Path.Combine(Application.streamingAssetsPath + "/" + platform, bundleName);
        return url;
    }
    
    public string GetRemoteDownloadURL()
    {
        string url= VelrilixEnvironment<BingoEnvironment>.Instance.assetDeliveryUrl + "/bingo/asset_bundles/" + version + "/" + bundlePlatform + "/" + bundleName;        
        return url;        
    }


}
