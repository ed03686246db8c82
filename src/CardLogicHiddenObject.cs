/// <summary>
/// Runs the hidden-object card, where bingo comes from finding a set number of hidden objects
/// instead of completing lines. When the card is prepared it picks objects by per-card chance and
/// then by rarity weight, adds thieves and distributor tiles, places them all, and marks every
/// other cell as empty. Each added reward that matches a hidden-object type is stored in the card's
/// foundObjects list. A bingo is called once the card's ValidFoundObjectCount reaches
/// hiddenObjectsRequired, and from then on cell clicks are ignored.
/// </summary>
public class CardLogicHiddenObject : CardLogic
{
    public override void PrepareRewardTiles(CardData card)
    {
        StageData stageData = GameController.CurrentStage();
        ModeData modeData = stageData.Mode();

        // Resetting foundObjects here gives each new card an empty found list, which AddFoundItem
        // and GetLatestFoundItem depend on.
        card.foundObjects = new System.Collections.Generic.List<ContextualGameRewardData>();

        int objectsToSpawn = modeData.hiddenObjectsPerCard;
        // Only objects with no finder item count toward the rarity total, because only those can
        // come from the weighted fill below.
        float rarityTotal = 0;
        foreach(ModeHiddenObjectData data in modeData.hiddenObjects)
        {
            if (string.IsNullOrEmpty(data.finderItem))
                rarityTotal += data.rarity;
        }

        System.Collections.Generic.List<ContextualGameRewardData> rewards = new System.Collections.Generic.List<ContextualGameRewardData>();
        // First pass: each object gets its own roll. Objects the mode has a finder for use
        // chancePerCardWithFinder, and the rest use chancePerCard. A chance of 0.3 adds the object
        // when the roll in 0..1 is 0.3 or less.
        foreach (ModeHiddenObjectData data in modeData.hiddenObjects)
        {
            if (GameController.CurrentStage().Mode().HasFinderForHiddenObject(data.type) && data.chancePerCardWithFinder > 0)
            {
                if (data.chancePerCardWithFinder >= UnityEngine.Random.Range(0f, 1f))
                {
                    rewards.Add(data.GetRewardData());
                }
            }
            else if (data.chancePerCard > 0 && data.chancePerCard >= UnityEngine.Random.Range(0f, 1f))
            {
                rewards.Add(data.GetRewardData());
            }
        }

        // Second pass: tops up the list to hiddenObjectsPerCard, adding at most one object per
        // iteration. It stops early if the first pass already filled it.
        for (int i = 0; i < objectsToSpawn; i++)
        {
            if (rewards.Count >= objectsToSpawn)
                break;
            // Weighted pick: with rarities 1 and 3 the total is 4, and a roll of 2.5 passes the
            // first range end (1) and lands under the second (4), so the second object is chosen.
            // If the total is zero, nothing is added.
            float rand = UnityEngine.Random.Range(0f, rarityTotal);
            float currentRangeStart = 0f;
            foreach (ModeHiddenObjectData data in modeData.hiddenObjects)
            {
                if (!string.IsNullOrEmpty(data.finderItem))
                {
                    continue;
                }
                currentRangeStart += data.rarity;
                if (rand < currentRangeStart)
                {
                    rewards.Add(data.GetRewardData());
                    break;
                }
            }
        }

        // Thief bundles use the HiddenObject bundle context, so the empty-cell check below treats
        // thief cells as occupied.
        for (int i = 0; i < modeData.thievesPerCard; i++)
        {
            ContextualGameRewardData thievesReward = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.HiddenObject, string.Empty);
            thievesReward.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.HiddenObjectThief, "inventory", string.Empty, 1));
            rewards.Add(thievesReward);
        }

        rewards.AddRange(this.GetDistributorTiles(card));
        this.PlaceRewardTiles(card, rewards);

        // Each cell that ends up with no HiddenObject bundle gets a NoHiddenObject marker of type
        // "empty" with quantity zero.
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

        // The base preparation runs last, so it works on a card that already holds the hidden
        // objects, markers and XP rewards.
        base.PrepareRewardTiles(card);
    }

    public override void AddedReward(object sender, object key)
    {
        CardData card = sender as CardData;
        ContextualGameRewardData reward = card.LatestReward();
        // Only "inventory" elements whose item equals a mode hidden-object type count as finds.
        // Each match adds the whole bundle as a find and rechecks the bingo threshold.
        foreach (ContextualGameRewardDataElement element in reward.bundle)
        {
            if (element.type == "inventory")
            {
                StageData stageData = GameController.CurrentStage();
                ModeData modeData = stageData.Mode();

                foreach (ModeHiddenObjectData data in modeData.hiddenObjects)
                {
                    if (data.type == element.item)
                    {
                        this.AddFoundItem(card, reward);
                        if (card.ValidFoundObjectCount() >= modeData.hiddenObjectsRequired)
                        {
                            this.CallBingo(card.cardIndex, 1, false);
                        }
                    }
                }
            }
        }

        base.AddedReward(sender, key);
    }

    /// <summary>
    /// Fills the first null slot in foundObjects if there is one; otherwise it appends only while
    /// the list is shorter than hiddenObjectsRequired. With 3 required and [a, null] the find goes
    /// to slot 1, and with [a, b, c] it is dropped.
    /// </summary>
    public void AddFoundItem(CardData card, ContextualGameRewardData gameRewardData)
    {
        int i;
        for (i = 0; i < card.foundObjects.Count; i++)
        {
            if (card.foundObjects[i] == null)
            {
                break;
            }
        }

        // i equals Count when no null slot was found.
        if (i < card.foundObjects.Count)
        {
            card.foundObjects[i] = gameRewardData;
        }
        else if (GameController.CurrentStage().Mode().hiddenObjectsRequired > card.foundObjects.Count)
        {
            card.foundObjects.Add(gameRewardData);
        }
    }

    /// <summary>
    /// Returns the highest index holding a non-null find, or -1 when the list is empty or all null.
    /// </summary>
    public int GetLatestFoundItem(CardData card)
    {
        int index = -1;
        for (int i = card.foundObjects.Count - 1; i >= 0; i--)
        {
            if (card.foundObjects[i] != null)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Out-of-range indexes and null slots are ignored. RemoveAt shifts later finds down one index.
    /// </summary>
    public void RemoveFoundItem(CardData card, int index)
    {
        if (index >= 0 && index < card.foundObjects.Count && card.foundObjects[index] != null)
        {
            card.foundObjects.RemoveAt(index);
        }
    }

    public override void OnCellClicked(int cardIndex, int row, int column)
    {
        CardData card = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
        StageData stageData = GameController.CurrentStage();
        ModeData modeData = stageData.Mode();

        // Cells can be clicked only until the required number of objects is found.
        if (card.ValidFoundObjectCount() < modeData.hiddenObjectsRequired)
        {
            base.OnCellClicked(cardIndex, row, column);
        }
    }

    protected override void ActivateInstantBingo(CardData card)
    {
        StageData stageData = GameController.CurrentStage();
        ModeData modeData = stageData.Mode();

        // Example: 3 required and 1 found leaves 2, so two random cells that hold hidden objects
        // are set to Daub. A zero or negative result daubs nothing.
        int bingosRemaining = modeData.hiddenObjectsRequired - card.ValidFoundObjectCount();

        System.Collections.Generic.List<CardCellData> availableCells = new System.Collections.Generic.List<CardCellData>();
        foreach(CardCellData cell in card.AllCells())
        {
            foreach(ContextualGameRewardData reward in cell.AllRewards())
            {
                if (reward.context == RewardConstants.Context.HiddenObject)
                {
                    availableCells.Add(cell);
                    break;
                }
            }
        }

        // If the card holds fewer hidden-object cells than are still needed, the error is logged
        // and only the cells that exist are daubed.
        if (bingosRemaining > availableCells.Count)
        {
            VelrilixDebug.LogError("CardLogicHiddenObject::ActivateInstantBingo: need more hidden objects than were found on the card!");
            bingosRemaining = availableCells.Count;
        }

        // Shuffling first makes the daubed cells a random subset and not the first cells in grid
        // order.
        ListHelper.Shuffle(availableCells);
        for (int i = 0; i < bingosRemaining; i++)
        {
            availableCells[i].state = CardCellData.State.Daub;
        }
    }
}
