/*
 * Tracks a compounding free-scratcher reward: each compoundTime seconds since lastRewardTime earns
 * rewardAmount. The total is capped at maxRewardAmount and at how many "bingo_scratcher_free"
 * items the inventory still lacks. ParseFreeScratchersData loads the settings from a server node
 * and merges in a claim time saved locally. ClaimReward grants the reward at once, saves the claim
 * time to PlayerPrefs and posts it to the server. A successful post clears the saved time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FreeScratchersData
{
	public static string eventName = "free_daily_scratchers";

	public double lastRewardTime;
	public double compoundTime;
	public int rewardAmount;
	public string rewardType;
	public int maxRewardAmount;
	private bool eventActive;


	public int GetNumberOfRewards() {
		// Example: 7500 seconds elapsed with compoundTime 3600 is 2.08 cycles, truncated to 2.
		// With rewardAmount 3 that gives 6, which is then capped at maxRewardAmount.
		double cyclesSoFar = (Singleton<BingoPop>.Instance.time.UnixSecondsSinceEpoch() - lastRewardTime) / compoundTime;
		return Math.Min(maxRewardAmount, (int)cyclesSoFar * rewardAmount);
	}

	public int GetNumberOfRewardsAvailable() {
		int scratchersOwned = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem("bingo_scratcher_free");
		// If the inventory already holds maxRewardAmount or more, this is zero or negative, and
		// ClaimReward then does nothing.
		int scratchersMissing = maxRewardAmount - scratchersOwned;
		return Math.Min(scratchersMissing, GetNumberOfRewards());
	}

	public bool AtMaxRewardAmount() {
		return GetNumberOfRewards() >= maxRewardAmount;
	}

	public double GetTimeLeftUntilNextReward() {
		if (AtMaxRewardAmount()) {
			return 0;
		}
		// Time to the next cycle boundary: compoundTime 3600 with 7500 seconds elapsed gives 7500
		// % 3600 = 300, so 3300 seconds remain.
		double timeLeftUntilReward = compoundTime - (Singleton<BingoPop>.Instance.time.UnixSecondsSinceEpoch() - lastRewardTime) % compoundTime;
		EventData freeDailyScratchersEvent = Singleton<BingoPop>.Instance.userController.events.GetEvent(eventName);
		// Returns 0 when the event is missing or when the next reward would fall after the event's
		// end date.
		if (freeDailyScratchersEvent == null || Singleton<BingoPop>.Instance.time.UtcNow().AddSeconds(timeLeftUntilReward) > freeDailyScratchersEvent.endDate) {
			return 0;
		}
		return timeLeftUntilReward;
	}

	public bool IsActive() {
		// eventActive is set only when the server node carries a reward_type.
		if (!eventActive) {
			return false;
		}
		EventData freeDailyScratchersEvent = Singleton<BingoPop>.Instance.userController.events.GetEvent(eventName);
		return freeDailyScratchersEvent != null && freeDailyScratchersEvent.IsActive();
	}

  public void ParseFreeScratchersData(Dictionary<string, object> node)
  {
    // Reset first, so a node without reward_type leaves the event inactive. Other fields keep
    // their previous values when their keys are absent.
    this.eventActive = false;

    if (node.ContainsKeyAndValueNotNull("last_free_scratcher"))
    {
      this.lastRewardTime = Convert.ToDouble(node["last_free_scratcher"]);
    }
    // A claim time saved by ClaimReward is consumed here, and the later of it and the server's
    // time wins.
    if (PlayerPrefs.HasKey(FreeScratchersData.eventName))
    {
      double prefsLastTime = Convert.ToDouble(PlayerPrefs.GetString(FreeScratchersData.eventName));
      PlayerPrefs.DeleteKey(FreeScratchersData.eventName);
      if (prefsLastTime > this.lastRewardTime)
      {
        this.lastRewardTime = prefsLastTime;
      }
    }
    if (node.ContainsKeyAndValueNotNull("max_reward_amount"))
    {
      this.maxRewardAmount = Convert.ToInt32(node["max_reward_amount"]);
    }
    if (node.ContainsKeyAndValueNotNull("reward_type"))
    {
      this.rewardType = node["reward_type"].ToString();
      this.eventActive = true;
    }
    if (node.ContainsKeyAndValueNotNull("compound_time"))
    {
      this.compoundTime = Convert.ToDouble(node["compound_time"]);
    }
    if (node.ContainsKeyAndValueNotNull("reward_amount"))
    {
      this.rewardAmount = Convert.ToInt32(node["reward_amount"]);
    }
  }

	public void ClaimReward() {
		int rewardAmount = GetNumberOfRewardsAvailable();
		if (rewardAmount <= 0) {
			return;
		}
		// The claim time is stored as whole Unix seconds and saved to PlayerPrefs before the
		// request, so it is still read on the next parse if the request fails.
		lastRewardTime = (long)Singleton<BingoPop>.Instance.time.UnixSecondsSinceEpoch(Singleton<BingoPop>.Instance.time.UtcNow());
		PlayerPrefs.SetString(eventName, lastRewardTime.ToString());

		// The inventory is credited right away, before the server answers.
		Singleton<BingoPop>.Instance.userController.Inventory.Transaction(rewardType, rewardAmount, "free_daily_scratch", "claim_reward");
		string url = Singleton<BingoPop>.Instance.userController.Endpoints.ClaimDailyScratcher;
    Action<VelrilixRequest> responseFailure = delegate(VelrilixRequest request)
    {
      VelrilixDebug.LogError("ClaimFreeScratchers Request Failed " + request.Www.text);
    };
    Action<VelrilixRequest> responseSuccess = delegate(VelrilixRequest request)
    {
			// After success the server holds the claim time, so the local copy is dropped and the
			// scratcher data is refreshed.
			PlayerPrefs.DeleteKey(eventName);
			Singleton<BingoPop>.Instance.userController.RefreshFreeScratchers();
		};
		var node = new Dictionary<string, object> {
			{ "user_id", Singleton<BingoPop>.Instance.userController.id },
			{ "updated_time", lastRewardTime }
		};
		VelrilixWeb.MakeRequest(url, VelrilixRequestType.POST, node, responseSuccess, responseFailure, null, 1, null, true);
	}
}
