/*
 * Describes a collection event whose progress is the quantity of a currency item in the player's
 * inventory, set against tiered rewards grouped into mountains. Progress queries compare that
 * quantity with each reward's amountRequired scaled by scaleFactor. RedeemCollectibles turns
 * collectible items from the reward group into currency points. RedeemPrizes queues reward windows
 * for reached tiers whose tier item is not yet held. Several queries rely on rewards being ordered
 * by mountain, then tier.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CollectionRewardData
{
	public int amountRequired;
	public int mountain;
	public int tier;
	public string rewardGroupName;
	public bool isSequential = false;
	public bool giveScaledReward = false;

	/// <summary>
	/// Example: amountRequired 50 with scaleFactor 3 requires 150 currency.
	/// </summary>
	public int GetScaledAmountRequired(CollectionData collection) {
		return amountRequired * collection.scaleFactor;
	}
}

public class CollectionData
{
	public string name;
	public string currency;
	public string displayName;
	public string mountainName;
	public string currencyDisplayName;
	public string mountainImage;
	public string backgroundImage;
	public string rewardTabImage;
	public string collectibleBackgroundImage;
	public int scaleFactor = 1;
	public bool showRewards = true; //Show the rewards in the a collectable set pop up.
	public float leaderboardRewardScale;
	public DateTime start;
	public DateTime end;
	public DateTime rewardStart;
	public DateTime rewardEnd;
	public string collectibleRewardGroupName;
	public bool hasLeaderboard;
	public string hudImage;
	public string popupWindow;
	public string stageShortcut;
	public string booster; //booster reference name
	public string bundle;//package that must be downloaded  (e.g., 'halloween_packages')
	public List<CollectionRewardData> rewards;
	public List<string> mountainImages;
	private RewardGroupData rewardGroup;
	private int cachedPointsForCollection = -1;
	
	/// <summary>
	/// The lookup result is cached. An empty group name returns null without a lookup, and a null
	/// result is looked up again on the next call.
	/// </summary>
	private RewardGroupData GetRewardGroup()
	{
		if(String.IsNullOrEmpty (collectibleRewardGroupName)) {
			return null;
		}
		
		if(rewardGroup == null){
			rewardGroup = BingoPop.Instance.userController.rewardGroups.GetRewardGroup(this.collectibleRewardGroupName);
		}
		
		return rewardGroup;
	}

	/// <summary>
	/// Example: name fall, mountain 1 and tier 2 give fall_mountain1_tier_2.
	/// </summary>
	public string RewardItemName(int mountainNumber, int tierNumber) {
		return name + "_mountain" + mountainNumber + "_tier_" + tierNumber;
	}

	/// <summary>
	/// Each held collectible is removed from the inventory and credited at a fixed
	/// points-per-collectible rate. The total is added to the currency in one final transaction,
	/// which runs even when the total is zero.
	/// </summary>
	public void RedeemCollectibles() {
		RewardGroupData rewardGroup = GetRewardGroup();
		if(rewardGroup == null) {
			return;
		}

		int tokensDeposited = 0;
		
		foreach(RewardData reward in rewardGroup.Rewards) {
			int collectiblesQty = BingoPop.Instance.userController.Inventory.QuantityOfItem(reward.ItemName);
			
			if(collectiblesQty == 0) {
				continue;
			}

			int pointsPerCollectible = SolitaireConfigValues.pointsPerCollectible;
			tokensDeposited += collectiblesQty * pointsPerCollectible;

			BingoPop.Instance.userController.Inventory.Transaction(reward.ItemName, -collectiblesQty, name, "redeem_collectibles");
		}
		
		BingoPop.Instance.userController.Inventory.Transaction(currency, tokensDeposited, name, "redeem_collectibles");
	}

	/// <summary>
	/// Returns the rewards on the current mountain sorted by tier, in a new list; rewards itself
	/// keeps its order.
	/// </summary>
	public List<CollectionRewardData> GetMountainRewards()
	{
		int mountain = GetCurrentMountainTier().mountain;
		List<CollectionRewardData> mountainRewards = new List<CollectionRewardData>();
		
		foreach(CollectionRewardData reward in rewards)
		{
			if(reward.mountain == mountain)
				mountainRewards.Add(reward);
		}
	
		mountainRewards.Sort((CollectionRewardData x, CollectionRewardData y) => {return x.tier.CompareTo(y.tier);});
		return mountainRewards;
	}

	public bool IsCollectionComplete () {
		int tokenQty = BingoPop.Instance.userController.Inventory.QuantityOfItem(currency);
		
		if(tokenQty >= GetTotalPointsForCollection()) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// The total is the scaled requirement of the highest tier on the highest mountain. It is
	/// cached after the first call, but a zero result is recomputed because the cache test is
	/// greater than zero.
	/// </summary>
	public int GetTotalPointsForCollection () {
		if(this.cachedPointsForCollection > 0) {
			return this.cachedPointsForCollection;
		}
		CollectionRewardData highestMountainTier = null;
		foreach(CollectionRewardData reward in this.rewards) {
			if(highestMountainTier == null || highestMountainTier.mountain < reward.mountain || (highestMountainTier.mountain == reward.mountain && highestMountainTier.tier < reward.tier )) {
				highestMountainTier = reward;
			}
		}
		cachedPointsForCollection = highestMountainTier.GetScaledAmountRequired(this);
		return cachedPointsForCollection;
	}

	/// <summary>
	/// Returns null when no reward belongs to that mountain.
	/// </summary>
	public CollectionRewardData GetFinalMountainTier(int mountainNumber)
	{	
		int mountain = mountainNumber;
		CollectionRewardData lastTier = null;

		foreach(CollectionRewardData reward in rewards)
		{
			if(reward.mountain != mountain)
				continue;
			
			if(lastTier == null || reward.tier > lastTier.tier)
				lastTier = reward;
		}

		return lastTier;
	}

	/// <summary>
	/// Returns the first tier, in list order, whose requirement is not yet reached, or the last
	/// reward if all are reached. Example: requirements 100, 200 and 300 with 150 held give the 200
	/// tier.
	/// </summary>
	public CollectionRewardData GetCurrentMountainTier()
	{	
		int tokenQty = BingoPop.Instance.userController.Inventory.QuantityOfItem(currency);
		CollectionRewardData mountainTier = null;

		foreach(CollectionRewardData reward in rewards)
		{
			mountainTier = reward;
			if(tokenQty < reward.GetScaledAmountRequired(this))
				break;
		}

		return mountainTier;
	}

	/// <summary>
	/// Treats mountains as numbered from zero, with the last reward on the highest mountain.
	/// </summary>
	public int NumberOfMountains() {
		return this.rewards[this.rewards.Count - 1].mountain + 1;
	}

	/// <summary>
	/// Divides the currency held by the last reward's scaled requirement, so the result can exceed
	/// 1.
	/// </summary>
	public float OverallProgress(){
		float collectibleQty = BingoPop.Instance.userController.Inventory.QuantityOfItem(currency);
		float rewardProgress = collectibleQty / this.rewards[this.rewards.Count - 1].GetScaledAmountRequired(this);
		return rewardProgress;
	}
	
	/// <summary>
	/// Averages progress over the current mountain's tiers after subtracting the previous
	/// mountain's final requirement. Example: tiers at 100 and 200 with 150 held. The first tier
	/// scores 1, leaving 50 of a 100 span for the second, which scores 0.5. The average is 0.75.
	/// </summary>
	public float MountainProgress()
	{	
		float collectibleQty = BingoPop.Instance.userController.Inventory.QuantityOfItem(currency);
		int mountainNumber = GetCurrentMountainTier().mountain;

		float mountainProgress = 0;

		int lastMountainTierRequired = 0;
		if(mountainNumber > 0){
			lastMountainTierRequired = GetFinalMountainTier(mountainNumber - 1).GetScaledAmountRequired(this);
			collectibleQty -= lastMountainTierRequired;
		}

		List<CollectionRewardData> mountainRewards = GetMountainRewards();

		for(int i = 0; i < mountainRewards.Count; i++)
		{
			int requirement =  mountainRewards[i].GetScaledAmountRequired(this) - lastMountainTierRequired;
			
			if(collectibleQty > requirement){
				mountainProgress++;
			} else if(collectibleQty > 0) {
				mountainProgress += collectibleQty / requirement;
			}

			lastMountainTierRequired = mountainRewards[i].GetScaledAmountRequired(this);
			collectibleQty -= requirement;
		}	
		
		mountainProgress /= mountainRewards.Count;
		return mountainProgress;	
	}

	/// <summary>
	/// Adds the points the held collectibles would convert to onto the currency. The sum must be
	/// strictly greater than the current tier's requirement, and a missing reward group gives
	/// false.
	/// </summary>
	public bool HasEnoughPointsForNextTier()
	{
		RewardGroupData rewardGroup = GetRewardGroup();
		if(rewardGroup == null)
			return false;

		float tokenQty = BingoPop.Instance.userController.Inventory.QuantityOfItem(currency);
		float pointsFromCurrentCollectibles = 0;
		
		foreach(RewardData reward in rewardGroup.Rewards) {
			int collectiblesQty = BingoPop.Instance.userController.Inventory.QuantityOfItem(reward.ItemName);
			
			if(collectiblesQty == 0) {
				continue;
			}

			int pointsPerCollectible = SolitaireConfigValues.pointsPerCollectible;
			pointsFromCurrentCollectibles += collectiblesQty * pointsPerCollectible;
		}
		
		float pointsAmount = tokenQty + pointsFromCurrentCollectibles;
		return GetCurrentMountainTier().GetScaledAmountRequired(this) < pointsAmount;	
	}
							
	/// <summary>
	/// The window includes the whole second of end: it runs until one second after end.
	/// </summary>
	public bool IsActiveByTime() {
		DateTime utcnow = BingoPop.Instance.time.UtcNow();
		return utcnow >= this.start && utcnow < this.end.AddSeconds(1);
	}
	
	/// <summary>
	/// A reached tier is granted only while its tier item's quantity is zero. Sequential groups
	/// give one reward and other groups give all their rewards. scaleFactor applies only when the
	/// tier allows scaling and the reward is scalable. Windows are shown after the loop, with
	/// onComplete passed on.
	/// </summary>
	public void RedeemPrizes(Action onComplete = null) {
		int points = BingoPop.Instance.userController.Inventory.QuantityOfItem(currency);
		RewardWindowQueue rewardWindows = new RewardWindowQueue();

		foreach(CollectionRewardData cTR in rewards) {
			
			if(points < cTR.GetScaledAmountRequired(this)) {
				continue;
			}
			
			string itemName = RewardItemName(cTR.mountain, cTR.tier);
			
			if(BingoPop.Instance.userController.Inventory.QuantityOfItem(itemName) == 0) {
				RewardGroupData rewardGroup = BingoPop.Instance.userController.rewardGroups.GetRewardGroup(cTR.rewardGroupName);

				if(cTR.isSequential) {
					RewardData reward = rewardGroup.GetSequentialReward(true);
					
					int scaleFactor = 1;
					if(cTR.giveScaledReward == true && reward.isScalable()) {
						scaleFactor = this.scaleFactor;
					}
					
					rewardWindows.AddReward(reward, this.name, itemName, scaleFactor);
					rewardWindows.AddTierReward(itemName, name);
				} else {
					foreach(RewardData nRwrd in rewardGroup.Rewards) {
						int scaleFactor = 1;
						if(cTR.giveScaledReward == true && nRwrd.isScalable()) {
							scaleFactor = this.scaleFactor;
						}
						
						rewardWindows.AddReward(nRwrd, this.name, itemName, scaleFactor);
						rewardWindows.AddTierReward(itemName, name);
					}
				}
			}
		}
		rewardWindows.ShowNext(onComplete);
	}

	/// <summary>
	/// An empty bundle name logs an error and reports the packages as not downloaded.
	/// </summary>
	public bool ArePackagesDownloaded() {
		
		if(String.IsNullOrEmpty (this.bundle)) {
			VelrilixDebug.LogError("ArePackagesDownloaded: Error bundle name is empty!");
			return false;
		}
		
		return BingoPop.Instance.assetController.IsBundleDownloaded(this.bundle);
	}

	public void DownloadPackages() {
		BingoPop.Instance.assetController.DownloadAssetBundle(this.bundle);
	}
}
