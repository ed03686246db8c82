/*
 * Runs one bingo round as a Unity component: it picks the game and card logic for the stage's rule
 * set, follows game state changes through start, round over, optional extra calls, slots and
 * summary, and then ends the game by logging, granting rewards and updating leaderboards.
 * Initialize subscribes to the game key-value store, to per-card rank changes and to network
 * status. Those callbacks, together with the per-frame Update, drive the rest of the round. Each
 * new ball queues a delayed step of the power-up meter, and Update applies the step once its time
 * is due. Later steps use Invoke with method names, so FinalizeRoundOver, StartExtraCalls and
 * FinishExtraCalls are run by the engine after a delay and are never called directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using static BingoValidator;



public class GameLogic : BPBehaviour
{
    /// <summary>
    /// Rule-set keys compared against the stage mode's ruleSet in LogicForStage; Classic, Default,
    /// FreeHighStakes and any unlisted key all get the default game and card logic.
    /// </summary>
    public class RuleSet
    {
        public const string Classic = "classic_1";
        public const string Default = "default";
        public const string HiddenObject = "hidden_object";
        public const string HiddenObjectFish = "hidden_object_fish";
        public const string HighStakes = "high_stakes";
        public const string FreeHighStakes = "free_high_stakes";
        public const string NewHiddenObject = "hidden_object_new";
    }

    /// <summary>
    /// Adds the matching GameLogic subclass to the given object, pairs it with a CardLogic, and
    /// returns it without calling Initialize. Both choices depend on the current stage's mode.
    /// </summary>
    public static GameLogic LogicForStage(GameObject go)
    {
        GameLogic gameLogic = null;
        StageData stageData = GameController.CurrentStage();

        switch (stageData.Mode().ruleSet)
        {
            case RuleSet.HiddenObject:
                gameLogic = go.AddComponent<GameLogicDefault>();
                gameLogic.cardLogic = new CardLogicHiddenObject();
                break;
            case RuleSet.NewHiddenObject:
                // The new hidden-object mode uses the default game logic but switches off
                // bReturnToLobbyOnQuit, so quitting does not send the player back to the lobby.
                GameLogicDefault gameLogicForNewHiddenObjectStages = go.AddComponent<GameLogicDefault>();

                // DO NOT RETURN TO LOBBY UNTIL THREE MORE CALLS ARE FINISHED
                gameLogicForNewHiddenObjectStages.bReturnToLobbyOnQuit = false;
                gameLogic = gameLogicForNewHiddenObjectStages;
                
                gameLogic.cardLogic = new CardLogicHiddenObjectNew();
                break;
            case RuleSet.HiddenObjectFish:
                gameLogic = go.AddComponent<GameLogicGoneFishing>();
                gameLogic.cardLogic = new CardLogicHiddenObjectFish();
                break;
            case RuleSet.HighStakes:
                gameLogic = go.AddComponent<GameLogicHighStakes>();
                gameLogic.cardLogic = new CardLogicHighStakes();
                break;
            case RuleSet.Default:
            default:
                gameLogic = go.AddComponent<GameLogicDefault>();
                gameLogic.cardLogic = new CardLogicDefault();
                break;
        }

        return gameLogic;
    }

    /// <summary>
    /// Seconds between a ball change and the matching power-up meter step.
    /// </summary>
    public const float powerupFillDelay = 1.1f;
    /// <summary>
    /// Balls counted toward the next full meter. It runs from 0 up to stageData.powerupCallInterval
    /// and is reset to 0 on reaching it.
    /// </summary>
    protected int powerupCallCounter = 0;
    /// <summary>
    /// Queue of power-ups still to be earned this game; index 0 is the one the meter is working
    /// toward.
    /// </summary>
    protected List<PowerUpData> powerUps;
    protected BPText powerUpCounter;
    /// <summary>
    /// Due times (Time.time plus powerupFillDelay) for meter steps that are not yet applied. Each
    /// entry is appended at a later time than the last, so the list stays in time order and only
    /// the head needs checking.
    /// </summary>
    protected LinkedList<float> pendingPowerupIncrements = new LinkedList<float>();

    /// <summary>
    /// Seconds an online game in progress may spend in the background before resuming switches it
    /// to offline play.
    /// </summary>
    public static float OnlineGameInBackgroundThreshold = 10f;

    protected GameData gameData;
    protected StageData stageData;

    protected float applicationPausedTime;
    protected BingosRemainingCounter bingoHudCounter;

    public CardLogic cardLogic { get; protected set; }

    public float extraCallsEndTime { get; protected set; }
    public float roundOverEndTime { get; protected set; }

    public static string XpLeaderboardID = "LEADERBOARD_ID_PLACEHOLDER";

    public virtual string RoundOverTopBarPrefab()
    {
        return "Prefabs/GameView/TopBarRoundOverViewFinish";
    }

    /// <summary>
    /// Caches game and stage data and registers the observers that drive the round.
    /// OnDestroyNotification undoes the State, NumPlayerBingos, CurrentBall and network
    /// subscriptions made here.
    /// </summary>
    public virtual void Initialize()
    {
        gameData = Singleton<BingoPop>.Instance.gameController.data;
        stageData = GameController.CurrentStage();
        
        GameController.KV().AddValueObserver(GameData.KV.State, GameStateChanged);
        GameController.KV().AddValueObserver(GameData.KV.NumPlayerBingos, NumPlayerBingosChanged);

        Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers += NetworkStatusChanged;

        // One Rank observer per player card, so that a rank set by AddWinner leads to
        // CardRankChanged and rank rewards for that card.
        for (int i = 0; i < gameData.numPlayerCards; i++)
        {
            gameData.GetCardData(i).kv.AddValueObserver(CardData.KV.Rank, CardRankChanged);
        }

        bingoHudCounter = Singleton<BingoPop>.Instance.gameController.gameSceneController.bingoCounter;
        Singleton<BingoPop>.Instance.gameController.ResetPowerUpMeterFill();
        gameData.autoUsePowerup = true;
        powerUpCounter = Singleton<BingoPop>.Instance.gameController.gameSceneController.powerUpCounter.GetComponent<BPText>();
        
        // Disable any KV link for this counter since we want to manage it ourselves
        BPInventoryKVLabel inventoryKV = powerUpCounter.GetComponent<BPInventoryKVLabel>();
        if (inventoryKV != null)
        {
            inventoryKV.enabled = false;
        }

        // The power-up list is built before the CurrentBall observer is added, because a meter
        // step in Update reads powerUps. The label shows how many power-ups are left to earn.
        powerupCallCounter = 0;

        powerUps = new List<PowerUpData>();

        foreach (string powerupGuid in gameData.powerupsForGame)
        {
            powerUps.Add(new PowerUpData(powerupGuid));
        }

        powerUpCounter.SetText(powerUps.Count.ToString());
        GameController.KV().AddValueObserver(GameData.KV.CurrentBall, CurrentBallChanged);

        // Puts the first power-up in gameData.selectedPowerUp so the meter has a target from the
        // start.
        SelectPowerUpForPowerUpMeter();
    }

    public override void OnDestroyNotification()
    {
        GameController.KV().RemoveValueObserver(GameData.KV.State, GameStateChanged);
        GameController.KV().RemoveValueObserver(GameData.KV.NumPlayerBingos, NumPlayerBingosChanged);

        Singleton<BingoPop>.Instance.networkStatusCentre.statusObservers -= NetworkStatusChanged;

        GameController.KV().RemoveValueObserver(GameData.KV.CurrentBall, CurrentBallChanged);
    }

    /// <summary>
    /// Advances the meter by one ball. Example with powerupCallInterval 4: the levels are 0.25,
    /// 0.5, 0.75 and then 1.0. On the fourth step the counter goes back to 0, the front power-up is
    /// dropped, the label is updated and the next one is selected. The level stays 1.0 until
    /// OnActivatePowerup or SelectPowerUpForPowerUpMeter clears it.
    /// </summary>
    private void IncrementPowerupMeter()
    {
        // With nothing left to earn, the meter stops moving.
        if (powerUps.Count == 0)
        {
            return;
        }

        powerupCallCounter++;

        float level = (float)powerupCallCounter / (float)this.stageData.powerupCallInterval;
        gameData.powerUpMeterLevel = level;

        // The level is written as exactly 1.0 before this reset, because dividing two equal
        // integers as floats gives exactly 1.
        if (powerupCallCounter == this.stageData.powerupCallInterval)
        {
            powerupCallCounter = 0;

            powerUps.RemoveAt(0);
            powerUpCounter.SetText(powerUps.Count.ToString());

            SelectPowerUpForPowerUpMeter();
        }
    }

    /// <summary>
    /// Modes without power-ups leave the selection and the level alone. When the queue is empty,
    /// the level drops to 0 so the meter cannot be activated.
    /// </summary>
    public virtual void SelectPowerUpForPowerUpMeter()
    {
        if (!this.stageData.Mode().HasPowerups())
        {
            return;
        }

        if (powerUps.Count == 0)
        {
            VelrilixDebug.LogWarning("SelectPowerUpForPowerUpMeter: No powerups remaning.");
            this.gameData.powerUpMeterLevel = 0;
            return;
        }

        gameData.selectedPowerUp = this.powerUps[0];
    }

    /// <summary>
    /// Works only when the meter is exactly full and a power-up is selected; otherwise it returns
    /// false and changes nothing. On success it empties the meter, counts the use and applies the
    /// selected power-up to every player card.
    /// </summary>
    public virtual bool OnActivatePowerup()
    {
        if (gameData.powerUpMeterLevel != 1.0f || gameData.selectedPowerUp == null)
        {
            return false;
        }

        gameData.powerUpMeterLevel = 0.0f;
        gameData.powerUpMeterUses++;

        for (int i = 0; i < this.gameData.numPlayerCards; i++)
        {
            this.cardLogic.ActivatePowerUp(i, this.gameData.selectedPowerUp);
        }

        gameData.selectedPowerUp = null;

        return true;
    }

    /// <summary>
    /// Copies the game setup into the analytics log and sends the game-start event. Update calls
    /// this once, when a Starting game's clock reaches zero.
    /// </summary>
    protected virtual void LogGameStart(bool isTutorial)
    {
        this.gameData.log.NumberOfCards = gameData.numPlayerCards;
        this.gameData.log.NumberOfPlayers = gameData.numPlayers;
        this.gameData.log.StageName = stageData.name;
        this.gameData.log.StageId = stageData.id;
        this.gameData.log.GameId = gameData.gameId;
        this.gameData.log.SpentTokens = gameData.TotalCherryCost(this.stageData);
        this.gameData.log.TutorialGame = isTutorial;
        this.gameData.log.FromGameSummary = Singleton<BingoPop>.Instance.lobbyController.cardSelectFromLastGame;
        this.gameData.log.LogGameStart();
    }

    /// <summary>
    /// Builds every ball number grouped by column, then shuffles them. Example: with
    /// columnStartBallOffset 15 and 15 balls per column, column 0 gives 1 to 15 and column 1 gives
    /// 16 to 30. The per-column counts are expected to add up to totalBalls; a larger sum runs past
    /// the array.
    /// </summary>
    public int[] RandomBallOrder()
    {
        int[] ballOrder = new int[this.stageData.Mode().totalBalls];
        int count = 0;
        int columnOffset = 1;

        for (int col = 0; col < this.stageData.Mode().numberOfColumns; col++)
        {
            columnOffset = col * this.stageData.Mode().columnStartBallOffset + 1;
            int numValues = this.stageData.Mode().NumberOfBallsForColumn(col);

            for (int i = 0; i < numValues; i++)
            {
                ballOrder[count] = columnOffset + i;
                count++;
            }
        }

        ArrayHelper.Shuffle(ballOrder);

        return ballOrder;
    }

    /// <summary>
    /// Turns the shuffled numbers into BallData in call order. Each entry's index is set to its
    /// position, and the result is handed to the game data as the ball sequence.
    /// </summary>
    public void PrepareBallOrder()
    {
        int[] ballOrder = RandomBallOrder();
        BallData[] ballOrderData = new BallData[stageData.Mode().totalBalls];

        for (int i = 0; i < stageData.Mode().totalBalls; i++)
        {
            ballOrderData[i] = stageData.GetBallData(ballOrder[i]);
            ballOrderData[i].index = i;
        }

        Singleton<BingoPop>.Instance.gameController.data.DefineBallOrder(ballOrderData);
    }

    public void PrepareRandomCard(int cardIndex)
    {
        cardLogic.PrepareRandomCard(cardIndex);
    }

    /// <summary>
    /// cardLogic must return at least numCards layouts; layout i fills card i.
    /// </summary>
    public void PrepareOptimizedCards(int numCards)
    {
        List<int[,]> cardNumbers = cardLogic.optimizedCardNumbers(numCards);

        for (int i = 0; i < numCards; i++)
        {
            PrepareCard(i, cardNumbers[i]);
        }
    }

    public void PrepareCard(int cardIndex, int[,] cardNumbers)
    {
        cardLogic.PrepareCard(cardIndex, cardNumbers);
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void OnTopBarStateDismissed()
    {

    }

    /// <summary>
    /// Base version only logs a warning. Subclasses add the per-bingo rewards, and AwardLocalBingo
    /// relies on that.
    /// </summary>
    protected virtual void AddBingoRewards(CardData card)
    {
        VelrilixDebug.LogWarning("WARNING: GameLogic::AddBingoRewards needs override");
    }

    public virtual List<BingoValidator.BingoData> ValidateBingo(int cardIndex)
    {
        return cardLogic.ValidateBingo(cardIndex);
    }

    // Returns true if this card won a round
    public virtual bool TryBingo(int cardIndex)
    {
        return false;
    }

    /// <summary>
    /// Flattens the reward map into a list and passes it to the list overload.
    /// </summary>
    public virtual void AddLogGoodBingo(int cardIndex, Dictionary<StageData.BingoRewardType, ContextualGameRewardDataElement> bingoRewards, bool instantBingo = false)
    {
        List<ContextualGameRewardDataElement> rewards = new List<ContextualGameRewardDataElement>();
        rewards.AddRange(bingoRewards.Values);

        AddLogGoodBingo(cardIndex, rewards, instantBingo);
    }

    /// <summary>
    /// Logs a good bingo. The token total is the sum of all "tokens" rewards passed in, and the
    /// daub count is taken over every player card, not just the one that bingoed.
    /// </summary>
    public virtual void AddLogGoodBingo(int cardIndex, List<ContextualGameRewardDataElement> bingoRewards, bool instantBingo = false)
    {
        gameData.log.NumberOfBingos += gameData.GetCardData(cardIndex).numBingos;
        gameData.log.TimeToBingo = gameData.gameTime;

        int tokens = 0;
        int cash = 0;
        foreach (ContextualGameRewardDataElement reward in bingoRewards)
        {
            if (reward.item == "tokens")
            {
                tokens += reward.quantity;
            }

            if (reward.item == "cash")
            {
                cash = reward.quantity;
            }
        }

        gameData.log.EarnedBingoTokens = tokens;

        gameData.log.NumberOfDaubs = 0;

        for (int i = 0; i < gameData.numPlayerCards; i++)
        {
            gameData.log.NumberOfDaubs += gameData.GetCardData(i).DaubCount();
        }

        gameData.log.TotalCalled = gameData.GetTotalCalled();
        gameData.log.LogGoodBingo(instantBingo);
    }

    /// <summary>
    /// Fires when a card's rank key changes, and grants the reward group tied to the new rank.
    /// </summary>
    protected virtual void CardRankChanged(object sender, object key, int rank, int oldRank)
    {
        AddBingoRankRewards((CardData)sender);
    }

    public void AwardLocalBingo(int cardIndex)
    {
        AddBingoRewards(gameData.GetCardData(cardIndex));
    }

    /// <summary>
    /// Records a bingo for this device. It fills the next local slot in playerBingos, then grants
    /// rewards for that card. Background and tutorial games count the win straight away with the
    /// local user as winner. Other games count it only when ReportLocalBingo runs its completion,
    /// and the base ReportLocalBingo is empty and never calls it.
    /// </summary>
    public void AddLocalWinner(int cardIndex)
    {
        gameData.playerBingos[gameData.numPlayerBingosLocal] = new BingoData() { cardIndex = cardIndex };
        gameData.numPlayerBingosLocal++;

        AwardLocalBingo(cardIndex);

        // do locally instead of waiting for a server response
        if (gameData.gameType == GameData.Type.Background || gameData.gameType == GameData.Type.Tutorial  )
        {
            AddWinner(Singleton<BingoPop>.Instance.userController.id, Singleton<BingoPop>.Instance.userController.facebookId , Singleton<BingoPop>.Instance.userController.GetDauberStyle());
            gameData.numPlayerBingos++;
        }
        else
        {
            // send update to server
            ReportLocalBingo(delegate() { gameData.numPlayerBingos++; gameData.UpdateBingosRemaining(); } );
        }

        // Runs in both branches, so the remaining-bingos count reflects the local winner list even
        // before a server reply.
        gameData.UpdateBingosRemaining();
    }

    /// <summary>
    /// Adds a winner only while bingos remain. The rank is one more than the number of winners so
    /// far (the third winner gets rank 3).
    /// </summary>
    public void AddWinner(string userId, string facebookId, DauberStyle dauberStyle = null)
    {
        if (gameData.bingosRemaining > 0)
        {
            WinnerData winner = new WinnerData(gameData.winners.Count + 1, userId, facebookId, dauberStyle);
    
            gameData.winners.Add(winner);
            gameData.latestWinner = winner;
            gameData.UpdateBingosRemaining();
    
            // When the winner is the local user, the rank goes to the oldest unranked local bingo
            // and to its card. playerBingosRanked walks behind numPlayerBingosLocal, so the ranks
            // are handed out in the order the bingos were recorded.
            if (winner.userId == Singleton<BingoPop>.Instance.userController.id && gameData.playerBingosRanked < gameData.playerBingos.Length)
            {
                gameData.playerBingos[gameData.playerBingosRanked].rank = winner.rank;
                gameData.GetCardData(gameData.playerBingos[gameData.playerBingosRanked].cardIndex).rank = winner.rank;
                gameData.playerBingosRanked++;
            }
        }
    }

    /// <summary>
    /// Posts leaderboard totals first, then applies each card's collected rewards to the user, with
    /// the reward context and the stage reference attached. It then logs the bonus rewards, sends
    /// the inventory and, outside Amazon builds, reports total XP when the local user is
    /// authenticated.
    /// </summary>
    public virtual void AwardGameRewards()
    {
        UpdateLeaderboard();

        for (int c = 0; c < gameData.numPlayerCards; c++)
        {
            CardData cardData = gameData.GetCardData(c);
            VelrilixDebug.Log("CardData::AwardRewards: card " + cardData.cardIndex);
            VelrilixDebug.Log(cardData.gameRewards.ToString());
            foreach (ContextualGameRewardData reward in cardData.gameRewards)
            {
                Singleton<BingoPop>.Instance.userController.ApplyReward(reward, reward.context.ToString(), GameController.CurrentStage().stageRef);
            }
        }

        gameData.log.LogGameBonusRewards();

        Singleton<BingoPop>.Instance.userController.Inventory.ForceSendInventory();
        if (!VelrilixSettings.BuildPlatformAmazon && Social.localUser.authenticated)
        {
            Social.ReportScore(Singleton<BingoPop>.Instance.userController.Xp, XpLeaderboardID, null);
        }
    }

    /// <summary>
    /// Applies the non-card rewards gathered during the game. It is called when the game reaches
    /// Summary.
    /// </summary>
    public void AwardMiscRewards()
    {
        foreach (ContextualGameRewardData reward in gameData.miscRewards)
        {
            Singleton<BingoPop>.Instance.userController.ApplyReward(reward, reward.context.ToString(), GameController.CurrentStage().stageRef);
        }
    }
    
    /// <summary>
    /// Empty in the base class, so the completion passed by AddLocalWinner runs only if a subclass
    /// calls it.
    /// </summary>
    public virtual void ReportLocalBingo(System.Action completion)
    {
        
    }

    /// <summary>
    /// Advances the game clock each frame. While the game is Starting, the clock must reach zero
    /// before play begins, so a negative start value acts as a countdown.
    /// </summary>
    public virtual void Update()
    {
        gameData.gameTime += Time.deltaTime;

        if (gameData.state == GameData.State.Starting)
        {
            if (gameData.gameType == GameData.Type.Background || gameData.gameType == GameData.Type.Tutorial)
            { 
                if (gameData.gameTime >= 0)
                {
                    LogGameStart(gameData.gameType == GameData.Type.Tutorial);
                    gameData.state = GameData.State.InProgress;
                }
            }
            else
            {
                // Online games stay paused during the countdown and are unpaused in the same frame
                // that the state moves to InProgress.
                if (gameData.gameTime >= 0)
                {
                    LogGameStart(false);
                    gameData.gamePaused = false;
                    gameData.state = GameData.State.InProgress;
                }
                else
                {
                    gameData.gamePaused = true;
                }
            }
        }

        // Applies at most one due meter step per frame, so several due entries drain over the
        // following frames.
        if (pendingPowerupIncrements.Count > 0 && pendingPowerupIncrements.First.Value <= Time.time)
        {
            IncrementPowerupMeter();
            pendingPowerupIncrements.RemoveFirst();
        }
    }

    /// <summary>
    /// Reacts to each game state change and always refreshes the top bar afterward.
    /// </summary>
    public virtual void GameStateChanged(object sender, object key, GameData.State state, GameData.State oldState)
    {
        VelrilixDebug.Log("GameStateChanged: " + state);

        // Cards and round music are set up only when play begins from NotSet or Starting, not when
        // the state comes back to InProgress later.
        if ((state == GameData.State.InProgress)
            && ((oldState == GameData.State.NotSet) || (oldState == GameData.State.Starting)))
        {
            string cardPrefab = stageData.CardPrefab();
            int numPlayers = Singleton<BingoPop>.Instance.gameController.data.numPlayerCards;

            Singleton<BingoPop>.Instance.gameController.gameSceneController.cardArea.ShowPlayerCards(cardPrefab, numPlayers);

            string backgroundMusic = stageData.GetBackgroundMusicPath();
            // Falls back to a fixed track when the stage's music asset cannot be found.
            if (!ResourceHelper.Exists<AudioClip>(backgroundMusic))
            {
                backgroundMusic = "Assets/Resources/Audio/Music/RoundBG3";
            }
            Singleton<BingoPop>.Instance.audioManager.SetBackgroundMusic(backgroundMusic);
        }
        else if (state == GameData.State.RoundOver)
        {
            // roundOverEndTime lets the UI show the countdown, and FinalizeRoundOver runs once it
            // expires.
            float countdown = stageData.Mode().roundOverCountdown;
            this.roundOverEndTime = Time.time + stageData.Mode().roundOverCountdown;
            Invoke("FinalizeRoundOver", countdown);

            Singleton<BingoPop>.Instance.audioManager.SetBackgroundMusic("Audio/Music/Victory");
        }
        else if (state == GameData.State.ExtraCalls)
        {
            // The end time covers the wait before the extra calls, the calls themselves and the
            // courtesy time, which matches ExtraCallsTotalDuration.
            this.extraCallsEndTime = Time.time + ExtraCallsTotalDuration();

            // Wait for the round over animation on the last ball is complete, then roll into extra calls
            Invoke("StartExtraCalls", stageData.Mode().callInterval);

            Singleton<BingoPop>.Instance.audioManager.SetBackgroundMusic("Audio/Music/Victory");
        }
        else if (state == GameData.State.Slots)
        {
            Singleton<BingoPop>.Instance.gameController.ShowSlotMachine();

            Singleton<BingoPop>.Instance.audioManager.SetBackgroundMusic("Audio/Music/Victory");
        }
        else if (state == GameData.State.Summary)
        {
            Singleton<BingoPop>.Instance.gameController.UpdatePlayerPrefs();
            AwardMiscRewards();

            Singleton<BingoPop>.Instance.gameController.GoToLobbyAndShowGameSummary();

            Singleton<BingoPop>.Instance.audioManager.SetBackgroundMusic("Audio/Music/Victory");
        }

        UpdateTopBar(state);
    }

    /// <summary>
    /// Maps the game state to a top bar mode. InProgress is not listed, so it falls to the default
    /// and shows Rankings.
    /// </summary>
    protected virtual void UpdateTopBar(GameData.State state)
    {
        switch(state)
        {
            case GameData.State.Starting:
                Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.RoundStart);
                break;
            case GameData.State.RoundOver:
                Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.RoundOver);
                break;
            case GameData.State.ExtraCalls:
                Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.ExtraCalls);
                break;
            case GameData.State.Idle:
            case GameData.State.Waiting:
            case GameData.State.Slots:
            case GameData.State.Summary:
            default:
                Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.Rankings);
                break;
        }
    }

    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    protected virtual void NumPlayerBingosChanged(object sender, object key, int num, int oldNum)
    {
    }
    /// <summary>
    /// Runs after the round-over countdown. It does nothing if the state has already left
    /// RoundOver.
    /// </summary>
    public virtual void FinalizeRoundOver()
    {
        if (gameData.state != GameData.State.RoundOver)
            return;

        int numExtraCalls = stageData.NumberOfExtraCalls();
        
        // Decide to show the three more calls menu
        bool allowExtraCalls = stageData.allowExtraCalls;

        // Offers extra calls only if the mode key is not high_stakes, the stage allows them, there
        // is at least one, they fit before the ball pool runs out, and not every card has bingoed.
        // Example: ball 60 with 3 extra calls and 75 balls gives 63 < 75, so the menu is shown.
        if (
            stageData.Mode().key != "high_stakes" &&
            allowExtraCalls && 
            numExtraCalls > 0 && 
            gameData.currentBall + numExtraCalls < stageData.Mode().totalBalls && 
            gameData.numPlayerBingos != gameData.numPlayerCards)
        {
            Singleton<BingoPop>.Instance.gameController.ShowExtraCallsView();
        }
        else
        {
            EndGame();
        }
    }

    /// <summary>
    /// Finishes the game once; gameFinished makes any later call return at once.
    /// </summary>
    protected virtual void EndGame()
    {
        if (gameData.gameFinished)
            return;
    
        gameData.gameFinished = true;
        
        Singleton<BingoPop>.Instance.lobbyController.RecordUserHudValues();

        Singleton<BingoPop>.Instance.userController.Inventory.Transaction("played_game", 1, "completed_game", "end_game");

        if (gameData.state != GameData.State.ExtraCalls)
        {
            // The valid status is set in here, so we can't do this at any arbitrary time.
            LogEndGame();
        }

        // Rewards are applied before the XP total below, because levelBeforeGame takes this game's
        // XP back off the user's current XP.
        AwardGameRewards();

        Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.PlayedRiggedGame, true);
        Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.ClickedJakesShakes, true);
    
        // Sums the "xp" elements of all card rewards. Example: current XP 1200 with 300 from this
        // game compares the level at 900 with the level at 1200 and logs each level gained.
        int xpFromThisGame = 0;
        for (int c = 0; c < Singleton<BingoPop>.Instance.gameController.data.numPlayerCards; c++)
        {
            foreach (ContextualGameRewardData reward in Singleton<BingoPop>.Instance.gameController.data.GetCardData(c).gameRewards)
            {
                foreach (ContextualGameRewardDataElement element in reward.bundle)
                {
                    if (element.item == "xp")
                    {
                        xpFromThisGame += element.quantity;
                    }
                }
            }
        }

        int levelBeforeGame = Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp(Singleton<BingoPop>.Instance.userController.Xp - xpFromThisGame);
        int levelAfterGame = Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp(Singleton<BingoPop>.Instance.userController.Xp);
        if (levelAfterGame != levelBeforeGame)
        {
            LogLevelUp(levelBeforeGame);
        }

        BingoPop.ResetCrashPlayerPrefs();

        PlayerPrefs.SetInt("last_spent_tokens", 0);
        PlayerPrefs.SetInt("last_spent_coins", 0);
        Go.DumpTweens();
    }

    /// <summary>
    /// Grants rank rewards only for ranks listed in stageData.rankRewards. The reward group is
    /// first adjusted for this stage, and each reward is added to the card with the BingoMedal
    /// context and the rank's label.
    /// </summary>
    protected virtual void AddBingoRankRewards(CardData card)
    {
        if (stageData.rankRewards.ContainsKey(card.rank))
        {
            RewardGroupData rewardGroup = Singleton<BingoPop>.Instance.userController.stages.GetModifiedStageRewardGroup(stageData, stageData.rankRewards[card.rank].rewardGroup);
            foreach (RewardData reward in rewardGroup.Rewards)
            {
                ContextualGameRewardData cardReward = ContextualGameRewardData.BuildAContextualGameRewardData(stageData, reward, RewardConstants.Context.BingoMedal, "inventory");
            
                cardReward.label = stageData.rankRewards[card.rank].label;
                card.AddReward(cardReward);
            }
        }
    }

    /// <summary>
    /// Writes the end-of-round summary. EndedByPlayer is true only when the number of bingos equals
    /// the number of player cards. Cards with at least one bingo are counted, and missed daubs are
    /// summed over all cards.
    /// </summary>
    protected void LogEndGame()
    {
        gameData.log.summaryLog.RoundDuration = gameData.gameTime;
        gameData.log.TotalCalled = gameData.GetTotalCalled();
        gameData.log.EndedByPlayer = (gameData.numPlayerBingos == gameData.numPlayerCards) ? true : false;

        for (int c = 0; c < gameData.numPlayerCards; c++)
        {
            if (gameData.GetCardData(c).numBingos > 0)
            {
                gameData.log.summaryLog.CardsBingoed++;
            }

            gameData.log.daubLog.MissedDaubs += gameData.GetCardData(c).MissedDaubCount();
        }

        gameData.log.LogGameEnd();
    }

    public void FinishSlotMachine()
    {
        gameData.state = GameData.State.Summary;
    }

    /// <summary>
    /// Accepting extra calls sets the ExtraCalls state, and GameStateChanged takes over from there.
    /// </summary>
    public void ExtraCallsOptIn()
    {
        gameData.state = GameData.State.ExtraCalls;
        gameData.log.summaryLog.ThreeMoreCalls = true;        
    }

    public void ExtraCallsOptOut()
    {
        EndGame();
    }

    /// <summary>
    /// Time needed to call the extra balls plus one more interval. Example: 3 extra calls with a
    /// 4-second interval gives (3 + 1) × 4 = 16 seconds.
    /// </summary>
    public float ExtraCallsExtension()
    {
        return (stageData.NumberOfExtraCalls() + 1) * gameData.CallInterval();
    }

    /// <summary>
    /// Mode call interval plus the extension plus the stage's courtesy time. With a 4-second mode
    /// interval, the 16-second extension and 2 seconds of courtesy, this is 22 seconds.
    /// </summary>
    public float ExtraCallsTotalDuration()
    {
        return stageData.Mode().callInterval + ExtraCallsExtension() + stageData.extraCallCourtesyTime;
    }

    /// <summary>
    /// Sends one level-up event for each level after beforeLevel, up to and including the current
    /// level, with that level's token and coin bonus.
    /// </summary>
    public void LogLevelUp(int beforeLevel)
    {
        int currentLevel = Singleton<BingoPop>.Instance.userController.Level;
        
        for(int level = beforeLevel + 1; level <= currentLevel; level++)
        {
            LevelBonusData bonus = Singleton<BingoPop>.Instance.userController.levelBonuses.BonusesForLevel(level);
            gameData.log.LevelUpLevel = level.ToString();
            int numTokens = 0, numCoins = 0;
            bonus.GetTotalTokensAndCoins(out numTokens, out numCoins);
            gameData.log.levelUpRewardTokens = numTokens;
            gameData.log.levelUpRewardCoins = numCoins;
            gameData.log.LogGameLevelUp();
        }
    }

    /// <summary>
    /// Moves the game's time limit out by the extension and unpauses, so balls can be called again.
    /// FinishExtraCalls is scheduled after the extension plus the courtesy time.
    /// </summary>
    public void StartExtraCalls()
    {
        float extraCallsTime = ExtraCallsExtension();

        gameData.maxGameTime = gameData.currentCallTime + extraCallsTime;
        gameData.gamePaused = false;

        Invoke("FinishExtraCalls", extraCallsTime + GameController.CurrentStage().extraCallCourtesyTime);
    }

    /// <summary>
    /// Ends the game only if the player is still in extra calls when the timer fires.
    /// </summary>
    public void FinishExtraCalls()
    {
        if (gameData.state == GameData.State.ExtraCalls)
        {
            gameData.log.LogThreeMoreCallsEnd();

            EndGame();
        }
    }

    public void GameSummaryComplete()
    {
        gameData.state = GameData.State.Idle;
    }

    /// <summary>
    /// Leaves the game for the lobby from any state, restores menu music and clears the
    /// crash-recovery prefs.
    /// </summary>
    public virtual void QuitGame()
    {
        gameData.state = GameData.State.Idle;

        Singleton<BingoPop>.Instance.viewStackController.TransitionBackTo(LobbySceneController.sceneName);
        Singleton<BingoPop>.Instance.gameFlowController.ExitFlow();

        Singleton<BingoPop>.Instance.audioManager.SetBackgroundMusic("Audio/Music/MenuMusic");

        BingoPop.ResetCrashPlayerPrefs();
    }

    /// <summary>
    /// Queues a meter step for powerupFillDelay seconds after this ball, applied later by Update.
    /// </summary>
    protected virtual void CurrentBallChanged(object sender, object key, int index, int lastIndex)
    {
        pendingPowerupIncrements.AddLast(Time.time + powerupFillDelay);
    }

    /// <summary>
    /// Empty hook; subclasses switch to offline play here.
    /// </summary>
    protected virtual void TransitionToOfflineGame()
    {
    }

    /// <summary>
    /// Sends the inventory on every pause and resume. The pause time uses real time rather than
    /// game time, so the time spent away can be measured on resume.
    /// </summary>
    protected virtual void OnApplicationPause(bool pauseState)
    {
        VelrilixDebug.Log("GameLogic::OnApplicationPause: " + pauseState);

        if(Singleton<BingoPop>.Instance.userController != null &&
            Singleton<BingoPop>.Instance.userController.Inventory != null)
        {
            Singleton<BingoPop>.Instance.userController.Inventory.ForceSendInventory();
        }

        // The phone has been minimized or otherwise obscured (Task swapping also calls this)
        if (pauseState)
        {
            applicationPausedTime = Time.realtimeSinceStartup;

            // Onine game transitioning to offline
            if (gameData.gameType == GameData.Type.Online && 
                ((gameData.state == GameData.State.NotSet) || gameData.state == GameData.State.Waiting || gameData.state == GameData.State.Starting))
            {
                gameData.gamePaused = true;
                TransitionToOfflineGame();
            }
        }
        else
        {
            // Resuming unpauses the game except in RoundOver, Summary and Slots.
            if (gameData.state != GameData.State.RoundOver &&
                gameData.state != GameData.State.Summary &&
                gameData.state != GameData.State.Slots)
            {
                gameData.gamePaused = false;
            }

            // Only get second grace period if it is a time based game getting paused
            // Slot offs are calculated on game summary opening
            if (gameData.gameType == GameData.Type.Online &&
                (gameData.state == GameData.State.InProgress || gameData.state == GameData.State.ExtraCalls))
            {
                // Example: 12 seconds away exceeds the 10-second limit, so the game switches to
                // offline play; 8 seconds does not.
                if (Time.realtimeSinceStartup - applicationPausedTime > OnlineGameInBackgroundThreshold)
                {
                    TransitionToOfflineGame();
                }
            }
        }
    }

    /// <summary>
    /// Losing the network during an online game outside RoundOver switches it to offline play,
    /// keeps it running and shows the offline notice.
    /// </summary>
    public virtual void NetworkStatusChanged(bool status)
    {
        if (!status && gameData.gameType == GameData.Type.Online && gameData.state != GameData.State.RoundOver)
        {
            gameData.gamePaused = false;
            TransitionToOfflineGame();
            Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.OfflineNotification);
        }
    }

    /// <summary>
    /// Posts this game's winnings to the stage's leaderboard. It needs a Facebook connection and
    /// both leaderboard fields set.
    /// </summary>
    protected void UpdateLeaderboard()
    {
        if (!Singleton<BingoPop>.Instance.authenticator.IsFacebookConnected())
            return;

        if(string.IsNullOrEmpty(stageData.leaderboardCategory) ||
            string.IsNullOrEmpty(stageData.leaderboard))
        {
            return;
        }

        // Only two categories are handled. One sums "tokens" elements and the other sums "cash"
        // elements across all card rewards; any other category posts nothing, and a total of zero
        // is not posted.
        switch(stageData.leaderboardCategory)
        {
            case "bingo_cherry_winnings":
                int totalCherries = 0;
                for (int c = 0; c < gameData.numPlayerCards; c++)
                {
                    CardData card = gameData.GetCardData(c);
                    for (int i = 0; i < card.gameRewards.Count; i++)
                    {
                        ContextualGameRewardData itemReward = card.gameRewards[i];
                        for (int j = 0; j < itemReward.bundle.Count; j++)
                        {
                            ContextualGameRewardDataElement bundleElement = itemReward.bundle[j];
                            if (bundleElement.item == "tokens")
                            {
                                totalCherries += bundleElement.quantity;
                            }
                        }
                    }
                }

                if(totalCherries > 0)
                {
                    Singleton<BingoPop>.Instance.userController.leaderboards.PostLeaderboardUpdate(totalCherries, null, stageData.stageRef);
                }
                break;
        case "total_coin_winnings":
                int totalCash = 0;
                for (int c = 0; c < gameData.numPlayerCards; c++)
                {
                    CardData card = gameData.GetCardData(c);
                    for (int i = 0; i < card.gameRewards.Count; i++)
                    {
                        ContextualGameRewardData itemReward = card.gameRewards[i];
                        for (int j = 0; j < itemReward.bundle.Count; j++)
                        {
                            ContextualGameRewardDataElement bundleElement = itemReward.bundle[j];
                            if (bundleElement.item == "cash")
                            {
                                totalCash += bundleElement.quantity;
                            }
                        }
                    }
                }

                if (totalCash > 0)
                {
                    VelrilixDebug.LogError("posting to leaderboard, totalCoinWinnings = " + totalCash);
                    Singleton<BingoPop>.Instance.userController.leaderboards.PostLeaderboardUpdate(totalCash, null, stageData.stageRef);
                }
                break;
        }
    }
}
