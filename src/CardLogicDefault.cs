/// <summary>
/// Sets up and runs a standard card that allows a single bingo. After the base setup it gives each
/// daubable cell an XP reward and adds postcard tiles while the player still lacks completed
/// postcards. It can skip bingo validation when a debug flag is set, and plays the stage's daub
/// sound on player daubs.
/// </summary>
public class CardLogicDefault : CardLogic
{
    public override void PrepareCard(int cardIndex, int[,] cardNumbers)
    {
        base.PrepareCard(cardIndex, cardNumbers);
        CardData card = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
        // Runs after base.PrepareCard so this limit of one bingo replaces whatever the base set
        // for this card.
        card.maxBingos = 1;
    }

    public override System.Collections.Generic.List<BingoValidator.BingoData> ValidateBingo(int cardIndex)
    {
        // With the debug flag on, the method returns a list holding one default BingoData, so any
        // call counts as exactly one bingo without checking the card's cells.
        if (VelrilixEnvironment<BingoEnvironment>.Instance.DebugNoValidation)
        {
            return new System.Collections.Generic.List<BingoValidator.BingoData>{ new BingoValidator.BingoData() };
        }
        return base.ValidateBingo(cardIndex);
    }

    public override void PrepareRewardTiles(CardData card)
    {
        base.PrepareRewardTiles(card);
        // Integer division finds the middle cell: five rows give row 2, and four rows give row 2
        // as well.
        int centerRow = this.modeData.numberOfRows / 2;
        int centerColumn = this.modeData.numberOfColumns / 2;
        foreach (CardCellData cell in card.AllCells())
        {
            if (this.stageData.baseDaubXpReward > 0)
            {
                // When the mode gives a free centre daub, only the centre cell is skipped; every
                // other cell gets the XP bundle, and no cell gets one when baseDaubXpReward is
                // zero or less.
                if (!this.modeData.freeCenterDaub || ((cell.row != centerRow) || (cell.column != centerColumn)))
                {
                    ContextualGameRewardData reward = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.Daub, string.Empty);
                    reward.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.Daub, "inventory", "xp", this.stageData.baseDaubXpReward));
                    cell.AddReward(reward);
                }
            }
        }

        System.Collections.Generic.List<ContextualGameRewardData> rewards = this.GetDistributorTiles(card);

        // Postcard tiles are added only while fewer completed postcards are owned than the stage
        // has postcard rewards, and only if the stage allows postcards; postcardsToSpawn sets how
        // many are added.
        int numberOfPostcardsOwned = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(this.stageData.stageRef));
        if (numberOfPostcardsOwned < this.stageData.postcardRewards.Count && this.stageData.ShouldShowPostcards())
        {
            for (int i = 0; i < this.stageData.postcardsToSpawn; i++)
            {
                ContextualGameRewardData postcardTileReward = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.RewardTile, string.Empty);
                postcardTileReward.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.RewardTile, "inventory", ItemConstants.Postcard.Unmerged(this.stageData.stageRef), 1));
                rewards.Add(postcardTileReward);
            }
        }

        // PlaceRewardTiles is skipped when there are neither distributor tiles nor postcards.
        if (rewards.Count > 0)
        {
            this.PlaceRewardTiles(card, rewards, false);
        }
    }

    protected override void RewardDaub(CardCellView cellView, CardCellData.State state)
    {
        base.RewardDaub(cellView, state);

        // Free daubs make no sound, and neither does a mode that hides daubs; the clip loads
        // asynchronously and plays only if loading succeeds.
        if (GameController.CurrentStage().Mode().showDaubs && (state != CardCellData.State.FreeDaub))
        {
            ResourceHelper.LoadAudioClip(GameController.CurrentStage().GetDaubSound(), (success, audioClip) =>
            {
                if (success)
                {
                    Singleton<BingoPop>.Instance.audioManager.PlaySound(audioClip, "sound_effects");
                }
            }, false);
        }
    }
}
