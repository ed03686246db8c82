/*
 * Runs lobby-level actions: crash recovery at startup, opening the coin, cherry and general
 * stores, starting the game flow that matches the current stage's rule set, and timing
 * friend-progress requests. Its state lives in public fields that other components read, above all
 * currentStageKey. CurrentStage resolves that key, and SnapToStage broadcasts it through
 * stageSnapNotifier to listeners such as StagesController. The store methods share one
 * currencyStore reference and one dialog queue name. All of them refuse to open while
 * lobbyIsTransitioning is set or a summaryView is present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LobbyController : BaseController
{
	public LobbySceneController lobbySceneController = null;
	public GameSummaryView summaryView { get; set; }
	public string currentStageKey = null;
	private StoreView generalStore = null;
	private CurrencyStoreView currencyStore = null;
	public Dictionary<int, List<FriendProgress>> friendsProgressMap = null;
	/// <summary>
	/// Every store-opening method checks this first and returns without opening anything while it
	/// is true.
	/// </summary>
	public bool lobbyIsTransitioning = false;
	/// <summary>
	/// Holds the argument of the most recent ShowCardSelect call.
	/// </summary>
	public bool cardSelectFromLastGame = false;

	public override void Initialize ()
	{
		VelrilixDebug.Log("LobbyController::Start", null);
		base.Initialize ();
	}

	public override void LoadContent() {

		base.LoadContent();
	}

	/// <summary>
	/// Marks crash info as checked. Only when the last round was left unfinished without a pause
	/// does it log any saved crash trace and, if the RefundOnCrash feature is on, return the last
	/// recorded token and coin spend and show the crash window.
	/// </summary>
	public void CheckCrashInfo() {
		BingoPop.hasCheckedCrashInfos = true;
		//check crash stuff (writes player prefs before tracking errors) and then cleans them up for next time
		// reward users for crash if they're in an active state
		// present ui window
		if (PlayerPrefs.GetInt("did_finish_round", 1) == 0 && PlayerPrefs.GetInt("did_trigger_pause", 0) == 0) {
			String crashData = PlayerPrefs.GetString("last_crash_data");
			// The trace is cleared right after it is read and before the analytics send, so each
			// stored trace is consumed once.
			PlayerPrefs.SetString("last_crash_data", string.Empty);
			if(!String.IsNullOrEmpty(crashData))
			{
				VelrilixDebug.Log("Recovered from a previously crashed build:", null);
				VelrilixDebug.Log(crashData, null);
				AnalyticsLogger.Create("crash", "signal_crash")
					.EventData("stacktrace", crashData)
					.Send();
			}

			int possibleLostTokens = PlayerPrefs.GetInt("last_spent_tokens");
			int possibleLostCoins = PlayerPrefs.GetInt("last_spent_coins");
			if(BingoPop.Instance.userController.features.IsFeatureEnabled("RefundOnCrash"))
			{
				if(possibleLostTokens > 0 || possibleLostCoins > 0) {

					if(possibleLostTokens > 0) {
						VelrilixDebug.Log("Restoring " + possibleLostTokens + " tokens to user from previous session due to crash detection", null);
					}
					if(possibleLostCoins > 0) {
						VelrilixDebug.Log("Restoring " + possibleLostCoins + " coins to user from previous session due to crash detection", null);
					}

					// Both transactions run whenever either amount is above zero; for example, 5
					// tokens and 0 coins still passes 0 for cash.
					BingoPop.Instance.userController.Inventory.Transaction("tokens", possibleLostTokens, "crash_recovery", "crash_recovery");
					BingoPop.Instance.userController.Inventory.Transaction("cash", possibleLostCoins, "crash_recovery", "crash_recovery");

					// The window appears only when a refund was made, because its text tells the
					// player that currency was restored.
					ShowCrashMessage();
				}
			}
		}
		
		// This runs whether or not recovery happened, clearing the prefs read above before the
		// next session.
		BingoPop.ResetCrashPlayerPrefs();
	}
	
	/// <summary>
	/// Builds a confirm-only generic window with the CrashView description and a cherry icon, sets
	/// it to close on confirm, shows it and returns it so callers can attach to it.
	/// </summary>
	public static GenericWindowView ShowCrashMessage(){
		GenericWindowView crashView = GenericWindowView.InstantiateGenericWindowView(
			"Oops! We detected a crash in your last game. Not to worry, your cherries and coins have been restored. Happy Bingos!", 
			ViewDescriptionHelper.GetView("CrashView"), 
			"Sprites/Icons/iconGiantCherry",
			false,false,"BP#Ok",
			null, null, null
		);
		crashView.SetAutoCloseOnConfirm(true);
		crashView.Show();
		return crashView;
	}

	/// <summary>
	/// Static, so it reads currentStageKey through the BingoPop singleton's lobbyController rather
	/// than through any particular instance. The key is passed straight to GetStageByKey without a
	/// check.
	/// </summary>
	public static StageData CurrentStage() {
		return BingoPop.Instance.userController.stages.GetStageByKey(BingoPop.Instance.lobbyController.currentStageKey);
	}

	string storeName = string.Empty;

	public enum Event {
		liked,
		ShowCardSelect,
		HideCardSelect,
		ShouldHideCardSelect,
		SnapToStage,
	}
	
	public string welcomeTutorialPrefab = "Animations/Tutorial/finishedTutorialAnimation";

	/// <summary>
	/// An empty argument re-snaps to the current stage, as when StagesController.Start passes
	/// string.Empty. Observers of SnapToStage, such as StagesController.SnapToCurrentStage, then
	/// scroll the carousel.
	/// </summary>
	public void SnapToStage(string stageKey = "") {
		if (String.IsNullOrEmpty(stageKey)) {
			stageKey = currentStageKey;
		}
		
		currentStageKey = stageKey;
		this.stageSnapNotifier.NotifyEventObservers(this, Event.SnapToStage);
	}

	/// <summary>
	/// A value of -1 marks a figure as not recorded. RecordUserHudValues fills all three from the
	/// user's inventory and XP, and ResetRecordedValues sets them back to -1.
	/// </summary>
	public int recordedCherries = -1;
	public int recordedCoins = -1;
	public int recordedXP = -1;

	public void RecordUserHudValues() {
		recordedCherries = BingoPop.Instance.userController.Inventory.Tokens;
		recordedCoins = BingoPop.Instance.userController.Inventory.Coins;
		recordedXP = BingoPop.Instance.userController.Xp;
	}

	public void ResetRecordedValues() {
		recordedCherries = -1;
		recordedCoins = -1;
		recordedXP = -1;
	}

	/// <summary>
	/// Returns the sibling index of the token HUD icon's parent, or -1 when no lobby scene
	/// controller is assigned.
	/// </summary>
	public int GetSiblingIndexBelowHud() {
		if(lobbySceneController != null) {
			return lobbySceneController.iconTokensHud.transform.parent.GetSiblingIndex();
		}
		
		return -1;
	}

	public KVNotifier cardSelectNotifier = new KVNotifier();

	/// <summary>
	/// Marks the ClickedLobbySwitch tutorial step as done, then starts the game flow for the
	/// current stage's rule set. Any rule set not listed here falls back to the Standard flow.
	/// </summary>
	public void ShowCardSelect(bool fromlastGame = false) {
		BingoPop.Instance.tutorialController.SetHasCompletedTutorial(TutorialController.State.ClickedLobbySwitch, true);
		cardSelectFromLastGame = fromlastGame;

		StageData stage = CurrentStage();
		switch(stage.Mode().ruleSet) {
		case "high_stakes":
			BingoPop.Instance.gameFlowController.StartFlow(GameFlowController.GameFlowType.HighStakes);
			break;
		case "free_high_stakes":
			BingoPop.Instance.gameFlowController.StartFlow(GameFlowController.GameFlowType.FreeRoundHighStakes);
			break;
		case "hidden_object_fish":
			BingoPop.Instance.gameFlowController.StartFlow(GameFlowController.GameFlowType.GoneFishing);
			break;
		case "hidden_object_new":
			BingoPop.Instance.gameFlowController.StartFlow(GameFlowController.GameFlowType.NewHiddenObject);
			break;
		default:
			BingoPop.Instance.gameFlowController.StartFlow(GameFlowController.GameFlowType.Standard);
			break;
		}
	}

	/// <summary>
	/// Every currency store dialog uses this queue name; each show method enqueues its window and
	/// then swaps straight to it.
	/// </summary>
	private static String CurrencyStoreQueue = "CurrencyStoreView";

	/// <summary>
	/// Opens a cash store only when no currency store is recorded or the recorded one sells another
	/// product type. With the cherry store up, this replaces it; with a cash store up, it does
	/// nothing.
	/// </summary>
	public void ShowCashStore() {
		if(lobbyIsTransitioning) {
			return;
		}

		if(summaryView == null) {
			if(currencyStore == null || currencyStore.currencyStoreListView.productType != "cash") {
				storeName = "Coins";
				new StoreLogger(storeName).LogStoreOpen();
				currencyStore = CurrencyStoreView.InstantiateWindowView();
				currencyStore.SetProductType("cash");
				currencyStore.storeName = storeName;
				currencyStore.SetTitle("BP#Coins", true);
                DialogController.ShowInQueue(currencyStore, CurrencyStoreQueue);
                DialogController.SwapToNextInQueue(CurrencyStoreQueue, true);
				// The regular cash store requests video ads, but the impulse variant does not.
				BingoPop.Instance.adController.RequestVideoAds("cash", AdsController.WatchType.Video);
			}
		}
	}
	
	/// <summary>
	/// Works like ShowCashStore, but the window is titled for a coin shortage, stores actionCost,
	/// and rewrites its KeepPlayingText child. A window without that child throws here.
	/// </summary>
	public void ShowImpulseCashStore(int actionCost) {
		if (lobbyIsTransitioning) {
			return;
		}

		if (summaryView == null) {
			if (currencyStore == null || currencyStore.currencyStoreListView.productType != "cash") {
				storeName = "ImpulseCoins";
				new StoreLogger(storeName).LogStoreOpen();
				currencyStore = CurrencyStoreView.InstantiateWindowView(
					false, true
				);
				currencyStore.SetProductType("cash");
				currencyStore.actionCost = actionCost;
				currencyStore.storeName = storeName;
				currencyStore.SetTitle("BP#Not Enough Coins...", true);
				currencyStore.transform.FindChild("KeepPlayingText").gameObject.GetComponent<BPText>().SetText("Keep on playing with some extra Coins");
                DialogController.ShowInQueue(currencyStore, CurrencyStoreQueue);
                DialogController.SwapToNextInQueue(CurrencyStoreQueue, true);
			}
		}
	}

	/// <summary>
	/// When the lobby is transitioning, onHide is called at once with null so the caller's
	/// continuation still runs. When the store opens, onHide joins the window's hideObservers. In
	/// the remaining skip cases it is never called.
	/// </summary>
	public void ShowCherryStore(Action<DialogView> onHide = null) {
		if(lobbyIsTransitioning) {
			if(onHide != null) {
				onHide(null);
			}

			return;
		}

		if(summaryView == null) {
			if(currencyStore == null || currencyStore.currencyStoreListView.productType != "tokens") {
				storeName = "Cherries";
				new StoreLogger(storeName).LogStoreOpen();
				currencyStore = CurrencyStoreView.InstantiateWindowView();
				currencyStore.SetProductType("tokens");
				currencyStore.storeName = storeName;
				currencyStore.SetTitle("BP#Cherries", true);

				if(onHide != null) {
					currencyStore.hideObservers += new DialogView.AnimationObserver(onHide);
				}

                DialogController.ShowInQueue(currencyStore, CurrencyStoreQueue);
                DialogController.SwapToNextInQueue(CurrencyStoreQueue, true);
				BingoPop.Instance.adController.RequestVideoAds("tokens", AdsController.WatchType.Video);
			}
		}
	}

	/// <summary>
	/// Cherry counterpart of ShowImpulseCashStore, with the same lookup of the KeepPlayingText
	/// child.
	/// </summary>
	public void ShowImpulseCherryStore(int actionCost) {
		if (lobbyIsTransitioning) {
			return;
		}

		if (summaryView == null) {
			if (currencyStore == null || currencyStore.currencyStoreListView.productType != "tokens") {
				storeName = "ImpulseCherries";
				new StoreLogger(storeName).LogStoreOpen();
				currencyStore = CurrencyStoreView.InstantiateWindowView(
					false, true
				);
				currencyStore.SetProductType("tokens");
				currencyStore.actionCost = actionCost;
				currencyStore.storeName = storeName;
				currencyStore.SetTitle("BP#Not Enough Cherries...", true);
				currencyStore.transform.FindChild("KeepPlayingText").gameObject.GetComponent<BPText>().SetText("Keep on playing with some extra Cherries");
                DialogController.ShowInQueue(currencyStore, CurrencyStoreQueue);
                DialogController.SwapToNextInQueue(CurrencyStoreQueue, true);
			}
		}
	}

	/// <summary>
	/// Hides any recorded currency store immediately. If a general store is already recorded, the
	/// currency store's seamless overlay is turned off; otherwise its overlay hide animation is. A
	/// new general store is created only when none is recorded.
	/// </summary>
	public void ShowGeneralStore() {
		if(lobbyIsTransitioning) {
			return;
		}

		if(summaryView != null) {
			return;
		}

		if(currencyStore != null) {
			if(generalStore != null) {
				currencyStore.autoSeamlessOverlay = DialogController.ConditionalBool.False;
			} else {
				currencyStore.animateOverlayOnHide = DialogController.ConditionalBool.False;
			}
			
			currencyStore.Hide(0);
		}

		if(generalStore == null) {
			new StoreLogger("Shop").LogStoreOpen();
			generalStore = StoreView.InstantiateWindowView();
			generalStore.Show();
		}
	}
	
	/// <summary>
	/// Performs the same steps as ShowGeneralStore and logs the open as Shop.
	/// </summary>
	public void ShowCardBackStore() {
		if(lobbyIsTransitioning) {
			return;
		}
		
		if(summaryView != null) {
			return;
		}
		
		if(currencyStore != null) {
			if(generalStore != null) {
				currencyStore.autoSeamlessOverlay = DialogController.ConditionalBool.False;
			} else {
				currencyStore.animateOverlayOnHide = DialogController.ConditionalBool.False;
			}
			
			currencyStore.Hide(0);
		}
		
		if(generalStore == null) {
			new StoreLogger("Shop").LogStoreOpen();
			generalStore = StoreView.InstantiateWindowView();
			generalStore.Show();
		}
	}

	public KVNotifier stageSnapNotifier = new KVNotifier();

	/// <summary>
	/// Number of seconds between friend-progress requests.
	/// </summary>
	public float friendsProgressUpdateInterval = 600.0f;
	/// <summary>
	/// Starting one interval below zero makes ShouldRequestFriendsProgress return true as soon as
	/// Time.time passes 0.
	/// </summary>
	public float friendsProgressUpdateTime = (-600.0f); // make sure we update friends progress first thing

	public void UpdateFriendsProgressUpdateTime() {
		friendsProgressUpdateTime = Time.time;
	}

	public void ResetFriendsProgressUpdateTime() {
		// Setting the time one interval back makes the next check due immediately, whatever the
		// interval is.
		friendsProgressUpdateTime = -friendsProgressUpdateInterval;
	}

	/// <summary>
	/// Returns true once more than the interval has passed since the last update; for example,
	/// after an update at 100 s with a 600 s interval, requests resume after 700 s.
	/// </summary>
	public bool ShouldRequestFriendsProgress() {
		if(Time.time > friendsProgressUpdateTime + friendsProgressUpdateInterval) {
			return true;
		}

		return false;
	}
}
