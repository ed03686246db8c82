/*
 * Holds the state of one bingo game: stage, state, type, game clock, called balls, winners, player
 * cards and power-up meter. Most setters pass their value to GameController.KV().UpdateKV with the
 * matching KV key. The gameTime setter also advances ball calls by counting the call intervals the
 * clock passed. numPlayerCards must be set before NewGame, and NewGame must run before
 * DefineCardNumbers or GetCardData, because it sizes and creates the card arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using static BingoValidator;

public partial class GameData
{
	public int gameId;
	public int totalPowerupCost;
	private string _stageKey;
	private State _state;
	private Type _gameType;
	public bool gamePaused;
	private float _gameTime;
	public float maxGameTime;
	public bool autoUsePowerup;
	public bool gameFinished;
	public bool chargedForGame;
	public long serverStartAt;
	public string serverState;
	public string room;
	private Dictionary<int, int> ballIndex;
	private int _currentBall;
	public int totalCards;
	private int _maxBingos;
	private int _bingosRemaining;
	public List<WinnerData> winners;
	private WinnerData _latestWinner;
	public BingoData[] playerBingos;
	public int playerBingosRanked;
	private int _numPlayerBingos;
	private int _numPlayerBingosLocal;
	private CardData[] cardData;
	private float _powerUpMeterLevel;
	public int powerUpMeterUses;
	private PowerUpData _selectedPowerUp;
	private float _powerUpMeterCooldownEnd;
	public GameLog log;
	public List<string> powerupsForGame = new List<string>();
	/// <summary>
	/// NewGame sets the clock to this value. Because it is negative, the gameTime setter accepts it
	/// even while Idle or Waiting.
	/// </summary>
	public float minGameTime = -100f;

	public GameData() {
		_state = State.Idle;
		log = new GameLog();
	}

	public string stageKey
	{
		get {
			return this._stageKey;
		}

		set {
      GameController.KV().UpdateKV (this, KV.StageKey, ref _stageKey, value);
		}
	}


	public State state
	{
		get {
			return this._state;
		}

		set {
      VelrilixDebug.Log("GameData::state: set state " + value);
      GameController.KV().UpdateKV (this, KV.State, ref _state, value);
		}
	}

	public Type gameType
	{
		get {
			return this._gameType;
		}

		set {
      GameController.KV().UpdateKV (this, KV.Type, ref _gameType, value);
		}
	}




	public float gameTime
	{
		get {
			return this._gameTime;
		}

		set {
			// While Idle or Waiting, non-negative times are ignored; negative values such as
			// minGameTime still get through.
			if (value >= 0f && (state == State.Idle || state == State.Waiting)) {
				return;
			}
			float newGameTime = value;
			StageData stageData = GameController.CurrentStage();
			float callInterval = CallInterval();
			if (newGameTime > maxGameTime) {
				newGameTime = maxGameTime;
			}
			// An unchanged time returns here without notifying anyone.
			if (newGameTime == _gameTime) {
				return;
			}
			// Counts the call boundaries passed. Example: nextCallTime 5, interval 5 and new time
			// 12 step callTime 5→10→15, giving 2 calls. nextCallTime then becomes 15 and
			// currentCallTime 10.
			int numCalls = 0;
			float callTime = nextCallTime;
			while (newGameTime > callTime) {
				callTime += callInterval;
				numCalls++;
			}
			// When paused and a ball would be called, the whole update is dropped, the clock
			// included, unless the state is Starting.
			if (numCalls > 0 && gamePaused && state != State.Starting) {
				return;
			}

			this._gameTime = newGameTime;
			this.nextCallTime += (float)numCalls * callInterval;
			this.currentCallTime = this.nextCallTime - callInterval;
			if (numCalls > 0) {
				// currentBall stops at totalBalls - 1 however far the clock jumps.
				this.currentBall = Mathf.Min(this.currentBall + numCalls, stageData.Mode().totalBalls - 1);
			}

			GameController.KV().NotifyKVObservers(this, KV.GameTime, this._gameTime);
		}
	}
	public float currentCallTime{get;protected set;}
	public float nextCallTime{get;protected set;}
	/// <summary>
	/// currentCallTime always trails nextCallTime by one interval, so this is the time since the
	/// latest call.
	/// </summary>
	public float ElapsedSecondsSinceLastCall() {
		return gameTime - currentCallTime;
	}

	public float CallInterval() {
		if(VelrilixEnvironment<BingoEnvironment>.Instance.DebugUseForcedCallInterval){
			return VelrilixEnvironment<BingoEnvironment>.Instance.DebugForcedCallInterval;
		}else{
			return GameController.CurrentStage ().Mode ().callInterval;
		}
	}

  /// <summary>
  /// With dynamic cherries, the power-up cost is added to the cherry cost and TotalCoinCost returns
  /// 0. Otherwise cherries cover only the stage cost for numPlayerCards, and power-ups are charged
  /// in coins.
  /// </summary>
  public virtual int TotalCherryCost(StageData stageData) {
    if (stageData.powerupCostType == StageData.PowerupCostType.dynamicCherries)
    {
      return totalPowerupCost + stageData.CostForGame(numPlayerCards);
    }
		return stageData.CostForGame(numPlayerCards);
  }

  public virtual int TotalCoinCost(StageData stageData)
  {
    if (stageData.powerupCostType == StageData.PowerupCostType.dynamicCherries)
    {
      return 0;
    }
    return totalPowerupCost;
  }

  // List of balls in the order they are called -- no blanks
  public BallData[] ballOrder{get;private set;}

	/// <summary>
	/// Valid only after DefineBallOrder has set ballOrder.
	/// </summary>
	public int maxCalls {
		get {
			return ballOrder.Length;
		}
	}

	public int currentBall
	{
		get {
			return this._currentBall;
		}

		set {
      GameController.KV().UpdateKV (this, KV.CurrentBall, ref _currentBall, value);
		}
	}

	public int maxBingos
	{
		get {
			return this._maxBingos;
		}

		// This recomputes bingosRemaining, which reads winners, so winners must exist first.
		// NewGame creates winners before it sets maxBingos to 0.
		set {
			this._maxBingos = value;
			UpdateBingosRemaining();
		}
	}

	public int bingosRemaining
	{
		get {
			return this._bingosRemaining;
		}

		set {
      GameController.KV().UpdateKV (this, KV.BingosRemaining, ref _bingosRemaining, value);
		}
	}

  // Number of humans playing this game.
  public int numPlayers {get;set;}

  public int numBingos {
    get {
      return this.winners.Count;
    }
  }

  public WinnerData latestWinner
  {
    get
    {
      return this._latestWinner;
    }

    set
    {
      GameController.KV().UpdateKV (this, KV.LatestWinner, ref _latestWinner, value);
    }
  }

  // Number of cards owned by human players playing this game.
  public int numPlayerCards { get; set; }

	public int numPlayerBingos
	{
		get
		{
			return this._numPlayerBingos;
		}

		set {
      GameController.KV().UpdateKV (this, KV.NumPlayerBingos, ref _numPlayerBingos, value);
		}
	}

	public int numPlayerBingosLocal
	{
		get
		{
			return this._numPlayerBingosLocal;
		}

		set {
      GameController.KV().UpdateKV (this, KV.NumPlayerBingosLocal, ref _numPlayerBingosLocal, value);
		}
	}

	public float powerUpMeterLevel
	{
		get
		{
			return this._powerUpMeterLevel;
		}

		set {
      GameController.KV().UpdateKV (this, KV.PowerUpMeterLevel, ref _powerUpMeterLevel, value, false);
		}
	}

	public PowerUpData selectedPowerUp
	{
		get {
			return this._selectedPowerUp;
		}

		set {
      GameController.KV().UpdateKV (this, KV.SelectedPowerUp, ref _selectedPowerUp, value);
		}
	}
	public float powerUpMeterCooldownEnd
	{
		get {
			return _powerUpMeterCooldownEnd;
		}

		set {
      GameController.KV().UpdateKV (this, KV.PowerUpMeterCooldownEnd, ref _powerUpMeterCooldownEnd, value);
		}
	}

	public List<ContextualGameRewardData> miscRewards{ get; private set; }

	/// <summary>
	/// InvalidateGame is sent before anything is reset, and NewGame is sent after every field is in
	/// place.
	/// </summary>
	public void NewGame(string stageKey, Type gameType) {
		GameController.KV().NotifyEventObservers(this, Event.InvalidateGame);
		this.gameId = -1;

		// NewGame
		this.stageKey = stageKey;
		StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(this.stageKey);
		this.numPlayerBingos = 0;
		this.numPlayerBingosLocal = 0;
		this.gameTime = this.minGameTime;
		// One interval per ball plus one: 75 balls at a 5-second interval gives a maxGameTime of
		// 380.
		this.maxGameTime = this.CallInterval() * ((float)(stageData.Mode().totalBalls + 1));
		this.gameFinished = false;
		this.winners = new List<WinnerData>();
    this.totalCards = this.numPlayerCards;
		this.maxBingos = 0;
		this.gamePaused = false;
		this.playerBingos = new BingoData[this.numPlayerCards];
    this.playerBingosRanked = 0;

		int numberOfRows = stageData.Mode().numberOfRows;
		int numberOfColumns = stageData.Mode().numberOfColumns;
		this.cardData = new CardData[this.numPlayerCards];
		for (int i = 0; i < this.numPlayerCards; i++) {
			this.cardData[i] = new CardData(i, numberOfRows, numberOfColumns);
		}
		this.state = State.Idle;
		this.gameType = gameType;
		// -1 means no ball has been called yet; GetTotalCalled turns it into 0.
		this.currentBall = -1;
		// The first call comes at one interval, so starting from minGameTime -100 the clock runs
		// 100 seconds plus one interval before the first ball.
		this.currentCallTime = this.CallInterval();
		this.nextCallTime = this.CallInterval();
		this.powerUpMeterLevel = 0.0f;
		this.powerUpMeterUses = 0;
		// The cooldown end equals the current time, so the meter starts out of cooldown, since the
		// cooldown check needs gameTime strictly below this value.
		this.powerUpMeterCooldownEnd = this.gameTime;
		this.selectedPowerUp = null;
		this.miscRewards = new List<ContextualGameRewardData>();
		GameController.KV().NotifyEventObservers(this, Event.NewGame);
	}

	public void DefineBallOrder(BallData[] balls) {
		this.ballOrder = balls;
		this.ballIndex = new Dictionary<int, int>();
		for (int i = 0; i < this.ballOrder.Length; i++) {
			// Maps each ball number to its position in the call order; NumberCalled compares that
			// position with currentBall.
			this.ballIndex[this.ballOrder[i].number] = this.ballOrder[i].index;
		}
	}

	public void DefineCardNumbers(int cardIndex, int[,] numbers) {
		this.cardData[cardIndex].DefineCardNumbers(numbers);
	}

	public BallData GetBallData(int index) {
		return this.ballOrder[index];
	}

	public CardData GetCardData(int cardIndex) {
		return this.cardData[cardIndex];
	}

	public int GetTotalCalled() {
		return Mathf.Max(this.currentBall + 1, 0);
	}

	public void UpdateBingosRemaining() {
		// Example: maxBingos 20, 3 winners, numPlayerBingosLocal 2 and numPlayerBingos 1 give 20 -
		// 3 - 2 + 1 = 16.
		this.bingosRemaining = (this.maxBingos - this.winners.Count) - this.numPlayerBingosLocal + this.numPlayerBingos;
	}

	public bool NumberCalled(int number) {
		// Nothing counts as called before play starts or before a ball order exists.
		if (this.state == State.Idle || this.state == State.Waiting || this.ballIndex == null) {
			return false;
		}
		// A number missing from the ball order throws KeyNotFoundException.
		return this.currentBall >= this.ballIndex[number];
	}

  public bool IsPowerUpMeterInCooldown()
  {
    return this.gameTime < this.powerUpMeterCooldownEnd;
  }

	public void AddMiscReward(ContextualGameRewardData gameRewardData) {
		this.miscRewards.Add(gameRewardData);
	}
}
