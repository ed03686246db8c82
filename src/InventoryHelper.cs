/*
 * Static lookups that turn an inventory key into a display name or sprite path, and reward lists
 * into grant totals. Keys containing "dauber" go to the dauber controller, and card backs read the
 * catalogue's "image_name" trait. Currency keys use fixed strings, and any other key is matched
 * against each power-up's InventoryKey, giving an empty string when nothing matches. Daily bonus
 * rewards are summed per key, skipping items already at their maximum held quantity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InventoryHelper{

	/// <summary>
	/// Quantity picks the singular for 0 or 1 and the plural above that, so "coins" with quantitiy
	/// 3 gives the BP#Coins text. "coins" and "cash" share a branch, and scratch card names are
	/// plain strings.
	/// </summary>
	public static string GetInventoryNameFromObtainableName(string obtainableName, int quantitiy = 1){

		if (obtainableName.Contains("dauber")){
			return "dauber";
		}

		var bingoPop = Singleton<BingoPop>.Instance;
		switch (obtainableName)
		{
			case "tokens":
                return LM.Text(quantitiy <= 1 ? "BP#Cherry" : "BP#Cherries");
			case "coins":
            case "cash":
				return LM.Text(quantitiy <= 1 ? "BP#Coin" : "BP#Coins");
			case "bingo_scratcher":
				return (quantitiy <= 1 ? "scratch card" : "scratch cards");
			default:
				var powerUps = bingoPop.itemCatalogue.PowerUpsIncludingZeroQuantity();
				foreach(PowerUpData powerUp in powerUps){
					if(powerUp.InventoryKey() == obtainableName) return powerUp.Name(true);
				}
				return string.Empty;
		}
	}

	public static string GetIconPath(string itemName, string imageType = ""){
		if (itemName.Contains("dauber")){
			return  Singleton<BingoPop>.Instance.dauberController.GetStyleByName(itemName).sprite;
		}

		// Plain concatenation, so "extra_daub" with imageType "_small" becomes
		// "Sprites/Icons/iconextra_daub_small".
		string icon = "Sprites/Icons/icon" + itemName + imageType;
		return icon;
	}



	public static string GetInventoryItemSpritePath(string obtainableName){
		if(obtainableName.Contains("dauber")){
			return Singleton<BingoPop>.Instance.dauberController.GetStyleByName(obtainableName).sprite;
		}

		// A card back missing from the catalogue only logs a warning, then falls through to the
		// switch and the power-up search below.
		if (obtainableName.Contains("cardback")){
			Item cardback = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(obtainableName);
			if(cardback != null) return cardback["image_name"].ToString();
			VelrilixDebug.LogWarning("Warning: Could not find image for card back!");
		}

		switch (obtainableName)
		{
			case "tokens": return "Assets/Bundles/Auto/Sprites/Global/Currency/Cherry.png";
			case "cash": return "Assets/Bundles/Auto/Sprites/Global/Currency/Coin.png";
			case "dailybonus": return "Assets/Bundles/Auto/Sprites/Global/Currency/DailyBonusIcon.png";
			case "bingo_scratcher": return "Assets/Bundles/Auto/Sprites/Global/Currency/iconbingo_scratcher.png";
			default:
				var powerUps = Singleton<BingoPop>.Instance.itemCatalogue.PowerUpsIncludingZeroQuantity();
				foreach(PowerUpData powerUp in powerUps){
					if(powerUp.InventoryKey() == obtainableName) return powerUp.Image();
				}
				return string.Empty;
		}
	}

    /// <summary>
    /// Flattens the group into key/quantity pairs so both overloads share the same filtering and
    /// summing.
    /// </summary>
    public static Dictionary<string, int> GetDailyBonusTransactionsForRewards(RewardGroupData rewardGroup)
    {
        List<KeyValuePair<string, int>> rewards = new List<KeyValuePair<string, int>>();
        foreach (RewardData rd in rewardGroup.Rewards)
        {
            rewards.Add(new KeyValuePair<string, int>(rd.ItemName, rd.GetQuantity()));
        }

        return GetDailyBonusTransactionsForRewards(rewards);
    }

	public static Dictionary<string, int> GetDailyBonusTransactionsForRewards(List<KeyValuePair<string, int>> rewards)
	{
		var itemCatalogue = Singleton<BingoPop>.Instance.itemCatalogue;
		var transactions = new Dictionary<string, int>();
		for (var i = 0; i < rewards.Count; i++){

			DailyBonusItem dailyBonusItem = new DailyBonusItem(itemCatalogue.GetItem(rewards[i].Key));
			bool reward = true;

			if (dailyBonusItem != null){
				int currentQuantity = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(dailyBonusItem.Name);
				// Rewards for items already at or above MaximumQty are dropped entirely, not
				// trimmed to fit the remaining room.
				if (currentQuantity >= dailyBonusItem.MaximumQty) {
					reward = false;
				}
			}

			if(reward){
				// Repeated keys accumulate, so ("tokens",5) and ("tokens",3) yield one entry of 8.
				if(transactions.ContainsKey(rewards[i].Key) == false){
					transactions.Add(rewards[i].Key, 0);
				}	
				transactions[rewards[i].Key] += rewards[i].Value;
			}
		}
		return transactions;
	}

	public static float GetFishDistributionWeight(string fishName){
		// The weight grows linearly with the held quantity and saturates, so 250 gives 0.25 and
		// 1500 gives 1.
		float quantity = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(fishName);
		//Cap at 1000
		return Mathf.Clamp01(quantity / 1000.0f);
	}
}
