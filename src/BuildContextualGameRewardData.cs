/*
 * Builds reward bundles, each pairing a context and label with a list of item, type and quantity
 * elements. The static builders walk reward groups and roll how many times each reward fires. They
 * drop unmerged postcard pieces when these should not be given, and wrap each remaining roll in
 * its own one-element bundle. Clone copies a bundle and clones every element, so the copy can
 * change on its own, and CreateMultipliedClone relies on this to scale quantities. Elements also
 * map themselves to an icon path and, by context, to a cell placement weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ContextualGameRewardData
{
	public RewardConstants.Context context;
	public string label;
	public List<ContextualGameRewardDataElement> bundle;
	public bool cellExclusive;
    public bool isThreeMoreCalls;
	
	public bool hiddenObjectVisualized{get; set;}

	/// <summary>
	/// Leaves bundle null, so use NewRewardBundle when elements will be added.
	/// </summary>
	public ContextualGameRewardData(RewardConstants.Context context = RewardConstants.Context.None, string label = "") {
		this.context = context;
		this.label = label;
	}
	
	public static ContextualGameRewardData NewRewardBundle(RewardConstants.Context context = RewardConstants.Context.None, string label = "") {		
		return new ContextualGameRewardData(context, label) {
			bundle = new List<ContextualGameRewardDataElement>()
		};
	}			
	
	public override string ToString() {
		string desc = "<ContextualGameRewardData  context: " + context + ", label: " + label + ">\n" ;
		foreach(ContextualGameRewardDataElement element in bundle) {
			desc += "<ContextualGameRewardDataElement type: " + element.type + ", item: " + element.item + ", quantity " + element.quantity + ">\n";
		}
		return desc;
	}
	

    /// <summary>
    /// Deep copy: each element is cloned, so changing the copy's quantities leaves this bundle
    /// unchanged. A null bundle stays null in the copy.
    /// </summary>
    public ContextualGameRewardData Clone()
    {
        ContextualGameRewardData contextCopy = new ContextualGameRewardData(context, label);
        contextCopy.cellExclusive = cellExclusive;
        contextCopy.isThreeMoreCalls = isThreeMoreCalls;
        contextCopy.hiddenObjectVisualized = hiddenObjectVisualized;
        if (bundle != null)
        {
            contextCopy.bundle = new List<ContextualGameRewardDataElement>();
            foreach (ContextualGameRewardDataElement element in bundle)
            {
                contextCopy.bundle.Add(element.Clone());
            }
        }
        return contextCopy;
    }

    /// <summary>
    /// Scales every element quantity of a deep copy. For example, quantity 50 with timesToMultiply
    /// 3 gives 150 in the copy, while this bundle keeps 50.
    /// </summary>
    public ContextualGameRewardData CreateMultipliedClone(int timesToMultiply)
    {
        ContextualGameRewardData clone = this.Clone();
        if (clone.bundle != null)
        {
            foreach (var element in clone.bundle)
            {
                element.quantity *= timesToMultiply;
            }
        }
        return clone;
    }
    
    /// <summary>
    /// Joins the results of the per-group overload in group order.
    /// </summary>
    public static List<ContextualGameRewardData> BuildContextualGameRewardData(StageData stage, List<RewardGroupData> rewardGroups, RewardConstants.Context context, string rewardType = "inventory") {
        List<ContextualGameRewardData> rewards = new List<ContextualGameRewardData>();

        foreach (var rewardGroup in rewardGroups) {
            rewards.AddRange(ContextualGameRewardData.BuildContextualGameRewardData(stage, rewardGroup, context, rewardType));
        }
        
        return rewards;
    }

    public static List<ContextualGameRewardData> BuildContextualGameRewardData(StageData stage, RewardGroupData rewardGroup, RewardConstants.Context context, string rewardType)
    {
        List<ContextualGameRewardData> rewards = new List<ContextualGameRewardData>();

		// Postcard state is read once per call, before any rolls, so every roll in this group sees
		// the same inventory.
		string unMergedPostcardItemName = ItemConstants.Postcard.Unmerged(stage.stageRef);
		string mergedPostcardItemName = ItemConstants.Postcard.Complete(stage.stageRef);
		int postcardsRequiredPerMergedPostcard = stage.postcardRewards.Count;
		// The user counts as holding the merged postcard when the merged item's quantity reaches
		// the number of postcard rewards the stage defines.
		bool userHasMergedPostcard = (BingoPop.Instance.userController.Inventory.QuantityOfItem(mergedPostcardItemName) >= postcardsRequiredPerMergedPostcard);
		bool stageHasPostcards = stage.ShouldShowPostcards();
		
        foreach(RewardData currentReward in rewardGroup.Rewards)
        {
			// The int overload of Random.Range excludes the upper bound, hence the + 1. With min 1
			// and max 3 this yields 1, 2 or 3 rolls.
			int count = UnityEngine.Random.Range(currentReward.NumRewardsMin, currentReward.NumRewardsMax + 1);		
            for (int i = 0; i < count; i++)
            {
				// Don't give unmerged postcard pieces if the user already has the merged postcard for this stage
				// or the stage doesn't show postcards
				if (currentReward.ItemName == unMergedPostcardItemName
					&& (userHasMergedPostcard || !stageHasPostcards)) {
					continue;
				}
				
                // Each roll becomes its own bundle rather than being added to a shared one.
                ContextualGameRewardData data = BuildAContextualGameRewardData(stage, currentReward, context, rewardType);
                rewards.Add(data);
            }
        }

        return rewards;
    }

	/// <summary>
	/// Wraps one reward in a bundle with an empty label. GetQuantity is evaluated separately for
	/// each roll.
	/// </summary>
	public static ContextualGameRewardData BuildAContextualGameRewardData(StageData stage, RewardData reward, RewardConstants.Context context, string rewardType)
	{
        ContextualGameRewardData data = NewRewardBundle(context, string.Empty);
        data.bundle.Add(new ContextualGameRewardDataElement(context, rewardType, reward.ItemName, reward.GetQuantity()));
        return data;
	}
}

public class ContextualGameRewardDataElement
{
	private const string IconPath = "Sprites/Icons/";
	public RewardConstants.Context context;
	public string type;
	public string item;
	public int quantity;
	public bool cellExclusive;
    public bool isThreeMoreCalls;
	/// <summary>
	/// Defaults to Quantity. Only the copy constructor and Clone carry another value across.
	/// </summary>
	public RewardQuantityType quantityType = RewardQuantityType.Quantity;
	public enum RewardQuantityType
	{
		Quantity,
		KeepLargest
	}

    /// <summary>
    /// Copies every field, unlike the four-argument constructor, which leaves the flags false and
    /// quantityType at Quantity.
    /// </summary>
    public ContextualGameRewardDataElement(ContextualGameRewardDataElement copyRewardDataElement)
    {
        context = copyRewardDataElement.context;
        type = copyRewardDataElement.type;
        item = copyRewardDataElement.item;
        quantity = copyRewardDataElement.quantity;
        cellExclusive = copyRewardDataElement.cellExclusive;
        isThreeMoreCalls = copyRewardDataElement.isThreeMoreCalls;
        quantityType = copyRewardDataElement.quantityType;
    }

    public ContextualGameRewardDataElement(RewardConstants.Context rewardContext, string typeString, string itemString, int amount)
    {
        context = rewardContext;
        type = typeString;
        item = itemString;
        quantity = amount;
    }
	
	public ContextualGameRewardDataElement Clone()
	{
		return new ContextualGameRewardDataElement(context, type, item, quantity)
		{
			cellExclusive = cellExclusive,
			isThreeMoreCalls = isThreeMoreCalls,
			quantityType = quantityType
		};
	}
	
	/// <summary>
	/// Power-ups resolve through the catalogue item's image entry, and a power-up missing from the
	/// catalogue gives null. Otherwise only cash, tokens and xp have fixed icons, and any other
	/// item returns null.
	/// </summary>
	public string RewardIconPath()
	{
		if(BingoPop.Instance.itemCatalogue.GetTypeForItem(item) == "powerup")
		{
			Item powerUp = BingoPop.Instance.itemCatalogue.GetItem(item);
			if(powerUp != null)
				return "Sprites/Icons/PowerUps/" + powerUp["image"].ToString();
			else
				return null;
		}

		switch(item)
		{
			case "cash":
				return "Sprites/Icons/iconCash";
			case "tokens":
				return "Sprites/Icons/iconTokens";
			case "xp":
				return "Sprites/Icons/iconXP";
			default:
				return null;
		}
	}

	/// <summary>
	/// Returns null for any context other than collectible, hidden object and reward tile.
	/// </summary>
	public float? GetCellPlacementValue()
	{
		float? placementValue = null;
		switch(context)
		{
			case RewardConstants.Context.Collectible:
			{
				placementValue = CardCellData.CellPlacementWeight.COLLECTION;
				break;
			}
			case RewardConstants.Context.HiddenObject:
			{
				placementValue = CardCellData.CellPlacementWeight.HIDDEN_OBJECT;
				break;
			}
			case RewardConstants.Context.RewardTile:
			{
				// Compares against the unmerged postcard of the current stage, so a reward tile
				// holding another stage's piece gets the plain reward weight.
				if(item == ItemConstants.Postcard.Unmerged(GameController.CurrentStage().stageRef))
				{
					placementValue = CardCellData.CellPlacementWeight.PUZZLE;
				}
				else
				{
					placementValue = CardCellData.CellPlacementWeight.REWARD;
				}
				break;
			}
		}

		return placementValue;
	}
}
