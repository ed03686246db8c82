/// <summary>
/// Fills a hidden-object card with items drawn in two steps from the stage's hidden-object reward
/// group. Each item may carry every reward of an extra group named in its catalogue entry as a
/// perk. Tile placement, empty-cell marking and daub XP match the parent class, but both
/// preparation and reward handling finish with the HandleBasic methods. Each HiddenObject-context
/// inventory element counts as a find toward the bingo threshold.
/// </summary>
public class CardLogicHiddenObjectNew : CardLogicHiddenObject
{
    public override void PrepareRewardTiles(CardData card)
    {
        card.foundObjects = new System.Collections.Generic.List<ContextualGameRewardData>();
        // Exactly hiddenObjectsPerCard items are drawn, with no per-card chance or rarity
        // weighting.
        int objectsToSpawn = stageData.Mode().hiddenObjectsPerCard;
        System.Collections.Generic.List<ContextualGameRewardData> rewards = new System.Collections.Generic.List<ContextualGameRewardData>();

        for (int i = 0; i < objectsToSpawn; i++)
        {
            // The stage group yields a category whose item name is itself a reward group name, and
            // a random entry of that group is the hidden object.
            RewardData rewardCategory = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(stageData.hiddenObjectRewardGroup).GetRandomReward();
            RewardData rewardInCategory = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(rewardCategory.ItemName).GetRandomReward();
            ContextualGameRewardData reward = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.HiddenObject, rewardInCategory.ItemName);

            ContextualGameRewardDataElement mainReward = new ContextualGameRewardDataElement(RewardConstants.Context.HiddenObject, "inventory", rewardInCategory.ItemName, 1);
            reward.bundle.Add(mainReward);

            Item itemData = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(rewardInCategory.ItemName);
            // If there are extra items to be rewarded, add them to the same bundle as perks.
            if (itemData.ContainsKeyAndValueNotNull("extra_rewards_group_name"))
            {
                // Every reward in the extra group is added with its own quantity, not one random
                // pick.
                System.Collections.Generic.List<RewardData> extraRewards = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(itemData["extra_rewards_group_name"].ToString()).Rewards;
                foreach (RewardData extraReward in extraRewards)
                {
                    ContextualGameRewardDataElement extraRewardElement = new ContextualGameRewardDataElement(RewardConstants.Context.HiddenObjectPerk, "inventory", extraReward.ItemName, extraReward.GetQuantity());
                    reward.bundle.Add(extraRewardElement);
                }
            }

            rewards.Add(reward);
        }

        // Distributor tiles are placed in the same call as the hidden objects.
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
        // Uses the basic preparation so the parent's rarity-based spawning does not run as well.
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

                // Perk elements use HiddenObjectPerk, so only the main item element of a bundle
                // counts as a find.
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
