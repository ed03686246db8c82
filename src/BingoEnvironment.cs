/*
 * Holds the environment settings edited in the inspector: asset and server URLs, log level, audio
 * switches, game debug overrides such as forced call interval and number of calls, and
 * network-data flags.
 */
using UnityEngine;
using System;

public class BingoEnvironment : VelrilixEnvironment<BingoEnvironment>
{
    [Header("Environment")]

    public string assetDeliveryUrl = "file://" + Application.dataPath + "/.../LocalBundles";
    public string serverBaseUrl;
    public string networkStatusUrl;
    public VelrilixDebug.LogLevel logLevel = VelrilixDebug.LogLevel.All;

    public bool DisableAutoDirectory;

    [Header("Game")]

    public bool MusicEnabled = true;
    public bool SoundEnabled = true;
    public bool DebugAutoDaubing;
    public bool DebugUseForcedCallInterval;
    /// <summary>
    /// Only meaningful when DebugUseForcedCallInterval is set; likewise DebugNumberOfCalls pairs
    /// with DebugOverrideNumberOfCalls.
    /// </summary>
    public float DebugForcedCallInterval = 0.5f;
    public float DebugBotScale = 1.0f;
    public bool DebugNoValidation;
    public bool DebugNoCallValidation;
    public bool DebugOfflineGame;
    public float DebugOfflineGameCountdown = 10f;
    public bool DebugOverrideNumberOfCalls;
    public int DebugNumberOfCalls = 70;
    public bool DebugFailedPayments;
    public bool DebugSwapButton = false;

    [Header("Network Data")]

    public bool DebugIgnoreSavedData;
    public bool DebugIgnoreDefaultData;
}
