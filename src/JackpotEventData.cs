/// <summary>
/// Stores data about jackpot event as well as other information required to calculate the 
/// jackpot prize.
/// </summary>
public class JackpotEventData
{
    public int jackpotEventId;         // The ID of the jackpot event
    public string stageId;             // The stageID of the jackpot event
    
    public float maxTimeUntilJackpot;  // Interval between bot jackpot wins    
    public float payoutMultiplier;     // The multiplier on the bet to determine jackpot value

    public System.DateTime lastWinTime;         // The time the jackpot was last won
    public string lastWinName;         // The name of the bot who won the jackpot last time
    public bool jackpotSizeOutOfBounds;         // Whether the calculated size of the jackpot size has been pinned to the max value
    public System.DateTime nextBotWinTime;      // When the next bot win will happen
    public string nextBotWinName;      // The name of the next bot to win
    public System.DateTime eventStartTime;      // When the jackpot event starts
    public System.DateTime eventEndTime;        // When the jackpot event ends
    public float minBotWinInterval;    // The minimum interval between bot wins
    public float maxBotWinInterval;    // The maximum interval between bot wins
    public int basePayout;             // The smallest possible jackpot payout
    public int maxPayout;              // The maximum amount the jackpot can pay out
    public float payoutGrowthRate;     // the rate at which the jackpot will grow each second
    public System.DateTime nextQueryTime;             // Time that the next server query will be requested
    /// <summary>
    /// Set by CalculatePayoutValues to a whole number of seconds, drawn at random between
    /// minBotWinInterval and maxBotWinInterval.
    /// </summary>
    public System.TimeSpan maxAllowedTimeSinceLastSuccessfulQuery;  // The interval for when the jackpot bot will win

    public int cardsRequiredForEvent = 4;      // The number of cards required in order to play in the jackpot event

    public string winType = "tokens";   // The type of item the jackpot will pay out
    public float updateInterval = 0.5f; // How often the jackpot will update in seconds

    /// <summary>
    ///next win time
    /// </summary>
    public System.DateTime NextBotWinTime
    {
        get { return nextBotWinTime; }
        // Assigning through this property also recomputes nextQueryTime, while writing the
        // nextBotWinTime field directly leaves the query time unchanged.
        set
        {
            nextBotWinTime = value;
            SetNextQueryTime();
        }
    }

    /// <summary>
    /// Calculates the minimum, maximum, rate of growth and other values required for jackpot calculations
    /// </summary>
    /// <returns>True if calculations were successful, false if they were not.</returns>
    public bool CalculatePayoutValues()
    {
        // An unknown stage key returns false before any payout field is written, so the values
        // from the last successful call stay in place.
        StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(this.stageId);
        if (stage == null)
        {
            return false;
        }
        // The bet per card is the minimum plus the increment times the number of increments. For
        // example, min 100, increment 50 and 4 increments give 300, and a quadruple bingo
        // multiplier of 4 makes basePayout 1200.
        int betPerCard = (stage.highStakesStageData.betPerCardIncrementValue * stage.highStakesStageData.betPerCardIncrements) + stage.highStakesStageData.betPerCardMin;
        basePayout = betPerCard * stage.highStakesStageData.quadrupleBingoMultiplier;
        // Continuing the example, payoutMultiplier 10 gives 1200 + 3000 = 4200. The float sum is
        // truncated to an int.
        maxPayout = (int)(this.basePayout + (this.payoutMultiplier * betPerCard));

        // The growth is spread so the pot climbs from basePayout to maxPayout over
        // maxTimeUntilJackpot seconds, e.g. a spread of 3000 over 600 seconds gives 5 per second.
        // When the spread is no larger than that time, the rate is fixed at 1 per second.
        if (this.maxPayout - this.basePayout > this.maxTimeUntilJackpot)
        {
            payoutGrowthRate = (float)(maxPayout - basePayout) / maxTimeUntilJackpot;
        }
        else
        {
            payoutGrowthRate = 1f;
        }

        // This is the seconds taken per one-unit rise of the pot, floored at 0.1 s: a rate of 5
        // gives 0.2 s, a rate of 20 gives 0.1 s and a rate of 1 gives 1 s.
        this.updateInterval = UnityEngine.Mathf.Max(1.0f / this.payoutGrowthRate, 0.1f);

        this.maxAllowedTimeSinceLastSuccessfulQuery = new System.TimeSpan(0, 0, (int)UnityEngine.Random.Range(this.minBotWinInterval, this.maxBotWinInterval));
        this.jackpotSizeOutOfBounds = false;

        return true;
    }

    /// <summary>
    /// Checks if the jackpot has won and if so, updates the stored jackpot values.
    /// </summary>
    private void UpdateJackpotBotWinner()
    {
        // The winner rolls over only once the scheduled time has passed and the network is up.
        // NextBotWinTime itself is not advanced here, so lastWinTime stays at that scheduled
        // moment until a new time is assigned.
        if (Singleton<BingoPop>.Instance.time.UtcNow() >= this.NextBotWinTime && Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable() == true)
        {
            this.lastWinName = this.nextBotWinName;
            this.lastWinTime = this.NextBotWinTime;
            this.jackpotSizeOutOfBounds = false;
        }
    }

    /// <summary>
    /// Calculates the value of the jackpot for the current time
    /// </summary>
    /// <returns>The new jackpot value</returns>
    public int GetCurrentJackpotValueAndUpdateJackpotBotWinner()
    {
        UpdateJackpotBotWinner();

        // A negative elapsed time means lastWinTime lies in the future, which is reported as out
        // of bounds with a value of 0.
        long timeSinceLastBotWin = (long)(Singleton<BingoPop>.Instance.time.UtcNow() - lastWinTime).TotalMilliseconds;
        if (timeSinceLastBotWin < 0)
        {
            jackpotSizeOutOfBounds = true;
            return 0;
        }

        // The cap allows growth for NDJackpotEvents.MaxOfflineCardSelectTimeout seconds past
        // maxPayout, plus 50 more.
        int maxPossiblePayout = maxPayout + (int)(NDJackpotEvents.MaxOfflineCardSelectTimeout * payoutGrowthRate) + 50;
        // For example, 120 s after the last win at 5 per second, with a base of 1200, gives 1200 +
        // 600 = 1800.
        int currentJackpotPayout = basePayout + (int)(timeSinceLastBotWin * 0.001 * payoutGrowthRate);

        jackpotSizeOutOfBounds = currentJackpotPayout >= maxPossiblePayout;

        return System.Math.Min(currentJackpotPayout, maxPossiblePayout);
    }

    /// <summary>
    /// Gets the current, correctly formatted, comma separated jackpot payout value 
    /// </summary>
    public string GetFormattedJackpotValue()
    {
        return TextHelper.AddThousandsSeperators(GetCurrentJackpotValueAndUpdateJackpotBotWinner());
    }

    /// <summary>
    /// Sets the time for the next server query
    /// </summary>
    public void SetNextQueryTime()
    {
        // The delay after the bot win is the user id modulo 30% of maxTimeUntilJackpot, so each
        // user gets a fixed but different query offset. For example, 600 s gives a window of 180,
        // and id 1000 waits 1000 % 180 = 100 s. The user id must convert to an integer.
        int maxJackpotTimeVariation = (int)(maxTimeUntilJackpot * 0.3f);
        nextQueryTime = NextBotWinTime.AddSeconds(System.Convert.ToInt32(Singleton<BingoPop>.Instance.userController.id) % maxJackpotTimeVariation);
    }
}
