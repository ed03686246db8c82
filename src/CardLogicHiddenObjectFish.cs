/// <summary>
/// Fills a fishing card with fish chosen from reward groups picked by the current bait type. Each
/// fish tile carries a random roll that sets both its fish quantity and a cash perk between the
/// fish's reward limits. The empty-cell marking and daub XP follow the parent class, but both this
/// preparation and reward handling end in the HandleBasic methods and not in the parent's
/// overrides. Every HiddenObject-context inventory element counts as a find toward the bingo
/// threshold.
/// </summary>
public class CardLogicHiddenObjectFish : CardLogicHiddenObject
{
    public override void PrepareRewardTiles(CardData card)
    {
        StageData stageData = GameController.CurrentStage();
        ModeData modeData = stageData.Mode();

        card.foundObjects = new System.Collections.Generic.List<ContextualGameRewardData>();
        int objectsToSpawn = modeData.hiddenObjectsPerCard;

        System.Collections.Generic.List<ContextualGameRewardData> rewards = new System.Collections.Generic.List<ContextualGameRewardData>();
        GameDataGoneFishing gameData = (GameDataGoneFishing) Singleton<BingoPop>.Instance.gameController.data;
        // The bait type in the game data chooses which top-level reward group fish are drawn from.
        string rewardGroupName = stageData.goneFishinStageData.GetRewardGroup(gameData.baitType);

        for (int i = 0; i < objectsToSpawn; i++)
        {
            // Two-step draw: a random entry from the bait's group names a rarity group, and a
            // random entry from that group is the fish.
            RewardGroupData rewardCategory = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(rewardGroupName);
            RewardData rewardInCategory = rewardCategory.GetRandomReward();

            RewardGroupData fishRarity = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(rewardInCategory.ItemName);
            RewardData fish = fishRarity.GetRandomReward();

            // Each fish's inventory quantity is recorded the first time it appears in this game,
            // and later draws of the same fish leave the stored value unchanged. Draws that return
            // no fish add no tile.
            if (fish != null && !gameData.previousFishQuantities.ContainsKey(fish.ItemName))
            {
                gameData.previousFishQuantities.Add(fish.ItemName, Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(fish.ItemName));
            }

            if (fish != null)
            {
                ContextualGameRewardData reward = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.HiddenObject, fish.ItemName);

                // Range with int arguments excludes the maximum, so the roll is 1 to 999. The roll
                // becomes the fish element's quantity, and KeepLargest is set on that element.
                int lerpPercent = UnityEngine.Random.Range(1, 1000);
                ContextualGameRewardDataElement itemReward = new ContextualGameRewardDataElement(RewardConstants.Context.HiddenObject, "inventory", fish.ItemName, lerpPercent);
                itemReward.quantityType = ContextualGameRewardDataElement.RewardQuantityType.KeepLargest;
                reward.bundle.Add(itemReward);

                rewards.Add(reward);

                // Cash scales with the same roll: with limits 100 and 200 and a roll of 500, Lerp
                // gives 150. The int cast truncates any fraction.
                int cashReward = (int) UnityEngine.Mathf.Lerp(fish.NumRewardsMin, fish.NumRewardsMax, lerpPercent / 1000f);
                ContextualGameRewardDataElement cashElement = new ContextualGameRewardDataElement(RewardConstants.Context.HiddenObjectPerk, "inventory", "cash", cashReward);
                reward.bundle.Add(cashElement);
            }
        }

        rewards.AddRange(this.GetDistributorTiles(card));
        this.PlaceRewardTiles(card, rewards);

        foreach (CardCellData cell in card.AllCells())
        {
            bool hasHiddenObjectReward = false;
            foreach (ContextualGameRewardData reward in cell.AllRewards())
            {
                if (reward.context == RewardConstants.Context.HiddenObject)
                {
                    hasHiddenObjectReward = true;
                    break;
                }
            }

            if (!hasHiddenObjectReward)
            {
                ContextualGameRewardData reward = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.NoHiddenObject, string.Empty);
                reward.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.NoHiddenObject, "empty", string.Empty, 0));
                cell.AddReward(reward, false);
            }
        }

        this.AddDaubXpRewards(card, 1);

        // Calling the parent's PrepareRewardTiles here would also run its chance- and rarity-based
        // spawning, so the basic preparation is called directly.
        this.HandleBasicPrepareRewardTiles(card);
    }

    public override void AddedReward(object sender, object key)
    {
        CardData card = sender as CardData;
        ContextualGameRewardData reward = card.LatestReward();
        foreach (ContextualGameRewardDataElement element in reward.bundle)
        {
            if (element.type == "inventory")
            {
                StageData stageData = GameController.CurrentStage();
                ModeData modeData = stageData.Mode();

                // Any HiddenObject-context element counts as a find, whatever its item. The cash
                // element uses HiddenObjectPerk, so each fish bundle adds one find.
                if (element.context == RewardConstants.Context.HiddenObject)
                {
                    this.AddFoundItem(card, reward);
                    if (card.ValidFoundObjectCount() >= modeData.hiddenObjectsRequired)
                    {
                        this.CallBingo(card.cardIndex, 1, false);
                    }
                }
            }
        }

        this.HandleBasicAddedReward(sender, key);
    }
}
