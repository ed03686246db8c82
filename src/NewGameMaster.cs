/*
 * Sets up a bingo round and drives its simulated opponents. RequestOnlineGame asks the server for
 * a seat; a reply fills the bot bingo times and winners, charges the player and marks the game
 * Starting, while a failure or the timeout falls back to PrepareOfflineGame, which builds cards, a
 * ball order and randomized bot times locally. Both paths set botsInitialized and return early
 * once it is set, so only the first path to finish fills the shared lists. Update, called
 * repeatedly, waits until a bingo is judged reachable and then turns each passed bot time into a
 * winner. The ball-order methods move chosen card numbers into early call positions so a card can
 * complete within a set number of calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewGameMaster
{    
    public bool botsInitialized;
    /// <summary>
    /// Game-clock times at which bot bingos fire, consumed from the front by Update, so they must
    /// be in ascending order.
    /// </summary>
    private List<double> botBingoTimes = new List<double>();
    /// <summary>
    /// Server-supplied winner entries with "user_id", "facebook_id" and "dauber_name" keys, used in
    /// order by Update for games that are not offline.
    /// </summary>
    private List<Dictionary<string, object>> player_bingo = new List<Dictionary<string, object>>();

    private System.Random r = new System.Random();
    /// <summary>
    /// Set on timeout or request failure so a late server reply is ignored, and checked so the
    /// timeout does nothing after a failure already went offline.
    /// </summary>
    private bool bAbortedOnlineGame;
    /// <summary>
    /// Latches to true: once CheckIfBingoIsPossible finds a bingo reachable it stops re-checking
    /// for the rest of the object's life.
    /// </summary>
    private bool bingoPossible;

    private float fOnlineRequestTimeout = 10f;
	private GameData gameData;

	/// <summary>
	/// "dauber_classic" fills four of the nine entries, so a uniform index picks it 4 times in 9.
	/// </summary>
	private static string[] DauberSprites = 
    {
        "dauber_classic", "dauber_classic", "dauber_classic", "dauber_classic", 
        "dauber_cat", "dauber_mushroom", "dauber_heart", "dauber_flower", "dauber_smiley" 
    };

	/// <summary>
	/// Copies the card count, stage name and id, game id and token cost into the game log; only the
	/// online success path calls it.
	/// </summary>
	private void LogGameJoin()
	{
		GameData game_data = Singleton<BingoPop>.Instance.gameController.data;
		
		game_data.log.NumberOfCards = game_data.numPlayerCards;
		
		game_data.log.StageName = GameController.CurrentStage().name;
		game_data.log.StageId = GameController.CurrentStage().id;
		game_data.log.GameId = game_data.gameId;
		game_data.log.SpentTokens = game_data.TotalCherryCost(GameController.CurrentStage());
	}

    /// <summary>
    /// Online play is possible only when the seats endpoint is set, that is not null or empty.
    /// </summary>
    public static bool ReadyForOnlineGame()
    {
        return !Singleton<BingoPop>.Instance.userController.Endpoints.Seats.IsNullOrEmpty();
    }

	/// <summary>
	/// Guarded by chargedForGame, so the online and offline paths can both call this and the player
	/// pays once. Tokens are always debited; coins only when the coin cost is positive.
	/// "last_spent_tokens" is overwritten, but "last_spent_coins" accumulates: a stored 30 plus a
	/// cost of 20 saves 50.
	/// </summary>
	public static void ChargeForGame(StageData stageData, GameData gameData)
	{
		if (gameData.chargedForGame)
		{
			return;
		} 
		Singleton<BingoPop>.Instance.userController.Inventory.Transaction("tokens", ((-gameData.TotalCherryCost(stageData))), "round", stageData.stageRef);
		Singleton<BingoPop>.Instance.gameController.data.log.SpentTokens = gameData.TotalCherryCost(stageData);
		gameData.chargedForGame = true;
		UnityEngine.PlayerPrefs.SetInt("last_spent_tokens", gameData.TotalCherryCost(stageData));

		int total_coin_cost = gameData.TotalCoinCost(stageData);
		if (total_coin_cost > 0)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.Transaction("cash", ((-total_coin_cost)), "round", stageData.stageRef);
			int previous_coin_cost = UnityEngine.PlayerPrefs.GetInt("last_spent_coins", 0);
			UnityEngine.PlayerPrefs.SetInt("last_spent_coins", (previous_coin_cost + total_coin_cost));
		}
	}
	
	public void RequestOnlineGame()
	{
		int numPlayerCards = Singleton<BingoPop>.Instance.gameController.data.numPlayerCards;
		
		bAbortedOnlineGame = false;
		var args = new Dictionary<string, object>()
		{
			{"mode_id", GameController.CurrentStage().Mode().id},
            {"num_cards", numPlayerCards},
            {"stage_id", GameController.CurrentStage().id}
		};
		Dictionary<string, object> payload = new Dictionary<string, object>();
		payload.Add("seat", args);
        payload.Add("use_simplified_bots", true);

        // If no usable reply arrives within fOnlineRequestTimeout seconds, AbortOnlineGameRequest
        // forces an offline game; the timer stays scheduled after success but then does nothing
        // because botsInitialized is set.
        BPTimerController.ScheduleTimer(fOnlineRequestTimeout, AbortOnlineGameRequest, 0.0f, "online_game_timeout");
			
		VelrilixWeb.MakeRequest(Singleton<BingoPop>.Instance.userController.Endpoints.Seats, VelrilixRequestType.POST, payload, 

		        (request) =>
		        {
					if (bAbortedOnlineGame)
					{
						return;
					}
					else
					{
						// A reply without JSON does nothing here, leaving the pending timeout to
						// switch to offline play.
						if (request.json != null)
						{
							if (botsInitialized)
							{
								return;
							}

                            LogGameJoin();

							var json = (Dictionary<string, object>)request.json;
							
							// Bot times must be parsed before maxBingos is set from their count
							// below.
							ParseBotData(json);
							botsInitialized = true;
							
							GameDataParser.ParseData(json, Singleton<BingoPop>.Instance.gameController.data, true);
							GameDataParser.ParseGame(json, Singleton<BingoPop>.Instance.gameController.data, true);
							
							Singleton<BingoPop>.Instance.gameController.data.maxBingos = botBingoTimes.Count;
							
							StageData stageData = GameController.CurrentStage();
							GameData gameData = Singleton<BingoPop>.Instance.gameController.data;
							// Runs after the parsers, so any rigged ball order it defines is set
							// after they have run.
							CheckForRiggedGame(stageData);
					
							ChargeForGame(GameController.CurrentStage(), gameData);
							
							gameData.log.cardCost = stageData.cost;
							
							Singleton<BingoPop>.Instance.gameController.data.state = GameData.State.Starting;
						}
					}
		        }, (request) =>
		        {
					// Marking the request aborted also stops the later timeout from starting a
					// second offline game.
					bAbortedOnlineGame = true;
					VelrilixDebug.LogError("request failed " + request.Www.error + " url " + request.Url);
					PrepareOfflineGame();
		        }, null, null, null, true);
	}


    private void AbortOnlineGameRequest()
    {
        if (!bAbortedOnlineGame && !botsInitialized)
        {
            fOnlineRequestTimeout = 0f;
            bAbortedOnlineGame = true;
            VelrilixDebug.LogError("Online request time exceeded, forcing offline game");
			PrepareOfflineGame();
        }
    }

	/// <summary>
	/// Before the round has started (Idle or Waiting) this switches to a local game; once it is
	/// under way it only logs the switch.
	/// </summary>
	public void TakeOverOnlineGame()
	{
		GameData gameData = Singleton<BingoPop>.Instance.gameController.data;
		if (gameData.state == GameData.State.Idle || gameData.state == GameData.State.Waiting)
		{
			PrepareOfflineGame();
		}
		else
		{
			Singleton<BingoPop>.Instance.gameController.data.log.LogSwitchToOffline();
		}
	}

    /// <summary>
    /// Expects json["game"] to hold a "bingo_times" list of numbers and a "player_bingos" list of
    /// dictionaries; other shapes throw on the casts. Entries are appended to the existing lists,
    /// not replacing them.
    /// </summary>
    public void ParseBotData(Dictionary<string, object> json)
    {
        Dictionary<string, object> game = (Dictionary<string, object>)json["game"];
        
        List<object> bingo_times = (List<object>)game["bingo_times"];
        foreach (object time in bingo_times)
        {
            botBingoTimes.Add(Convert.ToDouble(time));
        }

        List<object> bingos = (List<object>)game["player_bingos"];
        foreach (var b in bingos)
        {
            var winner = (Dictionary<string, object>)b;
            player_bingo.Add(winner);
        }
    }
    
    /// <summary>
    /// Places the five numbers of row 3 on the first card at call positions picked from 1 to 10, so
    /// that row completes within the first eleven calls. Each pair is (ball number, target index):
    /// the number is found in the random order and swapped with the ball at the target index; for
    /// example, (23, 4) with 23 at index 17 puts 23 at index 4 and the old index-4 ball at 17.
    /// </summary>
    public void PrepareTutorialBallOrder()
    {
        CardData tutorialCardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(0);
        List<KeyValuePair<int, int>> bingoNumberSwaps = GetTutorialWinningNumbers(tutorialCardData);

        StageData stage = GameController.CurrentStage();
        int[] idealBallOrder = Singleton<BingoPop>.Instance.gameController.logic.RandomBallOrder();
        BallData[] randomBallDatas = new BallData[stage.Mode().totalBalls];

        for (int i = 0; i < bingoNumberSwaps.Count; i++)
        {
            for (int j = 0; j < stage.Mode().totalBalls; j++)
            {
                if (bingoNumberSwaps[i].Key == idealBallOrder[j])
                {
                    int tempNumber = idealBallOrder[bingoNumberSwaps[i].Value];
                    idealBallOrder[bingoNumberSwaps[i].Value] = idealBallOrder[j];
                    idealBallOrder[j] = tempNumber;
                    break;
                }
            }
        }

        // Converts the rearranged numbers into BallData and stamps each with its final call
        // position.
        for (int i = 0; i < stage.Mode().totalBalls; i++)
        {
            randomBallDatas[i] = stage.GetBallData(idealBallOrder[i]);
            randomBallDatas[i].index = i;
        }

        Singleton<BingoPop>.Instance.gameController.data.DefineBallOrder(randomBallDatas);
    }

    /// <summary>
    /// Same swap scheme as the tutorial order, but on a randomly chosen player card, for numBingos
    /// lines, with targets drawn from 1 up to the stage's call count (the high stakes value when
    /// present, else the default).
    /// </summary>
    public void PrepareRiggedGameBallOrder(int numBingos)
    {
        int firstPlayerCard = UnityEngine.Random.Range(0, Singleton<BingoPop>.Instance.gameController.data.numPlayerCards);
        CardData tutorialCardData = Singleton<BingoPop>.Instance.gameController.data.GetCardData(firstPlayerCard);

        StageData stage = GameController.CurrentStage();
        int maxCalls = HighStakesStageData.DEFAULT_NUMBER_OF_CALLS;
        if (stage.highStakesStageData != null)
        {
            maxCalls = stage.highStakesStageData.NumberOfCalls;
        }
        List<KeyValuePair<int, int>> bingoNumberSwaps = GetRiggedBingoNumbers(tutorialCardData, numBingos, maxCalls);

        int[] idealBallOrder = Singleton<BingoPop>.Instance.gameController.logic.RandomBallOrder();
        BallData[] randomBallDatas = new BallData[stage.Mode().totalBalls];

        for (int i = 0; i < bingoNumberSwaps.Count; i++)
        {
            for (int j = 0; j < stage.Mode().totalBalls; j++)
            {
                if (bingoNumberSwaps[i].Key == idealBallOrder[j])
                {
                    int tempNumber = idealBallOrder[bingoNumberSwaps[i].Value];
                    idealBallOrder[bingoNumberSwaps[i].Value] = idealBallOrder[j];
                    idealBallOrder[j] = tempNumber;
                    break;
                }
            }
        }

        for (int i = 0; i < stage.Mode().totalBalls; i++)
        {
            randomBallDatas[i] = stage.GetBallData(idealBallOrder[i]);
            randomBallDatas[i].index = i;
        }

        Singleton<BingoPop>.Instance.gameController.data.DefineBallOrder(randomBallDatas);
    }

    /// <summary>
    /// Each bingo is a random full row or full column, chosen 50/50, and its five numbers get
    /// distinct target positions drawn without repetition from 1 to maxCalls. This needs numBingos
    /// * 5 &lt;= maxCalls; otherwise the pick list runs empty and indexing it throws.
    /// </summary>
    private List<KeyValuePair<int, int>> GetRiggedBingoNumbers(CardData card, int numBingos, int maxCalls)
    {
        List<KeyValuePair<int, int>> bingoNumbersToSwap = new List<KeyValuePair<int, int>>();

        List<int> numbersToPick = new List<int>();
        for (int i = 1; i <= maxCalls; i++)
        {
            numbersToPick.Add(i);
        }

        for (int i = 0; i < numBingos; i++)
        {
            if (UnityEngine.Random.value > 0.5f)
            {
                int rowNumber = UnityEngine.Random.Range(0, card.getRows());
                // Walks five cells, so it relies on the card having five columns; the column
                // branch likewise assumes five rows.
                for (int columnNumber = 0; columnNumber < 5; columnNumber++)
                {
                    int idealResult = numbersToPick[UnityEngine.Random.Range(0, numbersToPick.Count)];
                    numbersToPick.Remove(idealResult);
                    bingoNumbersToSwap.Add(new KeyValuePair<int, int>(card.GetCellData(rowNumber, columnNumber).number, idealResult));
                }
            }
            else
            {
                int columnNumber = UnityEngine.Random.Range(0, card.getColumns());
                for (int rowNumber = 0; rowNumber < 5; rowNumber++)
                {
                    int idealResult = numbersToPick[UnityEngine.Random.Range(0, numbersToPick.Count)];
                    numbersToPick.Remove(idealResult);
                    bingoNumbersToSwap.Add(new KeyValuePair<int, int>(card.GetCellData(rowNumber, columnNumber).number, idealResult));
                }
            }
        }

        return bingoNumbersToSwap;
    }


    /// <summary>
    /// Pairs each of the five cells in row 3 of the given card with a distinct target position from
    /// 1 to 10.
    /// </summary>
    private List<KeyValuePair<int, int>> GetTutorialWinningNumbers(CardData tutorialCardData)
    {
        List<KeyValuePair<int, int>> bingoNumbersToSwap = new List<KeyValuePair<int, int>>();

        List<int> numbersToPick = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
        for (int i = 0; i < 5; i++)
        {
            int idealResult = numbersToPick[UnityEngine.Random.Range(0, numbersToPick.Count)];
            numbersToPick.Remove(idealResult);
            bingoNumbersToSwap.Add(new KeyValuePair<int, int>(tutorialCardData.GetCellData(3, i).number, idealResult));
        }

        return bingoNumbersToSwap;
    }

    /// <summary>
    /// Once bots exist, a second call (timeout after success, or failure after timeout) returns
    /// here without charging or rebuilding anything.
    /// </summary>
    public void PrepareOfflineGame()
    {
        if (botsInitialized)
        {
            return;
        }
        
        GameController gameController = Singleton<BingoPop>.Instance.gameController;
        GameData gameData = gameController.data;

        gameData.log.GameState = GameData.Type.Offline.ToString();
        gameData.gameType = GameData.Type.Offline;

        StageData stage = GameController.CurrentStage();
        gameData.log.setStageType(stage.modeKey);
        gameData.log.cardCost = stage.cost;

        ChargeForGame(stage, gameData);
        // The game clock starts at the negative value from PrepareTimeUntilStart, so bot times are
        // measured from a point four units after this start value.
        gameData.gameTime = PrepareTimeUntilStart();
        
        bool UseOptimizedCards = false;
        if (UseOptimizedCards)
        {
            gameController.logic.PrepareOptimizedCards(gameData.numPlayerCards);
        }
        else
        {
            for (int i = 0; i < gameData.numPlayerCards; i++)
            {
                gameController.logic.PrepareRandomCard(i);
            }
        }
        
        // Until the PlayedRiggedGame tutorial step is complete, the tutorial order is used instead
        // of a random one.
        if (Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame))
        {
            gameController.logic.PrepareBallOrder();
        }
        else
        {
            PrepareTutorialBallOrder();            
        }
    
        // Runs after the ball order is built so a rigged order, when chosen, replaces it.
        CheckForRiggedGame(stage);
            
        double variance = Singleton<BingoPop>.Instance.userController.offlineBotTiming.getBotVarianceForStage(stage.botType);
        System.Random rand = new System.Random();

        List<double> botTimingsForStage = Singleton<BingoPop>.Instance.userController.offlineBotTiming.getOfflineBotTimesForStage(stage.botType);
        // Each configured time is spread uniformly within plus or minus the stage variance: a time
        // of 30 with variance 5 yields a value between 25 and 35.
        foreach (double time in botTimingsForStage)
        {
            double minVal = time - variance;
            double maxVal = time + variance;
            double finalVal = rand.NextDouble() * (maxVal - minVal) + minVal;

            botBingoTimes.Add(finalVal);
        }

        botsInitialized = true;

        // Sorting is required because Update only ever compares against the first entry.
        botBingoTimes.Sort();

        gameData.maxBingos = botBingoTimes.Count;
        gameData.state = GameData.State.Starting;
    }    
     
    public float PrepareTimeUntilStart()
    {
		return -4.0f;
    }


    /// <summary>
    /// Posts an empty body to the game's bingo endpoint. Success and failure act the same:
    /// completion runs first, then the local user is added as a winner. With a null completion, no
    /// winner is added.
    /// </summary>
    public void ReportLocalBingo(Action completion)
    {
        VelrilixWeb.MakeRequest(Singleton<BingoPop>.Instance.gameController.data.Endpoints.Bingos, VelrilixRequestType.POST, new Dictionary<string, object>(),
                (request) =>
                {
					if (completion != null)
					{
                        completion();
                        Singleton<BingoPop>.Instance.gameController.logic.AddWinner(Singleton<BingoPop>.Instance.userController.id, Singleton<BingoPop>.Instance.userController.facebookId, Singleton<BingoPop>.Instance.userController.GetDauberStyle());
					}
                },
                (request) =>
                {
					VelrilixDebug.LogWarning("ReportLocalBingo failed");
                    if (completion != null)
					{
						completion();
						Singleton<BingoPop>.Instance.gameController.logic.AddWinner(Singleton<BingoPop>.Instance.userController.id, Singleton<BingoPop>.Instance.userController.facebookId, Singleton<BingoPop>.Instance.userController.GetDauberStyle());
					}
                }, null, null, null, false);
    }

    /// <summary>
    /// Counts called balls per column, with column = (ball - 1) / columnStartBallOffset. With an
    /// offset of 15, ball 15 falls in column 0 and ball 16 in column 1.
    /// </summary>
    private int[] GetNumberOfCallsPerColumn()
    {
        GameData gameData = Singleton<BingoPop>.Instance.gameController.data;
        ModeData modeData = GameController.CurrentStage().Mode();

        int[] numPerCol = new int[modeData.numberOfColumns];

        for(int i = 1; i <= (modeData.numberOfColumns * modeData.columnStartBallOffset); ++i)
        {
            if (gameData.NumberCalled(i))
            {
                numPerCol[(int)((i - 1) / modeData.columnStartBallOffset)]++;
            }
        }

        return numPerCol;
    }

    /// <summary>
    /// With the "enable_bot_logic_enforcement" feature off, bots may win from the start. Otherwise
    /// the board type is chosen in order: "classic_1" mode, then modes without powerups (zen), then
    /// "stage9" (fill), then modes starting with "hidden_object" (treasure), else normal.
    /// </summary>
    private bool CheckIfBingoIsPossible()
    {
        if (bingoPossible)
        {
            return true;
        }

        if (!Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled("enable_bot_logic_enforcement"))
        {
            bingoPossible = true;
            return true;
        }

        GameData gameData = Singleton<BingoPop>.Instance.gameController.data;
        StageData stageData = GameController.CurrentStage();

        String boardType = "normal";
        if (stageData.Mode().key == "classic_1")
        {
            boardType = "classic";
        }
        else if (!stageData.Mode().HasPowerups())
        {
            boardType = "zen";
        }
        else if (gameData.stageKey == "stage9")
        {
            boardType = "fill";
        }
        else if (stageData.Mode().key.StartsWith("hidden_object"))
        {
            boardType = "treasure";
        }

        // Normal boards become possible once the call count reaches the powerup interval; below it
        // they fall through to the column test further down.
        if (boardType == "normal" && gameData.GetTotalCalled() >= stageData.powerupCallInterval)
        {
            bingoPossible = true;
        }
        else if (boardType == "classic" && gameData.GetTotalCalled() > 2)
        {
            bingoPossible = true;
        }
        else if (boardType == "treasure" && gameData.GetTotalCalled() >= 5)
        {
            bingoPossible = true;
        }
        else if (boardType == "normal" || boardType == "zen")
        {
            // A bingo counts as reachable when any column has at least five calls, or when every
            // column has at least one.
            int[] numberOfCalledSpacesPerColumn = GetNumberOfCallsPerColumn();
            bool bingoPossibleByColumns = true;
            for(int i = 0; i < numberOfCalledSpacesPerColumn.Length; ++i)
            {
                if (numberOfCalledSpacesPerColumn[i] >= 5)
                {
                    bingoPossible = true;
                }

                if (numberOfCalledSpacesPerColumn[i] == 0)
                {
                    bingoPossibleByColumns = false;
                }
            }
            bingoPossible = bingoPossible || bingoPossibleByColumns;
        }
        else if (boardType == "fill")
        {
            int[] numberOfCalledSpacesPerColumn = GetNumberOfCallsPerColumn();
            int totalNumberNeededToBingo = 0;
            for(int i = 0; i<numberOfCalledSpacesPerColumn.Length; ++i)
            {
                // Sums the uncalled spaces still needed per column, capped at five each, then
                // subtracts three for each full powerup interval of calls. For example, column
                // counts 3,5,2,4,1 need 2+0+3+1+4 = 10; 18 calls with an interval of 6 subtract 9,
                // leaving 1, so the bingo is not yet possible.
                totalNumberNeededToBingo += (5 - Math.Min(numberOfCalledSpacesPerColumn[i], 5));
            }
            
            totalNumberNeededToBingo -= (3 * (gameData.GetTotalCalled() / stageData.powerupCallInterval));

            bingoPossible = totalNumberNeededToBingo <= 0;
        }

        return bingoPossible;
    }    

    
    public void Update()
    {
		if (Singleton<BingoPop>.Instance.gameController == null) 
		{
			return;
		}
		
	    // Cached in the field each call so the latest game data is used.
	    gameData = Singleton<BingoPop>.Instance.gameController.data;

        CheckIfBingoIsPossible();
        
        // No bot wins until a bingo is reachable, bingos remain and bot times are left; at most
        // one bot wins per call.
        if (bingoPossible && gameData.bingosRemaining > 0 && botBingoTimes.Count > 0)
        {
		
            if (gameData.gameTime >= botBingoTimes[0])
            {
                botBingoTimes.RemoveAt(0);

                Dictionary<string, object> winner;
                // Server-supplied winners are used only for games that are not offline; otherwise
                // a winner with a random id from -12 to -1 and a random dauber name is made up.
                if (player_bingo.Count > 0 && gameData.gameType != GameData.Type.Offline)
                {
					winner = player_bingo[0];
					player_bingo.RemoveAt(0);
				}
				else 
				{
					int id = r.Next(-12, 0);//just negative numbers are ids used for offline play
					int name_index = r.Next(DauberSprites.Length);
                    winner = new Dictionary<string, object>()
                    { 
                        { "user_id", id }, 
                        { "facebook_id", string.Empty }, 
                        { "dauber_name", DauberSprites[name_index] } 
                    };
				}
                int userId = Convert.ToInt32(winner["user_id"]); 
                string facebookId = Convert.ToString(winner["facebook_id"]);
                DauberStyle dauberStyle = Singleton<BingoPop>.Instance.dauberController.GetStyleByName(Convert.ToString(winner["dauber_name"]));

                Singleton<BingoPop>.Instance.gameController.logic.AddWinner(userId.ToString(), facebookId, dauberStyle);
            }
		}
    }
    
    /// <summary>
    /// Asks the rigged-games data for a candidate and applies it when a random value in [0, 1] is
    /// at most its probability, so a probability of 1 always applies.
    /// </summary>
    private void CheckForRiggedGame(StageData stage)
    {
        RiggedGameData riggedGame = Singleton<BingoPop>.Instance.userController.riggedGames.CheckForRiggedGame();
        if (riggedGame != null)
        {
            if (UnityEngine.Random.value <= riggedGame.probability)
            {
                PrepareRiggedGameBallOrder(riggedGame.numberOfBingos);
            }
        }
    }
}
