/*
 * Runs the high-stakes card, where one card can score up to three bingos, or four if the bet per
 * card reaches the stage's unlock cost. Bingo counts combine validated lines with per-card counts
 * of instant bingos, and daubed cells holding an instant-bingo reward are collected for animation.
 * When the bingo count changes, the per-cell and per-card handlers schedule staggered timers.
 * These swap daub images along the lines, then animate instant-bingo cells, and finally play the
 * bingo sound, card animation and any jackpot animation. Setup adds daub XP, and postcard tiles
 * come from a per-card count in the game data.
 */
using UnityEngine;

/// <summary>
/// Arrays indexed by card index hold four entries, so card indexes must be 0 to 3.
/// </summary>
public class CardLogicHighStakes : CardLogic
{
    /// <summary>
    /// Cancelled in OnNumBingosChanged whenever time remains on it.
    /// </summary>
    BPTimer topBarTimer = new BPTimer();
    /// <summary>
    /// Instant bingos counted per card, added to validated lines in CallBingo and subtracted when
    /// walking bingoData.
    /// </summary>
    int[] numberOfBingosFromInstantBingos = new int[4];
    /// <summary>
    /// Daubed cells holding an instant-bingo reward, per card, to be animated after the line
    /// animations.
    /// </summary>
    System.Collections.Generic.List<CardCellView>[] instantBingoCells = new System.Collections.Generic.List<CardCellView>[] { 
        new System.Collections.Generic.List<CardCellView>(), 
        new System.Collections.Generic.List<CardCellView>(), 
        new System.Collections.Generic.List<CardCellView>(), 
        new System.Collections.Generic.List<CardCellView>(),
    };

    /// <summary>
    /// Seconds between successive cell animations.
    /// </summary>
    private const float animationStaggerTime = 0.1f;
    private const float animationDelay = 0.65f;

    /// <summary>
    /// Does not call the base; the bingo count is rebuilt from the validator on every call instead
    /// of being incremented.
    /// </summary>
    public override void CallBingo(int cardIndex, int numBingos, bool instantBingo = false)
    {
        CardData card = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
        card.bingoData = this.bingoValidator.GetBingosForCard(cardIndex);

        // Only the card's first bingo registers it as a local winner.
        if (card.numBingos == 0)
        {
            Singleton<BingoPop>.Instance.gameController.logic.AddLocalWinner(cardIndex);
        }

        if (instantBingo)
        {
            numberOfBingosFromInstantBingos[cardIndex]++;
            Singleton<BingoPop>.Instance.gameController.logic.AddLogGoodBingo(cardIndex, this.stageData.bingoRewards, instantBingo);
        }
        // Example: two validated lines plus one instant bingo give three.
        int count = card.bingoData.Count + numberOfBingosFromInstantBingos[cardIndex];
        card.numBingos = count;
        // Reaching exactly four bingos counts one mega bingo in the game logic.
        if (card.numBingos == 4)
        {
            ((GameLogicHighStakes)Singleton<BingoPop>.Instance.gameController.logic).numMegaBingos++;
        }
    }

    public override void PlaceFreeDaubs(CardData card, int freeDaubs)
    {
        base.PlaceFreeDaubs(card, freeDaubs);
        // Checks for bingo straight away, since free daubs can complete lines without a click.
        this.TryBingo(card.cardIndex);
    }

    public override void PrepareCard(int cardIndex, int[,] cardNumbers)
    {
        base.PrepareCard(cardIndex, cardNumbers);
        CardData card = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardIndex);
        GameDataHighStakes gameData = (GameDataHighStakes) Singleton<BingoPop>.Instance.gameController.data;

        // A bet at or above the quadruple unlock cost allows a fourth bingo on this card.
        if (gameData.currentBetPerCard >= this.stageData.highStakesStageData.quadrupleBingoUnlockCost)
        {
            card.maxBingos = 4;
        }
        else
        {
            card.maxBingos = 3;
        }

        int rowForFreeMiddle = modeData.numberOfRows / 2;
        int columnForFreeMiddle = modeData.numberOfColumns / 2;
        foreach (CardCellData cell in card.AllCells())
        {
            if (stageData.baseDaubXpReward > 0)
            {
                // Each cell gets a daub XP bundle, except the centre when the mode daubs it for
                // free. With 5 rows and 5 columns the centre is cell 2,2.
                if (!modeData.freeCenterDaub || cell.row != rowForFreeMiddle || cell.column != columnForFreeMiddle)
                {
                    ContextualGameRewardData reward = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.Daub, string.Empty);

                    // XP is 1 times baseDaubXpReward, rounded to the nearest int; a base of 5
                    // gives 5.
                    float unmodifiedXpValue = 1;
                    float modifiedXpValue = unmodifiedXpValue * this.stageData.baseDaubXpReward;
                    reward.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.Daub, "inventory", "xp", UnityEngine.Mathf.RoundToInt(modifiedXpValue)));

                    cell.AddReward(reward);
                }
            }
        }
    }

    public override RewardGroupData PrepareStageTileRewards(CardData card)
    {
        RewardGroupData prizeGroup = base.PrepareStageTileRewards(card);
        if (prizeGroup == null)
        {
            return null;
        }

        // Iterating backwards keeps RemoveAt from shifting entries not yet checked, so every
        // unmerged postcard for this stage is removed. A null group is returned as is.
        for (int i = prizeGroup.Rewards.Count - 1; i >= 0; i--)
        {
            if (prizeGroup.Rewards[i].ItemName == ItemConstants.Postcard.Unmerged(this.stageData.stageRef))
            {
                prizeGroup.Rewards.RemoveAt(i);
            }
        }

        return prizeGroup;
    }

    public override void PrepareRewardTiles(CardData card)
    {
        base.PrepareRewardTiles(card);

        System.Collections.Generic.List<ContextualGameRewardData> rewards = this.GetDistributorTiles(card);

        // Here we generate the postcard tiles.
        bool showPostcard = true;
        int numberOfPostcardsOwned = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(this.stageData.stageRef));
        // Postcards are shown only while fewer completed postcards are owned than the stage has
        // postcard rewards, and only if the stage allows them.
        if (numberOfPostcardsOwned >= this.stageData.postcardRewards.Count || !this.stageData.ShouldShowPostcards())
        {
            showPostcard = false;
        }
        if (showPostcard)
        {
            GameDataHighStakes gameData = (GameDataHighStakes) Singleton<BingoPop>.Instance.gameController.data;
            // The number of postcard tiles per card comes from the game data, not the stage data.
            for (int i = 0; i < gameData.currentPostcardsPerCard; i++)
            {
                ContextualGameRewardData postcardTileReward = ContextualGameRewardData.NewRewardBundle(RewardConstants.Context.RewardTile, string.Empty);
                postcardTileReward.bundle.Add(new ContextualGameRewardDataElement(RewardConstants.Context.RewardTile, "inventory", ItemConstants.Postcard.Unmerged(this.stageData.stageRef), 1));
                rewards.Add(postcardTileReward);
            }
        }

        if (rewards.Count > 0)
        {
            this.PlaceRewardTiles(card, rewards);
        }
    }

    public override void OnCellStateChanged(CardCellView cellView, CardCellData.State state, System.Action onAnimFinished = null)
    {
        // A daub or free daub on a cell with a game "instant_bingo" element adds its view to this
        // card's list once, stopping at the first match.
        if (state == CardCellData.State.Daub || state == CardCellData.State.FreeDaub)
        {
            bool tooManyBingosRewarded = false;
            foreach (ContextualGameRewardData rewardData in cellView.cellData.AllRewards())
            {
                foreach (ContextualGameRewardDataElement reward in rewardData.bundle)
                {
                    if (reward.type == "game" && reward.item == "instant_bingo")
                    {
                        this.instantBingoCells[cellView.cardIndex].Add(cellView);
                        tooManyBingosRewarded = true;
                        break;
                    }
                }
                if (tooManyBingosRewarded)
                {
                    break;
                }
            }
        }

        // Wraps the caller's callback so that the bingo check runs after the base cell animation,
        // and the caller's callback still runs afterwards.
        System.Action callback = () =>
        {
            if (state == CardCellData.State.Daub || state == CardCellData.State.FreeDaub)
            {
                CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cellView.cardIndex);
                // TryBingo is skipped once the card has reached its bingo limit.
                if (cardData.numBingos < cardData.maxBingos)
                {
                    Singleton<BingoPop>.Instance.gameController.logic.TryBingo(cellView.cardIndex);
                }
            }

            if (onAnimFinished != null)
            {
                onAnimFinished();
            }
        };

        base.OnCellStateChanged(cellView, state, callback);
    }

    protected override void RewardDaub(CardCellView cellView, CardCellData.State state)
    {
        base.RewardDaub(cellView, state);

        // Free daubs make no sound, and neither does a mode that hides daubs.
        if (state != CardCellData.State.FreeDaub && GameController.CurrentStage().Mode().showDaubs)
        {
            ResourceHelper.LoadAudioClip(GameController.CurrentStage().GetDaubSound(), (success, audioClip) =>
            {
                if (success)
                {
                    Singleton<BingoPop>.Instance.audioManager.PlaySound(audioClip, "sound_effects");
                }
            });
        }
    }

    public override void OnNumBingosChanged(CardCellView cellView, int numBingos)
    {
        CardData card = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cellView.cardIndex);
        // Image index is capped at 3; index 4 is left for instant-bingo cells.
        int imageIndex = Mathf.Min(numBingos, 3);
        int bingoIndex = Mathf.Min(numBingos, card.maxBingos);
        // Instant bingos add no bingoData entries, so they are subtracted to get the number of
        // validated lines to walk.
        bingoIndex -= this.numberOfBingosFromInstantBingos[cellView.cardIndex];
        float startTime = 0.0f;
        System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> bingoDaubsAlreadyAnimated = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>>();
        for (int i = 0; i < bingoIndex; i++)
        {
            // The delay grows by one stagger step for every cell in every line, matched or not. A
            // cell that is third in the first line animates after 0.2 s.
            foreach (System.Collections.Generic.KeyValuePair<int, int> b in card.bingoData[i].cellList)
            {
                // A cell shared by several lines animates once, at its first occurrence.
                if (!bingoDaubsAlreadyAnimated.Contains(b) && b.Key == cellView.row && b.Value == cellView.column )
                {
                    bingoDaubsAlreadyAnimated.Add(b);
                    BPTimerController.ScheduleTimer(startTime, delegate ()
                    {
                        CardLogicHighStakes.HandleCellAnimation(cellView, imageIndex, this.stageData, false);
                    }, 0f, "_timer");
                }
                startTime += animationStaggerTime;
            }
        }
    }

    /// <summary>
    /// Plays the daub transform sound and turns the cell's custom dauber to the given image. On the
    /// first call for a cell it loads and parents the prefab, hides the default daub and triggers
    /// "daub"; later calls trigger "bingo".
    /// </summary>
    static void HandleCellAnimation(CardCellView cellView, int imageIndex, StageData stageData, bool isInstantBingo = false)
    {
        ResourceHelper.LoadAudioClip(stageData.GetDaubTransformSoundPath(), (success, audioClip) =>
        {
            if (success)
            {
                Singleton<BingoPop>.Instance.audioManager.PlaySound(stageData.GetDaubTransformSoundPath(), "sound_effects");
            }
        });

        if (cellView.customObject == null)
        {
            ResourceHelper.LoadGameObject("Prefabs/Daubs/" + stageData.customDauberPrefab, (success, gameObj) =>
            {
                cellView.customObject = GameObject.Instantiate(gameObj);
                cellView.customObject.transform.SetParent(cellView.transform, false);
                cellView.HideDaub();
                cellView.customObject.GetComponent<Animator>().SetTrigger("daub");
            });
        }
        else
        {
            cellView.customObject.GetComponent<Animator>().SetTrigger("bingo");
        }

        // Instant-bingo cells always use image 4, whatever index is passed.
        if (isInstantBingo)
        {
            cellView.customObject.GetComponent<SpriteSwapView>().SwapImage(4);
        }
        else
        {
            cellView.customObject.GetComponent<SpriteSwapView>().SwapImage(imageIndex);
        }
    }

    /// <summary>
    /// Chooses the single, double, triple or quadruple bingo sound; any other count plays nothing.
    /// </summary>
    public void PlayBingoSound(int numBingos, int cardIndex)
    {
        switch (numBingos)
        {
            case 1:
                Singleton<BingoPop>.Instance.audioManager.PlaySound(this.stageData.GetGoodBingoSoundPath(cardIndex), "sound_effects");
                break;
            case 2:
                Singleton<BingoPop>.Instance.audioManager.PlaySound(this.stageData.highStakesStageData.GetDoubleBingoSoundPath(cardIndex), "sound_effects");
                break;
            case 3:
                Singleton<BingoPop>.Instance.audioManager.PlaySound(this.stageData.highStakesStageData.GetTripleBingoSoundPath(cardIndex), "sound_effects");
                break;
            case 4:
                Singleton<BingoPop>.Instance.audioManager.PlaySound(this.stageData.highStakesStageData.GetQuadrupleBingoSoundPath(cardIndex), "sound_effects");
                break;
        }
    }

    public override void OnNumBingosChanged(CardView cardView, int numBingos)
    {
        // Card clicks are blocked while the bingo sequence plays.
        cardView.clickBlocker.SetActive(true);
        CardData cardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardView.cardIndex);
        int bingoIndex = Mathf.Min(numBingos, cardData.maxBingos);
        float animationLength = 0;
        // Sums the cells of every validated line to get the length of the staggered line
        // animation.
        for (int i = 0; i < bingoIndex - this.numberOfBingosFromInstantBingos[cardView.cardIndex]; i++)
        {
            animationLength += cardData.bingoData[i].cellList.Count;
        }
        animationLength *= animationStaggerTime;

        // Instant-bingo cell animations start when the line animation ends.
        float currentTime = animationLength;
        animationLength += animationDelay;
        // Example: two lines of five cells and one instant cell give instant animations at 1.0 s,
        // and the sound and card animation at 1.0 + 0.65 + 0.1 = 1.75 s.
        animationLength += (this.instantBingoCells[cardView.cardIndex].Count * animationStaggerTime);

        GameDataHighStakes gameData = (GameDataHighStakes) Singleton<BingoPop>.Instance.gameController.data;
        bool didWinJackpot = false;
        JackpotEventData jackpotEvent = Singleton<BingoPop>.Instance.userController.jackpotEvents.GetJackpotEventDataByStageKey(this.stageData.stageRef);
        // The jackpot is decided and HandleWin runs now; only its animation waits for the timer.
        if (Singleton<BingoPop>.Instance.userController.jackpotEvents.ShouldRewardJackpot(this.stageData, gameData, cardView.cardIndex, bingoIndex, jackpotEvent))
        {
            didWinJackpot = true;
            Singleton<BingoPop>.Instance.userController.jackpotEvents.HandleWin(jackpotEvent);
        }

        BPTimerController.ScheduleTimer(animationLength, delegate (){
            CardData cardData2 = Singleton<BingoPop>.Instance.gameController.data.GetCardData(cardView.cardIndex);
            int possibleBingos = Mathf.Min(cardData2.numBingos, cardData2.maxBingos);
            // Plays only if no higher bingo count arrived while waiting, so only the newest call's
            // sequence plays.
            if (bingoIndex >= possibleBingos)
            {
                this.PlayBingoSound(numBingos, cardData.cardIndex);
                cardView.PlayBingoAnimation(bingoIndex);
                if (didWinJackpot && Singleton<BingoPop>.Instance.gameController.logic != null)  // When button skipping the level end sequence, the views get destroyed before this callback returns.
                {
                    GameLogicHighStakes logic = (GameLogicHighStakes) Singleton<BingoPop>.Instance.gameController.logic;
                    logic.PlayJackpotAnimation();
                }
            }
        }, 0f, "_timer");

        // Any time left on the top-bar timer is cancelled.
        if (this.topBarTimer.TimeRemaining() > 0)
        {
            this.topBarTimer.Cancel();
        }

        for (int i = 0; i < this.instantBingoCells[cardView.cardIndex].Count; i++)
        {
            // Copying i gives each timer its own index, because a lambda in a for loop captures
            // the single shared loop variable.
            int tempIndex = i;
            BPTimerController.ScheduleTimer(currentTime, delegate ()
            {
                CardLogicHighStakes.HandleCellAnimation(this.instantBingoCells[cardView.cardIndex][tempIndex], bingoIndex, this.stageData, true);
            }, 0f, "_timer");
            currentTime += animationStaggerTime;
        }
    }

    /// <summary>
    /// At round end it sets the top bar to its RoundOver state; otherwise, if game logic exists, it
    /// shows the scrolling payout text.
    /// </summary>
    private void ResumeTopBarState(GameData.State state)
    {
        if (state == GameData.State.RoundOver)
        {
            Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.RoundOver);           
        }
        else if(Singleton<BingoPop>.Instance.gameController.logic != null)
        {
            (Singleton<BingoPop>.Instance.gameController.logic as GameLogicHighStakes).DisplayScrollingPayoutText();
        }
    }
}
