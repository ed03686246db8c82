/*
 * Keeps one server-driven data set loaded and current. Configure loads it from the saved file for
 * the current tag, falling back to bundled defaults and then to an empty store. QueryServer sends
 * the stored version stamp, and ProcessRequest replaces, timestamps and saves the data when the
 * reply is accepted. Subclasses supply validation, parsing and the empty store, and each parse
 * replaces data. A static queue and timer shared by all instances batch disk writes.
 */
using UnityEngine;
using System.Collections.Generic;
using Velrilix.Framework;
using System;

public abstract class NetworkData
{
    public static bool DebugNetworkData = true;

    // Network Data class
    // Given a Urlpath, query and collect network Data.
    private String dataName;
    private String dataTag;
    /// <summary>
    /// Read again inside the response handler, so a reply for an older path is dropped.
    /// </summary>
    private String urlPath;
    private float queryStartDelay;
    protected bool ignoreVersionStamp;
    protected bool forceQueryUpdateOnConfigure; // Ensure a fresh query is made (on every configure)
    private String dataType; // Data Store class type
    /// <summary>
    /// Replaced as a whole on each parse or empty-data fallback, so a reference taken earlier goes
    /// stale after a load.
    /// </summary>
    protected NetworkDataStore data;
    private System.Diagnostics.Stopwatch queryTimer;

    /// <summary>
    /// Any server stamp of zero or more is greater than this, so a store that never got a stamp
    /// accepts the first one.
    /// </summary>
    public static int VersionStamp_Unset = -1;

    protected VelrilixRequestType requestType = VelrilixRequestType.POST;

    public class QueryInterval
    {
        public static float Default = 60 * 60 * 8; // 8 hours
        public static float TwoHour = 60 * 60 * 2; // 2 hours
        public static float OneHour = 60 * 60 * 1; // 1 hour
        public static float ThirtyMinutes = 60 * 30; // 30 minutes
        public static float OneMinute = 60; // 1 minute
        public static float MaximumLoadDelay = 120; // 2 minutes
        public static float SaveToDiskInterval = 30; // Save To disk if longer than 30 seconds
    }

    /// <summary>
    /// Counts calls across all instances and is never reset, so each call gets a later slot.
    /// </summary>
    private static int networkDataDelayCount = 0;

    // Call this from every Network Data Query Method - this allows some NetworkData queries to be delayed until later in
    // the boot process, improving startup speed. Call it each time.
    public float GetPreferredLoadTiming(float maxSeconds)
    {
        NetworkData.networkDataDelayCount++;

        // The first call returns 70 seconds and the fifth returns 110. With maxSeconds 90, the
        // third and every later call get 90.
        return Math.Min(60 + (NetworkData.networkDataDelayCount * 10), maxSeconds); // trim total boot time a bit
    }

    // Batch Save - Let Most DiskWrites Occur on one frame, as they are linked to follow up queries, and may produce some lag as a result.
    public static bool AutoSaveQueueEnabled = false;
    public static List<Action> saveCommandQueue = new List<Action>();
    public static void FlushSaveQueue()
    {
        VelrilixDebug.LogDebug("Saving " + NetworkData.saveCommandQueue.Count + " queued NetworkData Packages");
        // Count is read on each pass, so actions queued during the flush also run before the list
        // is cleared. Null entries are skipped.
        for (int i = 0; i < saveCommandQueue.Count; i++)
        {
            var saveFunction = saveCommandQueue[i];

            if (saveFunction != null)
            {
                saveFunction();
            }

        }

        saveCommandQueue.Clear();
    }


    // The short form: default query interval, no version stamp check, the store type named after the data.
    public NetworkData(String dataName, String dataTag, String urlPath) : this(dataName, dataTag, urlPath, QueryInterval.Default, true, dataName + "Store") { }

    public NetworkData(String dataName, String dataTag, String urlPath, float queryInterval, bool ignoreVersionStamp, String dataType, float maxQueryDelay = 0)
    {
        // The static flag means only the first constructed instance schedules FlushSaveQueue at
        // the save interval.
        if (AutoSaveQueueEnabled == false)
        {
            BPTimerController.ScheduleTimer(NetworkData.QueryInterval.SaveToDiskInterval, NetworkData.FlushSaveQueue, NetworkData.QueryInterval.SaveToDiskInterval, "_NetworkDataSave");
            AutoSaveQueueEnabled = true;
        }

        this.dataName = dataName;
        this.ignoreVersionStamp = ignoreVersionStamp;
        this.dataType = dataType;

        // dataTag is still null here, so a non-null tag takes the load branch. A null tag skips
        // loading and leaves data null.
        this.Configure(dataTag, urlPath);
    }

    // Use this function to Configure NetworkData Configure, which will properly
    // handle when the Configure function is called multiple times.
    public void Configure(String dataTag, String urlPath)
    {
        // An unchanged tag reloads nothing, and only the URL below is updated.
        if (this.dataTag != dataTag)
        {
            // If we are changing datatags, and they arent null, then we are migrating to a new userid state
            if (this.dataTag != null && RenameSavedData(dataTag))
            {
                // When moving from one existing tag to another, a successful file move carries the
                // data over and the loaded store is kept as it is.
                this.dataTag = dataTag;
            }
            else
            {
                this.dataTag = dataTag;

                // Sources are tried in order: saved file, then bundled defaults, then an empty
                // store. Either debug flag skips its source.
                object json = null;

                // Load the most recent network data
                if (VelrilixEnvironment<BingoEnvironment>.Instance.DebugIgnoreSavedData == false)
                {
                    if (DebugNetworkData) VelrilixDebug.Log("NetworkData::" + this.dataName + " Reading saved data");
                    json = ReadSavedData();
                }


                // If that fails, load the default network data
                if (json == null && VelrilixEnvironment<BingoEnvironment>.Instance.DebugIgnoreDefaultData == false)
                {
                    if (DebugNetworkData) VelrilixDebug.Log("NetworkData::" + this.dataName + " Reading defaults");
                    json = ReadDefaults();
                }


                // Saved or default JSON takes the same validate-and-process path as a server
                // reply, but without a version check or receive time.
                if (json != null && ValidateResponse(ref json))
                {
                    ProcessResponse(ref json);
                }
                else
                {
                    if (DebugNetworkData) VelrilixDebug.Log("NetworkData::" + this.dataName + " Generating empty data");

                    // Reached when both sources are missing, skipped or fail validation. A
                    // subclass must override GenerateEmptyData, or this throws.
                    this.data = GenerateEmptyData();

                }
            }
        }
        // Set after loading, so a later QueryServer uses the new path and replies for the old path
        // are ignored.
        this.urlPath = urlPath;
    }

    protected abstract bool ValidateResponse(ref object response);

    // The loaded store as its subclass's store type.
    protected T dataAs<T>() where T : NetworkDataStore
    {
        return data as T;
    }

    // Overriden in subclasses to generate subclass instances here
    protected virtual NetworkDataStore GenerateEmptyData()
    {
        // dataType is passed as the parameter name, so the exception shows which store class was
        // expected.
        throw new System.ArgumentException("Subclass must override GenerateEmptyData and return the correct data type", dataType);
    }


    // Use to Load Defaults
    public object ReadDefaults()
    {
        // For dataName NDThemes, this loads the Resources asset NetworkData/NDThemesDefaults.
        // Resources.Load returns null when the asset is absent, and this method then returns null.
        String fullPath = defaultsPath;

        //		Only default data that is bundled should be queries here.
        //		The first time the game is run, there will be no default data that
        //		the server has defined, that is what the default data is for.

        TextAsset textAsset = Resources.Load<TextAsset>(fullPath);


        if (textAsset != null)
        {
            return JSONHelper.Parse(textAsset.text);
        }
        else
        {
            return null;
        }
    }


    // Read Saved Network data and convert it to Json
    public object ReadSavedData()
    {
        String fullPath = FilePath(dataTag);

        String jsonString = FileHelper.Load(fullPath);

        if (jsonString != null)
        {
            return JSONHelper.Parse(jsonString);
        }
        else
        {
            return null;
        }
    }


    // Save String to File, overwriting old json.
    public void SaveToFile(String json)
    {
        // Writes the raw server text, so the next Configure parses exactly what was received.
        String fullPath = FilePath(dataTag);
        FileHelper.Save(fullPath, json);

        // Include Binary file remover,
        String binaryPath = FilePathBinary(dataTag);
        // Any .bp file for the same name and tag, under the non-private persistent path, is
        // removed after the JSON write.
        if (System.IO.File.Exists(binaryPath))
        {
            if (DebugNetworkData) VelrilixDebug.Log("NetworkData: Deleting " + binaryPath);
            Velrilix.Framework.VelrilixFile.Delete(binaryPath);
        }
    }


    // When data tags changes (due to switching user id state), rename files to match (if they exist).
    public bool RenameSavedData(String tag)
    {
        try
        {
            // Deletes any file at the new tag's path, then moves the current tag's file there. Any
            // exception from either step returns false, and Configure then loads for the new tag
            // from its own file or defaults.
            if (!System.IO.File.Exists(FilePath(dataTag))) { return false; }
            Velrilix.Framework.VelrilixFile.Delete(FilePath(tag));
            Velrilix.Framework.VelrilixFile.Move(FilePath(dataTag), FilePath(tag));
            if (DebugNetworkData) VelrilixDebug.Log("NetworkData(" + dataName + ")::RenameSavedData: successfuly migrated user " + dataTag + " to " + tag);
            return true;
        }
        catch (Exception e)
        {
            if (DebugNetworkData) VelrilixDebug.Log("NetworkData(" + dataName + ")::RenameSavedData: failed to migrate user " + dataTag + " to " + tag + ": " + e.ToString());
            return false;
        }

    }

    private String FilePath(String tag)
    {
        return FilePathForTagAndDataName(tag, dataName);
    }

    public static String FilePathForTagAndDataName(String tag, String dataName)
    {
        // Tag 42 with dataName NDThemes gives the private persistent path plus /NDThemes_42 and
        // the extension. An empty tag gives /NDThemes and the extension.
        return (!tag.IsNullOrEmptyOrTextNull())
            ? (FileHelper.PrivatePersistentPath() + "/" + dataName + "_" + tag + FileHelper.FILE_EXTENSION)
            : (FileHelper.PrivatePersistentPath() + "/" + dataName + FileHelper.FILE_EXTENSION);
    }

    private String FilePathBinary(String tag)
    {
        return (!tag.IsNullOrEmptyOrTextNull())
            ? (FileHelper.PersistentPath() + "/" + dataName + "_" + tag + ".bp")
            : (FileHelper.PersistentPath() + "/" + dataName + ".bp");
    }

    public static string DefaultsPathForDataName(String dataName)
    {
        return ("NetworkData/" + dataName + "Defaults");
    }

    private string defaultsPath
    {
        get { return DefaultsPathForDataName(dataName); }
    }

    // Overwritable function to parse received responses
    public virtual void ProcessResponse(ref object response)
    {
        // Handle version stamp being a double (possible floating point error)
        if (response is Dictionary<string, object> && ((Dictionary<string, object>)response).ContainsKeyAndValueNotNull("version_stamp") == true)
        {
               // A JSON number such as 1500 may arrive as the double 1500.0, and Convert.ToInt64
               // yields 1500. List responses leave the stamp unchanged.
               data.versionStamp = Convert.ToInt64(((Dictionary<string, object>)response)["version_stamp"]);
        }
    }

    public DateTime GetLastReceiveTime()
    {
        // Configure never sets the receive time, so after a disk or defaults load it stays default
        // until a server reply is processed.
        if (data != null)
        {
            return data.lastReceiveTime;
        }
        else
        {
            return default(DateTime);
        }
    }


    protected void RecordReceiveTime()
    {
        data.lastReceiveTime = BingoPop.Instance.time.UtcNow();
    }

    public string GetVersionStampParameter()
    {
        // A stamp of 42 gives {"version_stamp":42}, and an unset store gives -1.
        string versionStampParameter = string.Format("{{\"version_stamp\":{0}}}", data.versionStamp);

        return versionStampParameter;
    }

    // Make the Request and handle the response.
    public bool QueryServer(Action<bool> onComplete = null)
    {
        // Bad URL
        if (urlPath == null || urlPath.Length <= 0)
        {
            // A null or empty URL fails at once: the callback gets false and no request is made.
            VelrilixDebug.LogError("NetworkData::QueryServer - Error, bad URL: " + urlPath);
            if (onComplete != null) { onComplete(false); }
            return false;
        }


        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("version_stamp", data.versionStamp);


        Action<VelrilixRequest> completionHandler = new Action<VelrilixRequest>((VelrilixRequest request) =>
        {

            if (DebugNetworkData) VelrilixDebug.Log("NetworkData(" + dataName + ")::QueryServer: request successful " + request.Www.text);

            if (queryTimer != null)
            {
                queryTimer.Stop();
            }

            // Because Requests Can be delayed or repeated, its important that we verify the request matches
            if (request.Path != urlPath)
            {
                // Configure may have changed urlPath since this request was made. The stale reply
                // is dropped but still reported to the callback as success.
                if (onComplete != null) { onComplete(true); }
                return;
            }

            // Process Response
            if (request.json != null)
            {
                // The parsed JSON and the raw text travel together, so the same reply is both
                // processed and saved. The callback reports true even when ProcessRequest rejects
                // or skips the reply.
                ProcessRequest(request.json, request.Www.text);
                if (onComplete != null) { onComplete(true); }
            }
            else
            {
                // In this case, something is wrong, because no JSON data in answer
                if (request.json == null)
                {
                    VelrilixDebug.LogError("NetworkData::QueryServer: JSON Response was null");
                }
                else
                {
                    VelrilixDebug.LogError("NetworkData::QueryServer: Invalid JSON Response");
                }

                if (onComplete != null) { onComplete(false); }
            }

            return;
        });


        Action<VelrilixRequest> errorHandler = new Action<VelrilixRequest>((VelrilixRequest request) =>
        {
            if (DebugNetworkData) VelrilixDebug.Log("NetworkData(" + dataName + ")::QueryServer: request failed " + request.Www.error + " url " + request.Url);
            // Transport failures only log and report false, and the current data stays as it was.
            if (onComplete != null) { onComplete(false); }

            return;
        });

        queryTimer = new System.Diagnostics.Stopwatch();
        queryTimer.Start();

        VelrilixWeb.MakeRequest(urlPath, requestType, parameters, completionHandler, errorHandler, null, 1, null, true);

        // Returns true once the request is handed off; the actual outcome arrives later through
        // onComplete.
        return true;
    }

    // Process the request and determine whether to use on-disk data or response from server        
    protected void ProcessRequest(object jsonData, string rawText)
    {
        // An invalid reply is logged and leaves the current data, time and file untouched.
        if (ValidateResponse(ref jsonData) == false)
        {
            VelrilixDebug.LogError("Invalid json data provided to: " + this.dataName);
            return;
        }



        // Update Data if version_stamp requirement is ignored, or if it's greater than the current version_stamp.
        if (ignoreVersionStamp ||
            (((Dictionary<string, object>)jsonData).ContainsKeyAndValueNotNull("version_stamp") == true
            && Convert.ToInt64(((Dictionary<string, object>)jsonData)["version_stamp"]) > data.versionStamp))
        {
            // With ignoreVersionStamp true the dictionary cast is never reached, which is how
            // list-shaped data such as themes gets through. Otherwise a stamp of 7 over a stored 5
            // is applied, and 5 over 5 is skipped.
            var saveTimer = new System.Diagnostics.Stopwatch();
            saveTimer.Start();

            ProcessResponse(ref jsonData);
            // Order matters here. ProcessResponse replaces data, so the receive time must be
            // recorded afterwards on the new store, and the file is written only after parsing has
            // returned.
            RecordReceiveTime();
            SaveToFile(rawText);
            saveTimer.Stop();
        }
    }


}
