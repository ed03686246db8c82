/*
 * Downloads name/value game settings with a GET request, caches them as strings and sends each one
 * to kv observers. After parsing, ProcessResponse pushes selected settings into shared game state:
 * stale-data limits on the user controller and Solitaire multipliers, each also written to
 * PlayerPrefs. Configure creates or reconfigures the instance, forcing a fresh query on
 * reconfigure, then replays cached settings to observers. GetSetting is the single read path, and
 * the static reward helpers read through the global user controller's gameSettings with fixed
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class NDGameSettingsStore : NetworkDataStore
{
    public Dictionary<string, string> gameSettings = new Dictionary<string, string>();
}

public class NDGameSettings : NetworkData
{
    // Public members
    public KVNotifier kv = new KVNotifier();

    public NDGameSettings(string dataTag, string urlPath) : base("NDGameSettings", dataTag, urlPath, QueryInterval.ThirtyMinutes, true, "NDGameSettingsStore")
    {
        requestType = VelrilixRequestType.GET;
    }
    
    /// <summary>
    /// Falls back to 1 cherry when the setting is absent or empty; a non-numeric value makes
    /// Convert.ToInt32 throw.
    /// </summary>
    public static int GetCherryVideoAdViewReward()
    {
        int cherriesPerVideoView = 1;
        string cherriesPerVideoViewSettings = BingoPop.Instance.userController.gameSettings.GetSetting("CherriesPerAdView");
        if (!String.IsNullOrEmpty(cherriesPerVideoViewSettings))
        {
            cherriesPerVideoView = Convert.ToInt32(cherriesPerVideoViewSettings);
        }
        return cherriesPerVideoView;
    }
    
    public static int GetCoinVideoAdViewReward()
    {
        // Defaults to 100 coins; "CoinsPerAdView" set to "250" gives 250.
        int coinsPerVideoView = 100;
        string coinsPerVideoViewSettings = BingoPop.Instance.userController.gameSettings.GetSetting("CoinsPerAdView");
        if (!String.IsNullOrEmpty(coinsPerVideoViewSettings))
        {
            coinsPerVideoView = Convert.ToInt32(coinsPerVideoViewSettings);
        }

        return coinsPerVideoView;
    }

    public static void Configure(ref NDGameSettings networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDGameSettings(dataTag, urlPath);
        }
        else
        {
            // Only an existing instance is flagged to re-query on configure; a new one relies on
            // its constructor defaults.
            networkData.forceQueryUpdateOnConfigure = true;
            networkData.Configure(dataTag, urlPath);
        }
        
        // Sends every cached setting to observers, so listeners attached after a restart still
        // receive values.
        foreach (KeyValuePair<string, string> setting in (networkData.data as NDGameSettingsStore).gameSettings)
        {
            networkData.kv.NotifyKVObservers(networkData, setting.Key, setting.Value);
        }

    }
    
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> dict = response as Dictionary<string, object>;
        if (dict == null)
        {
            return false;
        }
        
        if (!dict.ContainsKey("data"))
        {
            return false;
        }

        return true;
    }
    
    public override void ProcessResponse(ref object response)
    {
        // The store is replaced before parsing, so a setting missing from the response disappears
        // and GetSetting returns null for it.
        NDGameSettingsStore data = new NDGameSettingsStore();
        this.data = data;
        
        base.ProcessResponse(ref response);
        
        List<object> gameSettings = (response as Dictionary<string, object>)["data"] as List<object>;
        foreach (object gameSettingData in gameSettings)
        {
            Dictionary<string, object> dict = gameSettingData as Dictionary<string, object>;
            if (dict.ContainsKeyAndValueNotNull("name") && dict.ContainsKeyAndValueNotNull("value"))
            {
                // Assignment by index means a repeated name keeps its last value, and observers
                // are notified once per occurrence.
                data.gameSettings[dict["name"].ToString()] = dict["value"].ToString();
                kv.NotifyKVObservers(this, dict["name"].ToString(), dict["value"].ToString());
            }
        }

        // These reads go through GetSetting, so they must run after the loop has filled the new
        // store.
        if (GetSetting("max_user_data_stale_count") != null)
        {
            BingoPop.Instance.userController.maxUserDataStaleCount = Convert.ToInt32(GetSetting("max_user_data_stale_count"));
        }
        if (GetSetting("reset_user_data_stale_count_time") != null)
        {
            BingoPop.Instance.userController.resetUserDataStaleCountTime = Convert.ToSingle(GetSetting("reset_user_data_stale_count_time"), CultureInfo.InvariantCulture);
        }
        
        // The multiplier set depends on the current deck cycle rule: 0 selects the NoDeckFlip
        // keys, values at or above infiniteDeckFlipCount select the InfiniteDeckFlip keys, and
        // anything in between changes neither multiplier.
        if (SolitaireConfigValues.maxDeckCycles == 0)
        {
            if (GetSetting("cardOnFoundationMultiplierNoDeckFlip") != null)
            {
                SolitaireConfigValues.cardOnFoundationMultiplier = Convert.ToSingle(GetSetting("cardOnFoundationMultiplierNoDeckFlip"), CultureInfo.InvariantCulture);
                // Each applied value is mirrored to PlayerPrefs under the same key it was read
                // from.
                PlayerPrefs.SetFloat("cardOnFoundationMultiplierNoDeckFlip", SolitaireConfigValues.cardOnFoundationMultiplier);
            }
            if (GetSetting("cherryBonusMultiplierNoDeckFlip") != null)
            {
                SolitaireConfigValues.cherryBonusMultiplier = Convert.ToSingle(GetSetting("cherryBonusMultiplierNoDeckFlip"), CultureInfo.InvariantCulture);
                PlayerPrefs.SetFloat("cherryBonusMultiplierNoDeckFlip", SolitaireConfigValues.cherryBonusMultiplier);
            }
        }
        else if (SolitaireConfigValues.maxDeckCycles >= SolitaireConfigValues.infiniteDeckFlipCount)
        {
            if (GetSetting("cherryBonusMultiplierInfiniteDeckFlip") != null)
            {
                SolitaireConfigValues.cherryBonusMultiplier = Convert.ToSingle(GetSetting("cherryBonusMultiplierInfiniteDeckFlip"), CultureInfo.InvariantCulture);
                PlayerPrefs.SetFloat("cherryBonusMultiplierInfiniteDeckFlip", SolitaireConfigValues.cherryBonusMultiplier);
            }
            if (GetSetting("cardOnFoundationMultiplierInfiniteDeckFlip") != null)
            {
                SolitaireConfigValues.cardOnFoundationMultiplier = Convert.ToSingle(GetSetting("cardOnFoundationMultiplierInfiniteDeckFlip"), CultureInfo.InvariantCulture);
                PlayerPrefs.SetFloat("cardOnFoundationMultiplierInfiniteDeckFlip", SolitaireConfigValues.cardOnFoundationMultiplier);
            }
        }
        
        // The remaining multipliers apply whatever the deck rule is; an absent setting leaves the
        // current value untouched.
        if (GetSetting("resetPowerupsMultiplier") != null)
        {
            SolitaireConfigValues.resetPowerupsMultiplier = Convert.ToSingle(GetSetting("resetPowerupsMultiplier"), CultureInfo.InvariantCulture);
            PlayerPrefs.SetFloat("resetPowerupsMultiplier", SolitaireConfigValues.resetPowerupsMultiplier);
        }
        if (GetSetting("xpBonusMultiplier") != null)
        {
            SolitaireConfigValues.xpBonusMultiplier = Convert.ToSingle(GetSetting("xpBonusMultiplier"), CultureInfo.InvariantCulture);
            PlayerPrefs.SetFloat("xpBonusMultiplier", SolitaireConfigValues.xpBonusMultiplier);
        }
        if (GetSetting("xpForFinishingGameMultiplier") != null)
        {
            SolitaireConfigValues.xpForFinishingGameMultiplier = Convert.ToSingle(GetSetting("xpForFinishingGameMultiplier"), CultureInfo.InvariantCulture);
            PlayerPrefs.SetFloat("xpForFinishingGameMultiplier", SolitaireConfigValues.xpForFinishingGameMultiplier);
        }
        if (GetSetting("puzzleAwardMultiplier") != null)
        {
            SolitaireConfigValues.puzzleAwardMultiplier = Convert.ToSingle(GetSetting("puzzleAwardMultiplier"), CultureInfo.InvariantCulture);
            PlayerPrefs.SetFloat("puzzleAwardMultiplier", SolitaireConfigValues.puzzleAwardMultiplier);
        }
        if (GetSetting("collectiblesCountPerCardMultiplier") != null)
        {
            SolitaireConfigValues.collectiblesCountPerCardMultiplier = Convert.ToSingle(GetSetting("collectiblesCountPerCardMultiplier"), CultureInfo.InvariantCulture);
            PlayerPrefs.SetFloat("collectiblesCountPerCardMultiplier", SolitaireConfigValues.collectiblesCountPerCardMultiplier);
        }
    }
    
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDGameSettingsStore();
    }

    // public methods
    public string GetSetting(string name)
    {
        // Returns null when no store is loaded or the name is missing, and callers test against
        // null before converting.
        NDGameSettingsStore dataStore = this.data as NDGameSettingsStore;
        if (dataStore != null && dataStore.gameSettings.ContainsKey(name))
            return dataStore.gameSettings[name];

        return null;
    }
}
