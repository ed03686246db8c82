/*
 * Drives one game round from a shared singleton instance. InitializeGame takes the stage key
 * picked in the lobby and skins the scene, OnGameFlowStart builds the rule-set-specific data
 * object, and PrepareForGame tears down old logic, chooses the tutorial, online or offline game
 * type and builds new logic. Static helpers let other code reach the current stage, state, type
 * and notifier through the singleton. Power-up meter calls read and write data and forward to
 * logic, so data must exist first and logic for the select and activate calls.
 */
using System;
using UnityEngine;
using System.Linq;

public class GameController : BaseController
{
	public KVNotifier kv = new KVNotifier();

	public string stageKey = "stage1";
	[HideInInspector]
	public string theme { get; protected set; }

	public GameSceneController gameSceneController;
	[HideInInspector]
	public GameLogic logic;
	public GameData data;
	public KlondikeGameData solitaireGameData;
	public bool dismissHelpOnStart = true;
	public const string victoryMusic = "Audio/Music/Victory";
	private int _numTimesPlayedStage = 0;

	public static KVNotifier KV()
	{
		return Singleton<BingoPop>.Instance.gameController.kv;
	}

	public static StageData CurrentStage()
	{
		return Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(
			Singleton<BingoPop>.Instance.gameController.stageKey);
	}

	public static GameData.State GetGameState()
	{
		return  Singleton<BingoPop>.Instance.gameController.data.state;		
	}
	public static GameData.Type GetGameType()
	{
		return  Singleton<BingoPop>.Instance.gameController.data.gameType;
	}
	
	public int numTimesPlayedStage
	{
		get
		{
			// guard against lobby/showgame sceners where there is no stage data		
			if (Singleton<BingoPop>.Instance.gameController.stageKey != null)
			{
				// The count is reread from PlayerPrefs on every get; the key is "HasPlayed" plus
				// the stage key, and a key never saved reads as 0.
				_numTimesPlayedStage = PlayerPrefs.GetInt("HasPlayed"+Singleton<BingoPop>.Instance.gameController.stageKey);
				return _numTimesPlayedStage;
			}
			return 0;			
		}

		// Assignments are discarded; the stored count changes only through UpdatePlayerPrefs.
		private set {}
	}

	void CreateGameData(string ruleSet)
	{
		solitaireGameData = new KlondikeGameData();
		// Any rule-set string other than these two gets default data.
		if (ruleSet == "high_stakes")
		{
			data = new GameDataHighStakes();
			data.log.highStakesBetsGeneraLog = new GameLog.HighStakesBetsGeneralLog();
			data.log.powerupsGeneralLog = new GameLog.PowerupsGeneralLog();
			data.log.highStakesGameSummaryLog = new GameLog.HighStakesGameSummaryLog();

		} 
		else if (ruleSet == "hidden_object_fish")
		{
			data = new GameDataGoneFishing();
			data.log.goneFishingGameSummaryLog = new GameLog.GoneFishingGameSummaryLog();
		}
		else
		{
			data = new GameDataDefault();			
		}
		// Set for every rule set, so for high stakes this replaces the log created above.
		data.log.powerupsGeneralLog = new GameLog.PowerupsGeneralLog();
	}

	///
	/// GameController overrides
	///
	public override void Initialize()
	{
	}

	public override void LoadContent()
	{
		VelrilixDebug.Log("GameController::LoadContent");
	}

	///
	/// Initialization
	///
	public void InitializeGame()
	{
		stageKey = Singleton<BingoPop>.Instance.lobbyController.currentStageKey;
	    
        if (VelrilixEnvironment<BingoEnvironment>.Instance.DebugIgnoreSavedData && stageKey != "stage1")
        {
            throw new ArgumentException("Only stage1 is valid if NetworkData.DebugIgnoreSavedData is set", "GameController");
        }
        
	    // CurrentStage looks the stage up by the stageKey of the singleton's gameController.
	    theme = CurrentStage().style.theme;
	    
        gameSceneController.gameBackground.SetBaseSprite(
            "Assets/Bundles/Auto/Sprites/Stages/Themes/" + stageKey + "/backgroundGame.jpg", false, false);

		gameSceneController.callBoard.SetSprites(stageKey);
		gameSceneController.callRunway.SetSprites(stageKey);
	}
	
	///
	/// Transitions
	///
	public void AnimateCardsOut()
	{
		foreach(CardView cv in gameSceneController.cardContainer.GetComponentsInChildren<CardView>())
		{
			cv.AnimateOut();
		}
	}

	public void OnGameFlowStart(string ruleSet)
	{
		CreateGameData(ruleSet);
	}
	
	void NewGame(string stageKey, GameData.Type gameType)
	{
		data.NewGame(stageKey, gameType);
	}

	public void PrepareForGame()
	{
		// Destroy currently running game logic, if any
		VelrilixDebug.Log("PrepareForGame: " + Singleton<BingoPop>.Instance.gameController.data.numPlayerCards);
		DestroyGameLogic();

		AnimateCardsOut();

		// Until the rigged-game tutorial step is done, the type is always Tutorial. After that,
		// Online needs the network up, NewGameMaster ready and the debug offline flag off;
		// otherwise Offline.
		if (Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.PlayedRiggedGame))
		{
			if(Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable() && 
			   NewGameMaster.ReadyForOnlineGame() && 
			   VelrilixEnvironment<BingoEnvironment>.Instance.DebugOfflineGame != true)
            {
				NewGame(stageKey, GameData.Type.Online);
			}
			else
			{
				NewGame(stageKey, GameData.Type.Offline);
			}
		}
		else
		{
			NewGame(stageKey, GameData.Type.Tutorial);
		}

		// Logic is built only after NewGame, so it starts from the reset data.
		CreateGameLogic();
	}
	
	///
	/// Game Logic
	///
	protected void CreateGameLogic()
	{
		// Without a scene controller no logic is built, and logic stays null after the destroy in
		// PrepareForGame.
		if (gameSceneController != null)
		{
			logic = GameLogic.LogicForStage(gameSceneController.gameLogicObject);
			logic.Initialize();
		}
	}

	public void DestroyGameLogic()
	{
		if (logic != null)
		{
			NotifyAndDestroy.Behaviour(logic);
			// Clearing the reference makes a second DestroyGameLogic call do nothing.
			logic = null;
		}
	}
	
	///
	/// Power-ups
	///
	public void ShowExtraCallsView()
	{
		data.log.LogShowExtraCalls (CurrentStage ().extraCallsCost);
		var extraCallsView = ExtraCallsView.InstantiateWindowView();
		extraCallsView.Show();
	}

	public void ShowHowToPlayView()
	{
		// check if can show view
		if (data.state == GameData.State.Starting)
		{
			BDBetPerCard.ShowGameHelp();
		}
		
	}
	
	//
	// HELPERS
	//
	public void UpdatePlayerPrefs()
	{
		// Example: a stored count of 2 is read here and 3 is written back.
		int numTimesPlayed = numTimesPlayedStage;
		PlayerPrefs.SetInt("HasPlayed"+Singleton<BingoPop>.Instance.gameController.stageKey, numTimesPlayed +1);				
		PlayerPrefs.Save();
	}
	///
	/// Transitions
	///

	public void GoToLobbyAndShowGameSummary()
	{
		if (Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.UsedPowerup) == false)
		{
			Singleton<BingoPop>.Instance.tutorialController.RemoveArrows(TutorialController.TutorialStep.UsedPowerup);
		}

		Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
	}

	public void ShowSlotMachine()
	{
		data.log.LogSlotMachineOpen();

		Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
	}


	/// Called when a call is made to increment the power up meter				
	public void IncrementPowerUpMeterFill()
	{
		// No fill accumulates while the meter is in cooldown.
		if (data.IsPowerUpMeterInCooldown())
		{
			return;
		}
		
		float fill = 0f;
		// Each level whose uses threshold is met overwrites fill, so the last matching level in
		// list order wins. Example: levels (0 uses, 0.1) and (5 uses, 0.2) with 6 uses give 0.2.
		foreach(PowerUpLevelData puld in CurrentStage().powerUpLevels)
		{
			if (data.powerUpMeterUses >= puld.uses)
			{
				fill = puld.fill;
			}
		}
		
		// Clamped to 1. Example: 0.9 + 0.2 gives exactly 1f, so the equality check below holds and
		// a power-up is selected.
		data.powerUpMeterLevel = Mathf.Min(1f, data.powerUpMeterLevel + fill);
		
		if (data.powerUpMeterLevel == 1)
		{
			SelectPowerUpForPowerUpMeter();
		}
	}
	
	public void ResetPowerUpMeterFill()
	{
		data.powerUpMeterLevel = 0;
	}
	
	public void SelectPowerUpForPowerUpMeter()
	{
		logic.SelectPowerUpForPowerUpMeter();
	}

	public bool ActivatePowerUp()
	{
		return logic.OnActivatePowerup();
	}
	
	//
	// Transition states
	//

	public void TransitionOut()
	{
		DestroyGameLogic();
		AnimateCardsOut();
		// Idle is set only after logic is destroyed and the cards are sent out.
		data.state = GameData.State.Idle;
	}

	///
	/// Theme Games
	///

	public void DebugSetTheme(string theme)
	{
		// The theme name also becomes the stage key, so later stage lookups use it.
		stageKey = theme;
		this.theme = theme;
		gameSceneController.themeNotifier.GetComponent<ThemeNotifier>().theme = theme;
	}

}
