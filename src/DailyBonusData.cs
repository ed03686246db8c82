/*
 * Computes the time-based cherry bonus. One cherry accrues per timeBetweenBonuses seconds since
 * the last claim time, which is stored as a trait on the daily_bonus inventory item, up to the
 * maximum bonus. ParseUserJSON sets the total time and base bonus. MaximumBonus adds quantities
 * from DailyBonusItem reward groups and recomputes the spacing, which the cherry count depends on.
 * ClaimDailyBonus grants tokens, moves the stored claim time and posts the claim.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DailyBonusData
{
	public const int BONUS_INTERVAL_HOURS = 4;
	public const int BONUS_INTERVAL_HOURS_ALTERNATIVE = 8;

	public double totalCompoundTime;
	public int baseDailyBonus = 0;
	private bool requestInProgress = false;
	public bool RequestInProgress { get { return requestInProgress; } }
	public double timeBetweenBonuses = 0;
	
	/// <summary>
	/// Returns the stored last_claimed seconds, or ItemConstants.DateUnset when the item is
	/// missing. A missing or too-low value is first overwritten with the current time, so accrual
	/// restarts from now.
	/// </summary>
	public double GetLastDailyBonusTimeSinceEpoch(){
		InventoryItem dailyBonusItem = BingoPop.Instance.userController.Inventory.GetItem("daily_bonus");
		
		if(dailyBonusItem != null)
		{
			// DestroyProgress: After the chrnology change, this handling would wind up granting a free daily bonus by backdating the clock.
			if (!dailyBonusItem.ContainsKeyAndValueNotNull("last_claimed") || (System.Convert.ToDouble(dailyBonusItem["last_claimed"]) <= 1.3569984e+09))
			{
				BingoPop.Instance.userController.Inventory.SetItemTrait("daily_bonus", "last_claimed", System.Convert.ToString(System.Convert.ToInt32(BingoPop.Instance.time.UnixSecondsSinceEpoch())));
			}
			return System.Convert.ToDouble(dailyBonusItem["last_claimed"]);
		}else{
			return ItemConstants.DateUnset;
		}
	}
	
	/// <summary>
	/// With no stored claim, a fixed 86400 seconds counts as elapsed.
	/// </summary>
	public double TimeSinceLastDailyBonus(){
		double timeLastBonus = GetLastDailyBonusTimeSinceEpoch();
		if(timeLastBonus == ItemConstants.DateUnset){
			return 86400d;
		}else{
			return BingoPop.Instance.time.UnixSecondsSinceEpoch() - timeLastBonus;
		}
	}

	public void ParseUserJSON(Dictionary<string, object> node) {
		// Example: a 4-hour interval gives 14400 seconds, and with base_bonus 8 one cherry accrues
		// every 1800 seconds.
		totalCompoundTime = 3600 * LoadingSceneController.GetDailyBonusIntervalInHours();
		baseDailyBonus = System.Convert.ToInt32  (node["base_bonus"]);
		timeBetweenBonuses = totalCompoundTime / baseDailyBonus;
	}

	/// <summary>
	/// Sums the quantity of every reward in each DailyBonusItem's reward group. Items with no group
	/// or an unknown group add nothing.
	/// </summary>
	private int CalculateAdditionalDailyBonus()
	{
		InventoryController Inventory = BingoPop.Instance.userController.Inventory;
		
		if(Inventory != null)
		{
			int maxCherriesAvailable = 0;
			List<InventoryItem> dailyBonusItems = Inventory.GetItemsOfType("DailyBonusItem");
			foreach(var dailyBonusItem in dailyBonusItems)
			{
				if(dailyBonusItem.ContainsKeyAndValueNotNull("reward_group"))
				{
					RewardGroupData rewardGroup = BingoPop.Instance.userController.rewardGroups.GetRewardGroup(dailyBonusItem["reward_group"].ToString());
					if(rewardGroup == null)
						continue;

					foreach(RewardData reward in rewardGroup.Rewards)
					{
						maxCherriesAvailable += reward.GetQuantity();
					}
				}
			}
			return maxCherriesAvailable;
		}
		return 0;
	}

	/// <summary>
	/// Spreads the same total time over the larger maximum, so extra items make cherries accrue
	/// faster.
	/// </summary>
	public int MaximumBonus() {
		int fullMaxBonus = this.baseDailyBonus + CalculateAdditionalDailyBonus();
		timeBetweenBonuses = this.totalCompoundTime / fullMaxBonus;
		return fullMaxBonus;
	}

	public int GetNumberOfCherriesAvailable(){
	
		int fullMaxBonus = MaximumBonus();

		int cherryBonus = 0;
		if(fullMaxBonus > 0){
			double timeSinceBonus = TimeSinceLastDailyBonus();
		
			if(timeBetweenBonuses > 0){
				// Example: 5000 seconds at 1800 per cherry gives 2, never more than the maximum.
				cherryBonus = Mathf.Min((int)(timeSinceBonus / timeBetweenBonuses), fullMaxBonus);
			}
		}
		return cherryBonus;
	}
	
	public double GetTimeLeftUntilNextBonus(){
		double timeSinceBonus = TimeSinceLastDailyBonus();

		double timeLeft = 0;
		if(timeBetweenBonuses >= 1){
			// Example: 1800-second steps with 5000 elapsed leave 1800 - 1400 = 400 seconds.
			timeLeft = timeBetweenBonuses - ((long)timeSinceBonus % (long)timeBetweenBonuses);
		}else{
			timeLeft = timeBetweenBonuses;
		}
		return timeLeft;
	}

	public bool ClaimDailyBonus() {
		// Nothing is granted or stored while the clock is not reported accurate.
		if(!BingoPop.Instance.time.IsTimeAccurate()) {
			return false;
		}
		DailyBonusData dailyBonusData = BingoPop.Instance.userController.dailyBonusData;
		int cherriesAvailable = dailyBonusData.GetNumberOfCherriesAvailable();
		int newTimeGiven = System.Convert.ToInt32(BingoPop.Instance.time.UnixSecondsSinceEpoch());
		// Below the cap, the claim time advances only by the time the granted cherries took, which
		// keeps partial progress. At the cap it becomes now.
		if(cherriesAvailable < dailyBonusData.MaximumBonus())
		{
			double totalTimeForGeneratedCherries = cherriesAvailable * dailyBonusData.timeBetweenBonuses;
			double targetNewTime = totalTimeForGeneratedCherries + dailyBonusData.GetLastDailyBonusTimeSinceEpoch();
			newTimeGiven = System.Convert.ToInt32(targetNewTime);
		}
		// The grant happens before last_claimed is rewritten, so this count still uses the old
		// claim time.
		BingoPop.Instance.userController.Inventory.Transaction("tokens", GetNumberOfCherriesAvailable(), "daily_bonus", "claim_daily_bonus");
		AnalyticsEventLog eventLog = AnalyticsLogger.Create("daily_bonus", "daily_bonus_duplicate");
		eventLog.Source = "claim_daily_bonus";
		eventLog.ContextData("interval_in_hours",  SolitaireConfigValues.dailyBonusInterval);
		eventLog.Send();
		
		
		BingoPop.Instance.userController.Inventory.SetItemTrait("daily_bonus", "last_claimed", Convert.ToString(newTimeGiven));
		BingoPop.Instance.userController.Inventory.ForceSendInventory(false);
		
		var endpoint = BingoPop.Instance.userController.Endpoints.ClaimDailyBonus;
		
		Action<VelrilixRequest> onError = delegate(VelrilixRequest request) {
			VelrilixDebug.LogError("ClaimDailyBonus Request Failed " + request.Www.text);
			requestInProgress = false;
			return;
		};
		
		Action<VelrilixRequest> onSuccess = delegate(VelrilixRequest request) {
			requestInProgress = false;
			return;
		};
		
		var postData = new Dictionary<string,object>() {
			{ "user_id", BingoPop.Instance.userController.id },
		};
		VelrilixWeb.MakeRequest(endpoint, VelrilixRequestType.POST,
		                    postData, onSuccess, onError, null, 
		                    1, null, true);	

		// Set after the request is issued; either callback clears it.
		requestInProgress = true;
		return true;
	}
}
