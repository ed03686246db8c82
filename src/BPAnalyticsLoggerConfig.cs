/*
 * Configures the analytics logger. It restores a persistent event counter and points uploads at
 * the current user's log endpoint. It also registers filters: one adds context data to every
 * queued event, one stamps the user id before posting, and one optionally echoes events to the
 * debug log. Setup must run before events are queued for these filters to apply.
 */
using System;
using UnityEngine;

public static class BPAnalyticsLoggerConfig
{
    static int eventCounter = 0;

    public static void Setup()
    {
        eventCounter = PlayerPrefs.GetInt("eventCounter", 0);
        // The URL is built from a delegate, so the user id is read when the logger posts rather
        // than when Setup runs.
        AnalyticsLogger.RemoteUrl = delegate() {
            return "/users/" + Singleton<BingoPop>.Instance.userController.id + "/logs";
        };

        AnalyticsLogger.QueueFilter += appendContextData;
        AnalyticsLogger.PostFilter += ensureUserId;

        // Debug echo is only attached when the log level is at or below Log.
        if (VelrilixDebug.logLevel <= VelrilixDebug.LogLevel.Log)
        {
            AnalyticsLogger.PostFilter += debugLog;
        }

    }

    /// <summary>
    /// Called for each queued event. It adds player state, device, screen location, network,
    /// identifiers and counters as context fields, skipping groups whose source object is not
    /// available yet.
    /// </summary>
    public static void appendContextData(AnalyticsEventLog log)
    { 
        if (Singleton<BingoPop>.Instance.userController != null && Singleton<BingoPop>.Instance.userController.Inventory != null)
        {
            log.ContextData("country", VelrilixFrameworkAndroidPlugin.localeCountry());
            log.ContextData("level", Singleton<BingoPop>.Instance.userController.Level);
            log.ContextData("cash", Singleton<BingoPop>.Instance.userController.Inventory.Coins);
            log.ContextData("tokens", Singleton<BingoPop>.Instance.userController.Inventory.Tokens);
            log.ContextData("xp", Singleton<BingoPop>.Instance.userController.Xp);
            log.ContextData("default_inventory", Singleton<BingoPop>.Instance.userController.Inventory.UsingDefaultInventory.ToString());
        }

        if (Singleton<BingoPop>.Instance.velrilixDevice != null)
        {
            string platform = "n/a";
            var device = Singleton<BingoPop>.Instance.velrilixDevice;
            // A non-iOS build platform is used as is; otherwise the device model is lowercased
            // with digits, commas and periods removed, so "iPhone10,3" becomes "iphone".
            if (device.Attributes.ContainsKey("build_platform") && device.Attributes["build_platform"] as string != "ios")
            {
                platform = device.Attributes["build_platform"] as string;
            }
            else
            {
                    platform = System.Text.RegularExpressions.Regex.Replace(SystemInfo.deviceModel, @"[\d,.]", string.Empty).ToLower();
            }
            log.ContextData("platform", platform);
        }

        if ((Singleton<BingoPop>.Instance.dialogManager != null))
        {
            log.ContextData("location", Singleton<BingoPop>.Instance.dialogManager.GetCurrentLocation());
        }
        
        if(Singleton<BingoPop>.Instance.networkStatusCentre != null)
        {
            log.ContextData("offline", !Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable());
        }

        if (Singleton<BingoPop>.Instance.velrilixDevice != null)
        {
            var device = Singleton<BingoPop>.Instance.velrilixDevice;
            if (device.Attributes.ContainsKey("ifa"))
                log.ContextData("ifa", device.Attributes["ifa"] as string);
            if (device.Attributes.ContainsKey("ifv"))
                log.ContextData("ifv", device.Attributes["ifv"] as string);
            if (device.Attributes.ContainsKey("aid"))
                log.ContextData("aid", device.Attributes["aid"] as string);

        }

        string facebook_id = Singleton<BingoPop>.Instance.userController.facebookId;
        if (facebook_id != null)
        {
            log.ContextData("facebook_id", facebook_id);
        }

        if (Singleton<BingoPop>.Instance.userController.Inventory != null)
        {
            log.ContextData("bingo_scratcher_purchased", Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("bingo_scratcher"));
            log.ContextData("bingo_scratcher_free", Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("bingo_scratcher_free"));
        }

        log.ContextData("app_version", VelrilixSettings.BuildVersion);
        // The event id is the current Unix time in milliseconds, while insert_id is a fresh GUID
        // per event.
        log.ContextData("event_id", Singleton<BingoPop>.Instance.time.UnixMillisecondsSinceEpoch());
        log.ContextData("session_id", Singleton<BingoPop>.Instance.session_id);
        log.ContextData("insert_id", Guid.NewGuid().ToString());

        // The counter is incremented and saved before being logged, so it keeps increasing across
        // app launches, starting from 1 on a fresh install.
        PlayerPrefs.SetInt("eventCounter", ++eventCounter);
        log.ContextData("event_counter", eventCounter);
        log.ContextData("os", SystemInfo.operatingSystem );
        
    }

    /// <summary>
    /// Rejects an event by throwing when the user id is null or empty. Otherwise it stores the id
    /// as an integer, and int.Parse throws if the id is not numeric.
    /// </summary>
    public static void ensureUserId(AnalyticsEventLog log)
    {
        string userId = Singleton<BingoPop>.Instance.userController.id;
        if (userId.IsNullOrEmpty())
        {
            throw new AnalyticsEventLogInvalidSetupException("User ID not ready");
        }
        log.Set("user_id", int.Parse(userId));
    }

    public static void debugLog(AnalyticsEventLog log)
    {
        VelrilixDebug.LogDebug(log.ToString());
    }
}
