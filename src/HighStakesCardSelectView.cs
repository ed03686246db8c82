/*
 * Builds and runs the high-stakes card selection window that sits between the lobby and a game.
 * InstantiateWindowView starts the game flow for the stage's rule set, loads the prefab and binds
 * the current stage. It also copies the stage name, id and jackpot availability into the shared
 * GameDataHighStakes log, then fills the header and the postcard progress meter. The play and
 * collection buttons set a pending flag and hide the window. HideComplete, registered as the hide
 * observer, reads those flags to advance the flow, return to the lobby and open the stage's
 * collection, or just return to the lobby and exit the flow. Update polls the network every frame
 * to enable or disable the collection button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class HighStakesCardSelectView : WindowController
{
    public ThemeNotifier themeNotifier;
    public WindowStateController windowStateController;
    public static string HighStakesCardSelectPrefab = "Prefabs/LobbyView/MultiBingo/MultiBingoCardSelectView";
    
    public GameObject cherryHudView;
    public PostcardStarsLobby puzzleStars;
    public PostcardView postcardView;
    public GameObject PostcardFader;
    public Text PostcardLevelUnlock;
    public BPText puzzleProgressText;
    public Image headerImage;
    public BPText headerText;
    public HighStakesBiddingController highStakesBiddingController;
    public GameDataHighStakes gameData;
    public GameObject leaderboardsButton;
    public GameObject GoToCollectionButton;
    
    /// <summary>
    /// Loaded once by SetStageData; UpdatePostcardMeter and ShowCollection dereference it, so both
    /// need InstantiateWindowView to have run first.
    /// </summary>
    private StageData stageData;
    /// <summary>
    /// Checked first in HideComplete, so a pending continue wins over a pending collection visit.
    /// </summary>
    private bool pendingContinueGame;
    private bool pendingGoToCollection;

    [HideInInspector]
    public List<Button> ButtonBlockers = new List<Button>();
    /// <summary>
    /// Set by PlayButtonClicked; once true, later play clicks stop before hiding or logging again,
    /// and nothing in this class sets it back to false.
    /// </summary>
    private bool ButtonsLocked;
     
    private StageLeaderboardData leaderboardData;
    
    /// <summary>
    /// -1 while online; otherwise Time.realtimeSinceStartup at the moment the network was last seen
    /// to drop.
    /// </summary>
    private float wentOfflineTime = -1.0f;
    private bool lastIsNetworkAvailable = true;

    public static HighStakesCardSelectView InstantiateWindowView()
    {
        BingoPop.Instance.gameController.OnGameFlowStart(LobbyController.CurrentStage().Mode().ruleSet);
        HighStakesCardSelectView view = (HighStakesCardSelectView)WindowController.InstantiateWindowView(HighStakesCardSelectView.HighStakesCardSelectPrefab, ViewDescriptionHelper.GetView("HighStakesCardSelectView"), BingoPop.Instance.lobbyController.GetSiblingIndexBelowHud(), WindowView.WindowTheme.Unset);
        view.SetTitle("Place Higher Bets to Earn BIG Rewards!", false);
        // Must run before anything below reads stageData for the log, the jackpot lookup, the
        // header or the postcard meter.
        view.SetStageData();
        // Seeded with the current state so that the first Update records an offline time only on a
        // real online-to-offline change.
        view.lastIsNetworkAvailable = BingoPop.Instance.networkStatusCentre.IsNetworkAvailable();
        view.gameData = (GameDataHighStakes)BingoPop.Instance.gameController.data;
        view.gameData.log.StageName = view.stageData.name;
        view.gameData.log.StageId = view.stageData.id;
        JackpotEventData jackpotEvent = BingoPop.Instance.userController.jackpotEvents.GetJackpotEventDataByStageKey(view.stageData.stageRef);
        view.gameData.jackpotAvailable = BingoPop.Instance.userController.jackpotEvents.ShouldJackpotBeAvailable(jackpotEvent);
        // Every hide, whatever button caused it, goes through HideComplete and its pending flags.
        view.hideObservers += new DialogView.AnimationObserver(view.HideComplete);
        view.SetTheme(LobbyController.CurrentStage().style.theme);
        BingoPop.Instance.lobbyController.cardSelectNotifier.NotifyEventObservers(BingoPop.Instance.lobbyController, LobbyController.Event.ShowCardSelect);
        view.headerImage.color = view.stageData.style.mainFrameColor;
        view.headerText.SetText(view.stageData.name, false, false);
        view.highStakesBiddingController.Initialize();

        // Starts hidden; Update only switches its BPButton state between Normal and Disabled and
        // never reactivates it.
        view.GoToCollectionButton.SetActive(false);

        view.UpdatePostcardMeter();
        return view;
    }

    public override void Show(float delay = 0.0f)
    {
        // Null entries are skipped; each live blocker gets BlockButtons as an extra click
        // listener.
        foreach (Button button in ButtonBlockers)
        {
            if (button != null)
                button.onClick.AddListener(BlockButtons);
        }
        base.Show(delay);
    }
    
    public void SetTheme(string theme)
    {
        themeNotifier.theme = theme;
    }

    // The leaderboards button: the stage's leaderboard window, themed by this window's stage.
    public void ShowLeaderboards()
    {
        LeaderboardController leaderboards = LeaderboardController.InstantiateWindowView();
        leaderboards.SetThemeNotifier(themeNotifier);
        leaderboards.Show();
    }
    
    public void PlayButtonClicked()
    {
        // The bidding controller is asked first, so it runs on every click; the lock is checked
        // only after it accepts.
        if (highStakesBiddingController.HandlePlayButtonClicked())
        {
            if (ButtonsLocked)
                return;
            // Set before Hide so that HideComplete advances the game flow instead of going back to
            // the lobby.
            pendingContinueGame = true;
            Hide(0f);
            ToggleLockButtons(true);
            // Copies the final bet per card, postcards per card and card count into the analytics
            // log for the game about to start.
            GameDataHighStakes data = (GameDataHighStakes)BingoPop.Instance.gameController.data;
            data.log.highStakesBetsGeneraLog.BetPerCard = data.currentBetPerCard;
            data.log.highStakesBetsGeneraLog.PostcardsPerCard = data.currentPostcardsPerCard;
            data.log.NumberOfCards = data.numPlayerCards;
        }
    }

    public void HideComplete(DialogView dialog)
    {
        if (pendingContinueGame == true)
        {
            BingoPop.Instance.gameFlowController.GoToNextStep();
            pendingContinueGame = false;
            return;
        }
        else if (pendingGoToCollection)
        {
            // ShowCollection runs as the transition's completion callback, once the lobby scene is
            // back; ExitFlow is called straight after the transition starts.
            BingoPop.Instance.viewStackController.TransitionBackTo(LobbySceneController.sceneName, true, () => ShowCollection());
            BingoPop.Instance.gameFlowController.ExitFlow();
        }
        else
        {
            BingoPop.Instance.viewStackController.TransitionBackTo(LobbySceneController.sceneName, true, null);
            BingoPop.Instance.gameFlowController.ExitFlow();
            return;    
        }
    }
    
    
    // Toggle for locking the myriad of buttons to make sure people dont spam
    public void ToggleLockButtons(bool _lock)
    {
        ButtonsLocked = _lock;
    }

    public bool GetButtonsLocked()
    {
        return ButtonsLocked;
    }

    public void UpdatePostcardMeter()
    {
        
        int collectedCount = BingoPop.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageData.stageRef));
        // The star count is one less than the completed postcards, so a stage with none completed
        // passes -1.
        puzzleStars.SetStars(collectedCount - 1);


        // Decide which pieces to show based on player's progress and which sets are completed
        string mergedKey = ItemConstants.Postcard.Merged(stageData.stageRef);
        string completeKey = ItemConstants.Postcard.Complete(stageData.stageRef);
        double mergedPostcards =  BingoPop.Instance.userController.Inventory.QuantityOfItem(mergedKey);
        double postcardsCompleted = BingoPop.Instance.userController.Inventory.QuantityOfItem(completeKey);
        int totalPieces = stageData.CurrentPostcardPieceCount();
        float fillAmount;
        int remainingPieces;

        // Works out the bar fill and piece count for the tier in progress. Example: none
        // completed, 30 merged, 40 pieces gives 0.75 and "75.0%".
        if (totalPieces == 0) // No active puzzles for this stage
        {
            fillAmount = 0;
            remainingPieces = 0;
        }
        else if (postcardsCompleted == 0) // Player has not completed any puzzle for this stage yet 
        {
            fillAmount = Mathf.Clamp01((float)mergedPostcards / totalPieces);
            remainingPieces = (int)mergedPostcards;
        }
        else if (postcardsCompleted >= stageData.postcardRewards.Count) // Player has completed all the puzzles for this stage
        {
            fillAmount = 1;
            remainingPieces = stageData.GetCurrentPostcardRewardForCompletion(stageData.postcardRewards.Count - 1).numPieces;
        }
        else // Player has completed some puzzles but not all
        {
            // Pieces merged beyond the finished tiers count toward the current one. Example: one
            // completed, a tier total of 40 and 50 merged gives 10 pieces, or 25.0% of a 40-piece
            // postcard.
            int totalPiecesAtTier = stageData.GetTotalPieceCountAtTier((int)postcardsCompleted);
            int collectingAtTier = (int)mergedPostcards - totalPiecesAtTier;
            fillAmount = Mathf.Clamp01((float)collectingAtTier / totalPieces);
            remainingPieces = collectingAtTier;
        }


        postcardView.UpdatePuzzleTextures();
     
    
        postcardView.SetPieces(remainingPieces, false);
        // "F1" gives one decimal place, for example 0.333 becomes "33.3%".
        puzzleProgressText.SetText((fillAmount * 100).ToString("F1") + "%", false, false);

        if (PostcardFader != null)
        {
            // Hidden first, then shown again with the unlock level only when the stage does not
            // show postcards yet.
            PostcardFader.SetActive(false);

            if (!stageData.ShouldShowPostcards())
            {
                PostcardFader.SetActive(true);
                PostcardLevelUnlock.text = stageData.getTrueUnlockLevel().ToString();
            }
        }
    }


    private void SetStageData()
    {
        // Only the first call picks up the current stage, but postcardView.Setup is repeated on
        // every call.
        if (stageData == null) {
            stageData = LobbyController.CurrentStage();
    	}
        postcardView.Setup(stageData);
    }
    
    private void BlockButtons()
    {   
        foreach (Button button in ButtonBlockers)
        {
            if (button != null)
                button.interactable = false;
        }
        // Blockers are disabled immediately and re-enabled by the coroutine after one second of
        // scaled game time.
        StartCoroutine(WaitThenOpen());
    }
    
    System.Collections.IEnumerator WaitThenOpen()
    {
        yield return new WaitForSeconds(1f);
        foreach (Button button in ButtonBlockers)
        {
            if (button != null)
                button.interactable = true;
        }
    }

    private void Update()
    {
        bool isNetworkAvailable = BingoPop.Instance.networkStatusCentre.IsNetworkAvailable();
        UpdateNetworkStatus(isNetworkAvailable);

        // gameData is null until InstantiateWindowView assigns it, so the button state is left
        // untouched before then.
        if (gameData != null)
        {
            if(isNetworkAvailable)
            {
                if(GoToCollectionButton != null)
                    GoToCollectionButton.GetComponent<BPButton>().state = BPButton.State.Normal;
            }
            else
            {
                if (GoToCollectionButton != null)
                    GoToCollectionButton.GetComponent<BPButton>().state = BPButton.State.Disabled;
            }
           
        }
    }

    private void UpdateNetworkStatus(bool isNetworkAvailable)
    {
        if (isNetworkAvailable)
        {
            wentOfflineTime = -1.0f;
        }
        else
        {
            // The timestamp is taken only on the online-to-offline change and stays fixed while
            // the network remains down.
            if (!isNetworkAvailable && lastIsNetworkAvailable)
            {
                wentOfflineTime = Time.realtimeSinceStartup;
            }
        }
        lastIsNetworkAvailable = isNetworkAvailable;
    }
    
    public void GoToCollection()
    {
        // HideComplete does the real work after the hide animation: it goes back to the lobby,
        // then opens the collection.
        pendingGoToCollection = true;
        Hide(0f);
    }


    public void ShowCollection()
    {
        List<CollectionData> eventsList = BingoPop.Instance.userController.collections.GetActiveCollectionEvents();
        CollectionData eventData = null;
        // Prefers an active collection event whose stage shortcut matches this stage.
        foreach (var collection in eventsList)
        {
            if(collection.stageShortcut == stageData.stageRef)
            {
                eventData = collection;
                break;
            }
        }

        // This is if the event is hidden currently or timewise not available
        if(eventData == null)
        {
            // Fallback: among active collection-event distributors for this stage, take the one
            // with the earliest start, since the strict comparison keeps the first of any tie.
            // Then find the event that uses its default reward group.
            RewardDistributorData eventDistributor = null;
            List<RewardDistributorData> distributors = BingoPop.Instance.userController.rewardDistributors.GetActiveDistributors(NDRewardDistributors.DistributorType.CollectionEvent);
            foreach(var distributor in distributors)
            {
                if(distributor.IsActiveForStage(stageData.stageRef))
                {
                    if(eventDistributor == null || eventDistributor.start > distributor.start)
                    {
                        eventDistributor = distributor;
                    }

                }
            }

            eventData = null;
            if (eventDistributor != null)
            {
                foreach (var collection in eventsList)
                {
                    if (collection.collectibleRewardGroupName == eventDistributor.defaultRewardGroupName)
                    {
                        eventData = collection;
                        break;
                    }
                }
            }


        }

        if (eventData != null)
        {
            CollectionHudView hudView = null;
            // The loop does not break, so the last hud view with a matching identifier is used; if
            // it is not a CollectionHudView, the cast gives null and nothing is shown.
            foreach (var v in BingoPop.Instance.lobbyController.lobbySceneController.eventHudController.hudViews)
                if (v.identifier == eventData.name)
                {
                    hudView = v as CollectionHudView;
                }

            if (hudView != null)
                hudView.ShowCollection();
            
        }
    }
}
