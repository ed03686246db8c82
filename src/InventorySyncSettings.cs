/*
 * Lazily reads two inventory sync delays from the user's game settings, caching each once found
 * and otherwise returning the defaults of 5 and 20.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class InventorySyncSettings{
	private static readonly int defaultSyncDelay = 5;
	private static readonly int defaultMaxSyncDelay = 20;

	private static readonly int DELAY_UNSET = -1;

	private static readonly string SyncDelayKey = "InventorySyncDelay";
	private static readonly string MaxSyncDelayKey = "InventoryMaxSyncDelay";

	private static int syncDelay = DELAY_UNSET;
	private static int maxSyncDelay = DELAY_UNSET;

	public static int SyncDelay(){
		if(syncDelay != DELAY_UNSET) return syncDelay;
		return assignSettingIfAvailable(SyncDelayKey, defaultSyncDelay, ref syncDelay);
	}

	public static int MaxSyncDelay(){
		if(maxSyncDelay != DELAY_UNSET) return maxSyncDelay;
		return assignSettingIfAvailable(MaxSyncDelayKey, defaultMaxSyncDelay, ref maxSyncDelay);
	}

	//Returns the default value if setting could not be found
	private static int assignSettingIfAvailable(string settingKey, int defaultValue, ref int settingRef){
		// A default is returned without being stored, so a missing setting is looked up again on
		// the next call. A stored value of -1 also equals DELAY_UNSET and is re-read every time.
		var settings = Singleton<BingoPop>.Instance.userController.gameSettings;
		if(settings != null){
			string setting = Singleton<BingoPop>.Instance.userController.gameSettings.GetSetting(settingKey);
			if(setting != null){
				// Convert.ToInt32 throws on non-numeric text, and nothing here catches it.
				settingRef = Convert.ToInt32(setting);
				return settingRef;
			}
		}

		return defaultValue;
	}

}
