/*
 * Tracks jackpot events per stage, fed by a periodic server query that rebuilds the store and a
 * lighter human-winner query that only updates events already known. Update drives
 * HandleRequeryJackpotEvents, which waits for the first completed query and then, at most every
 * few seconds, re-queries when an event's nextQueryTime has passed. HandleOnQueryComplete records
 * completion and staleness, and IsJackpotDataUnreliable and ShouldJackpotBeAvailable read that
 * state to decide whether a jackpot may be offered. A player win is written to PlayerPrefs by
 * HandleWin and sent by ReportJackpot; a failed send leaves a PlayerPrefs marker that the next
 * requery retries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NDJackpotEventStore : NetworkDataStore
{
    public Dictionary<string, JackpotEventData> jackpotEvents = new Dictionary<string, JackpotEventData>();
}

public class NDJackpotEvents : NetworkData
{
    /// <summary>
    /// Minutes from the current time that an event's nextQueryTime is set to each time a requery
    /// is started, in case that request fails.
    /// </summary>
    public static int FailedRequeryInterval = 5; //Minutes before request can be retried
    /// <summary>
    /// Seconds, compared against Time.realtimeSinceStartup in HandleRequeryJackpotEvents.
    /// </summary>
    public static float RequeryCheckInterval = 5f; //seconds between requery requests
    /// <summary>
    /// Seconds of real time between human-winner checks in TryToQueryForHumanJackpots.
    /// </summary>
    public static float MinRequeryForHumanInterval = 30;//Minimum time between requesting updated info for user
    public static float MaxOfflineCardSelectTimeout = 20f;

    private float lastRequeryTime = 0f;
    private float lastRequeryForHumanTime = 0f;
    /// <summary>
    /// Stays false until HandleOnQueryComplete runs, and until then HandleRequeryJackpotEvents does
    /// nothing.
    /// </summary>
    public bool hasCompletedInitialQuery = false;
    /// <summary>
    /// Starts true so jackpots count as unreliable until a query succeeds; every failed query sets
    /// it back to true.
    /// </summary>
    public bool isStale = true;

    public NDJackpotEvents(string dataTag, string urlPath) : base("NDJackpotEvents", dataTag, urlPath, QueryInterval.ThirtyMinutes, true, "NDJackpotEvents") { }

    public static void Configure(ref NDJackpotEvents networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDJackpotEvents(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
        
        //We don't want the build versions to have a bad estimate
        networkData.CalculateAllPayoutValues();
        // Restarts the human-query timer so a freshly configured instance waits the full interval
        // before its first human query.
        networkData.SetLastQueryForHumanTime();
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
        //Always reset the last query time on a valid response
        SetLastQueryForHumanTime();
        
        NDJackpotEventStore data = new NDJackpotEventStore();
        this.data = data;
        
        base.ProcessResponse(ref response);

        List<object> jackpotDataList = (response as Dictionary<string, object>)["data"] as List<object>;
        foreach (object jackpotNode in jackpotDataList)
        {
            JackpotEventData jackpotData = ParseJackpotData(jackpotNode as Dictionary<string,object>);
            
            //Then we add it to our data store
            if (jackpotData != null && jackpotData.CalculatePayoutValues())
            {
                data.jackpotEvents.Add(jackpotData.stageId, jackpotData);
            }
        }
    }
    
    public void SetLastQueryForHumanTime()
    {
        // Uses real time since startup, which keeps running while game time is paused or scaled.
        lastRequeryForHumanTime = Time.realtimeSinceStartup;
    }
    
    private JackpotEventData ParseJackpotData(Dictionary<string, object>  node)
    {
        // Fields absent from the node keep the defaults of a new JackpotEventData.
        JackpotEventData JackpotEvent = DefaultJackpotEventData();
        
        UpdateJackpotEventData(JackpotEvent, node);
        
        return JackpotEvent;
    }

    /// <summary>
    /// Shared by the full parse and by the human-winner update, so it only overwrites fields
    /// present and non-null in the node.
    /// </summary>
    private void UpdateJackpotEventData(JackpotEventData jackpotEvent, Dictionary<string, object>  node)
    {
        if (node.ContainsKeyAndValueNotNull("jackpot_event_id"))
        {
            jackpotEvent.jackpotEventId = Convert.ToInt32(node["jackpot_event_id"]);
        }
        if (node.ContainsKeyAndValueNotNull("stage_id"))
        {
            jackpotEvent.stageId = node["stage_id"].ToString();
        }
        if (node.ContainsKeyAndValueNotNull("max_time_until_jackpot"))
        {
            jackpotEvent.maxTimeUntilJackpot = Convert.ToSingle(node["max_time_until_jackpot"]);
        }
        if (node.ContainsKeyAndValueNotNull("payout_multiplier"))
        {
            jackpotEvent.payoutMultiplier = Convert.ToSingle(node["payout_multiplier"]);
        }
        
        if (node.ContainsKeyAndValueNotNull("last_win_time"))
        {
            jackpotEvent.lastWinTime = BingoPop.Instance.time.StringToDateTime(node["last_win_time"].ToString());
        }

        if (node.ContainsKeyAndValueNotNull("last_win_name"))
        {
            jackpotEvent.lastWinName = node["last_win_name"].ToString();
        }
        if (node.ContainsKeyAndValueNotNull("next_bot_win_time"))
        {
            jackpotEvent.NextBotWinTime = BingoPop.Instance.time.StringToDateTime(node["next_bot_win_time"].ToString());
        }
        
        if (node.ContainsKeyAndValueNotNull("next_bot_win_name"))
        {
            jackpotEvent.nextBotWinName = node["next_bot_win_name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("start_at"))
        {
            jackpotEvent.eventStartTime = BingoPop.Instance.time.StringToDateTime(node["start_at"].ToString());
        }
        
        if (node.ContainsKeyAndValueNotNull("end_at"))
        {
            jackpotEvent.eventEndTime = BingoPop.Instance.time.StringToDateTime(node["end_at"].ToString());
        }

        if (node.ContainsKeyAndValueNotNull("max_bot_win_interval"))
        {
            jackpotEvent.maxBotWinInterval = Convert.ToSingle(node["max_bot_win_interval"]);
        }
        
        if (node.ContainsKeyAndValueNotNull("min_bot_win_interval"))
        {
            jackpotEvent.minBotWinInterval = Convert.ToSingle(node["min_bot_win_interval"]);
        }
        if (node.ContainsKeyAndValueNotNull("win_type"))
        {
            jackpotEvent.winType = node["win_type"].ToString();
        }

        // Every update clears the out-of-bounds flag, making the event reliable again on that
        // count.
        jackpotEvent.jackpotSizeOutOfBounds = false;
    }
    
    public void CalculateAllPayoutValues()
    {
        // Casts data directly, so a store must be loaded before this runs.
        foreach (JackpotEventData jackpotEventData in ((NDJackpotEventStore)(data)).jackpotEvents.Values)
        {
            jackpotEventData.CalculatePayoutValues();
        }
    }
    
    public void TryToQueryForHumanJackpots()
    {
        float time = Time.realtimeSinceStartup;
        // With the 30 s default, a call 31 s after the last reset proceeds, while one at 20 s
        // returns at once.
        if (time > lastRequeryForHumanTime + MinRequeryForHumanInterval)
        {
            // The timer restarts before trying, so both paths below share one throttle window.
            SetLastQueryForHumanTime();
            // When no event is due for a full requery, the lighter human-winner query runs
            // instead.
            if (!TryToMakeJackpotEventRequery())
            {
                //This probably shouldn't happen because it means we need to refresh but could not (even performing a reverse search)
                QueryForHumanJackpots();
            }
        }
    }

    public void QueryForHumanJackpots()
    {
        // Skips the request entirely when offline; no retry is scheduled.
        if (!BingoPop.Instance.networkStatusCentre.IsNetworkAvailable())
        {
            return;
        }
        
        //This query is for a human to find a new jackpot set
        Action<VelrilixRequest> onSuccess = (VelrilixRequest response) =>
        {
            // The response is matched by jackpot_event_id against the current store, so events it
            // lists that are not stored are ignored.
            List<object> jackpotDataList = (response.json as Dictionary<string, object>)["data"] as List<object>;
            foreach (object jackpotNode in jackpotDataList)
            {
                Dictionary<string,object> node = jackpotNode as Dictionary<string,object>;
                if (node.ContainsKeyAndValueNotNull("jackpot_event_id"))
                {
                    int jackpotId = Convert.ToInt32(node["jackpot_event_id"]);
                    JackpotEventData jackpotEventData = GetJackpotEventDataByJackpotEventId(jackpotId);
                    //We update existing but do not add new
                    if(jackpotEventData != null)
                    {
                        UpdateJackpotEventData(jackpotEventData, node);
                    }
                }
            }
        };

        VelrilixWeb.MakeRequest(BingoPop.Instance.userController.Endpoints.QueryForHumanJackpot, VelrilixRequestType.GET, null, onSuccess, null);

    }
    
    protected override NetworkDataStore GenerateEmptyData()
    {
        return new NDJackpotEventStore();
    }
    private JackpotEventData DefaultJackpotEventData()
    {
        return new JackpotEventData();
    }

    public JackpotEventData GetJackpotEventDataByJackpotEventId(int jackpotID)
    {
        // Linear scan by event id; the store itself is keyed by stage.
        foreach (JackpotEventData jackpotEvent in ((NDJackpotEventStore)(data)).jackpotEvents.Values)
        {
            if (jackpotEvent.jackpotEventId == jackpotID)
            {
                return jackpotEvent;
            }
        }

        return null;
    }

    public JackpotEventData GetJackpotEventDataByStageKey(string stage)
    {
        
        JackpotEventData jackpotEvent = null;
        
        // A missing stage returns null rather than throwing.
        if (((NDJackpotEventStore)(data)).jackpotEvents.TryGetValue(stage, out jackpotEvent))
        {
            return jackpotEvent;
        }

        return null;
    }

    public void HandleWin(JackpotEventData jackpotEventData)
    {
        // Reads the current jackpot value through GetCurrentJackpotValueAndUpdateJackpotBotWinner
        // and stores it per event id, and ReportJackpot later reads back the matching win time
        // key.
        PlayerPrefs.SetInt("last_jackpot_win_amount_"+jackpotEventData.jackpotEventId, jackpotEventData.GetCurrentJackpotValueAndUpdateJackpotBotWinner());
        DateTime jackpotWinTime = BingoPop.Instance.time.UtcNow();
        jackpotEventData.lastWinTime = jackpotWinTime;
        // The win time is saved as Unix seconds in a string, because PlayerPrefs has no double
        // type.
        double jackpotWinTimeAsDouble = BingoPop.Instance.time.UnixSecondsSinceEpoch(jackpotWinTime);
        PlayerPrefs.SetString("last_jackpot_win_time_"+jackpotEventData.jackpotEventId, jackpotWinTimeAsDouble.ToString());
        
        // The name defaults to "Guest " plus the user id; with Facebook it becomes the first name
        // plus last initial, such as "Ann B.", or only the initial part if no first name is set.
        string playerName = "Guest " + BingoPop.Instance.userController.id;
        if (BingoPop.Instance.authenticator.IsFacebookConnected())
        {
            FacebookUserData localFacebookData = BingoPop.Instance.userController.facebookUserData;
            if (!string.IsNullOrEmpty(localFacebookData.firstName))
                playerName = localFacebookData.firstName;
            if (!string.IsNullOrEmpty(localFacebookData.lastName))
                playerName += " " + Char.ToUpper(localFacebookData.lastName[0]) + ".";
        }

        jackpotEventData.lastWinName = playerName;
    }

    public void ReportJackpot(JackpotEventData jackpotEventData)
    {
        // Falls back to "0" when HandleWin has not stored a time for this event, so win_time is
        // then 0.
        double jackpotTime = Convert.ToDouble(PlayerPrefs.GetString("last_jackpot_win_time_"+jackpotEventData.jackpotEventId, "0"));

        // The marker is cleared before sending, so only a failure of this request can set it
        // again.
        PlayerPrefs.DeleteKey("jackpot_win_report_failed");

        Dictionary<string, object> payload = new Dictionary<string, object>();

        payload["jackpot_event_id"] = jackpotEventData.jackpotEventId;
        // The facebook_id entry is added only when the user has a Facebook id.
        payload["win_time"] = jackpotTime;
        
        if (!string.IsNullOrEmpty(BingoPop.Instance.userController.facebookId))
        {
            payload["facebook_id"] = BingoPop.Instance.userController.facebookId;
        }
        
        Action<VelrilixRequest> onSuccess = (VelrilixRequest response) =>
        {
            if (response.json != null)
            {
                ProcessRequest(response.json, response.Www.text);
            }
        };

        Action<VelrilixRequest> onError = (VelrilixRequest response) =>
        {
            // A single PlayerPrefs key holds the failed event id, so only the most recent failed
            // report is remembered for retry.
            PlayerPrefs.SetInt("jackpot_win_report_failed", jackpotEventData.jackpotEventId);
        };

        VelrilixWeb.MakeRequest(BingoPop.Instance.userController.Endpoints.ReportJackpotWin, VelrilixRequestType.POST, payload, onSuccess, onError);
    }

    public bool ShouldJackpotBeAvailable(JackpotEventData jackpotEvent)
    {
        if (jackpotEvent == null)
        {
            return false;
        }
        
        // The jackpot is offered only when its data is reliable and the network is up at the time
        // of the call.
        return !IsJackpotDataUnreliable(jackpotEvent) && BingoPop.Instance.networkStatusCentre.IsNetworkAvailable();
    }
    
    public bool IsJackpotDataUnreliable(JackpotEventData jackpotEvent)
    {
        if (jackpotEvent != null)
        {
            // Unreliable when the last query failed, the size is flagged out of bounds, or the
            // current UTC time is past NextBotWinTime plus maxAllowedTimeSinceLastSuccessfulQuery.
            return isStale || jackpotEvent.jackpotSizeOutOfBounds || BingoPop.Instance.time.UtcNow() > jackpotEvent.NextBotWinTime + jackpotEvent.maxAllowedTimeSinceLastSuccessfulQuery;
        }
        // A null event always counts as unreliable.
        return true;
    }
    
    public bool ShouldRewardJackpot(StageData stageData, GameDataHighStakes gameData, int cardIndex, int bingoContextNumber, JackpotEventData jackpotEventData)
    {
        // All conditions must hold: context number 4, the first card, a max bet, the jackpot
        // flagged available, and at least cardsRequiredForEvent player cards.
        return (jackpotEventData != null && gameData != null && bingoContextNumber == 4 && cardIndex == 0 && gameData.IsMaxBet(stageData) && gameData.jackpotAvailable && gameData.numPlayerCards >= jackpotEventData.cardsRequiredForEvent);
    }
    
    public void HandleRequeryJackpotEvents()
    {
        if (!hasCompletedInitialQuery)
        {
            return;
        }
        
        //Have to have to a delay between retries
        if (Time.realtimeSinceStartup < lastRequeryTime + RequeryCheckInterval)
        {
            return;
        }
        
        lastRequeryTime = Time.realtimeSinceStartup;

        TryToMakeJackpotEventRequery();
    }
    
    public bool TryToMakeJackpotEventRequery()
    {
        DateTime now = BingoPop.Instance.time.UtcNow();
        
        foreach (JackpotEventData jackpotEventData in ((NDJackpotEventStore)(data)).jackpotEvents.Values)
        {
            // Only the first due event triggers a query, and the method returns straight after it,
            // so at most one request is started per call.
            if (now > jackpotEventData.nextQueryTime)
            { 
                // A pending failed win report is retried each time a requery starts.
                RetryFailedJackpotReport();

                //If for some reason the request fails, we want try again at some point
                jackpotEventData.nextQueryTime = now.AddMinutes(FailedRequeryInterval);
                QueryServer(HandleOnQueryComplete);
                return true;
            }
        }
        return false;
    }

    public void RetryFailedJackpotReport()
    {
        if (PlayerPrefs.HasKey("jackpot_win_report_failed"))
        {
            // The key is deleted before reporting, so ReportJackpot's error handler can set it
            // again if the retry also fails.
            JackpotEventData jackpotEventData = GetJackpotEventDataByJackpotEventId(PlayerPrefs.GetInt("jackpot_win_report_failed"));
            PlayerPrefs.DeleteKey("jackpot_win_report_failed");
            if (jackpotEventData != null)
            {
                ReportJackpot(jackpotEventData);
            }
        }
    }
    
    public void HandleOnQueryComplete(bool success)
    {
        // Completion is recorded even on failure; only staleness depends on the result.
        hasCompletedInitialQuery = true;
        isStale = !success;
    }

    public void Update()
    {
        // Must be called regularly, for example every frame, or no requeries happen.
        HandleRequeryJackpotEvents();
    }
}
