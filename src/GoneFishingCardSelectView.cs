/*
 * Card count selection window for the fishing mode. The factory binds it to the lobby's current
 * stage key, starts the game flow with the stage's rule set, and swaps the close button's handler
 * for a card select back button. Start subscribes to the lobby's hide signal and OnDestroy
 * unsubscribes. SelectNumberOfCards and MoveToCollectionScreen each set a pending flag and hide.
 * HideComplete reads those flags to advance the flow or open the collection view, then announces
 * that card select has hidden.
 */
using System;
using UnityEngine;

public class GoneFishingCardSelectView : WindowController
{
    public ThemeNotifier themeNotifier;
    public WindowStateController windowStateController;
    public BPDynamicImage titleBubble;
    /// <summary>
    /// Both flags are cleared only in HideComplete, after being acted on. If neither is set, hiding
    /// just sends the HideCardSelect notification.
    /// </summary>
    bool pendingStartGame = false;
    bool pendingCollectionScreen = false;

    public string stageKey { get; set; }

    public static string CardSelectPrefab = "Prefabs/LobbyView/Gone Fishing/GoneFishingCardSelect";

    public static new GoneFishingCardSelectView InstantiateWindowView()
    {
        var window = (GoneFishingCardSelectView)WindowController.InstantiateWindowView(GoneFishingCardSelectView.CardSelectPrefab, ViewDescriptionHelper.GetView("GoneFishingCardSelectView"), Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud());
        window.hideObservers += window.HideComplete;
        window.stageKey = Singleton<BingoPop>.Instance.lobbyController.currentStageKey;

        var stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(window.stageKey);
        window.title = stage.name;
        // The game flow starts here, when the window is built, before any card count is chosen.
        Singleton<BingoPop>.Instance.gameController.OnGameFlowStart(stage.Mode().ruleSet);

        var controller = window.GetComponent<WindowController>();
        var view = (WindowView)controller.view;
        view.title.SetActive(true);
        view.titleBackground.SetActive(true);
        view.backButton.AddComponent<BDWindowStateControllerBackButton>().Setup(window.windowStateController);
        // The BDCloseButton handler is removed and replaced by a BPButton with
        // GoneFishingCardSelectBackButton set up for this window.
        Destroy(view.closeButton.GetComponent<BDCloseButton>());
        view.closeButton.AddComponent<BPButton>();
        view.closeButton.AddComponent<GoneFishingCardSelectBackButton>().Setup(window);

        window.SetTheme(LobbyController.CurrentStage().style.theme);
        Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.NotifyEventObservers(Singleton<BingoPop>.Instance.lobbyController, LobbyController.Event.ShowCardSelect);

        return window;
    }


    public override void Start() {
        base.Start();
        Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.AddEventObserver(LobbyController.Event.ShouldHideCardSelect, HideSignal);
    }

    public override void OnDestroy() {
        base.OnDestroy();
        // The singleton may already be gone during shutdown, so the observer is removed only while
        // it still exists.
        if (Singleton<BingoPop>.Instance != null) {
            Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.RemoveEventObserver(LobbyController.Event.ShouldHideCardSelect, HideSignal);
        }
    }

    /// <summary>
    /// Hides on the lobby's ShouldHideCardSelect event. No flag is set, so HideComplete only sends
    /// the notification unless a selection was already pending.
    /// </summary>
    void HideSignal(System.Object sender, System.Object key) {
        Hide();
    }

    public void SetTheme(string theme)
    {
        themeNotifier.theme = theme;
    }

    public void SelectNumberOfCards(int numberOfCards)
    {
        StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
        // Affordability is checked against the stage's cost for the requested card count. Failing
        // either check returns without hiding.
        if (stage.CostForGame(numberOfCards) > Singleton<BingoPop>.Instance.userController.Inventory.Tokens)
        {
            if (VelrilixAb.InGroup("BP_impulse_window", "new_flow") && Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
            {
                int cost = stage.CostForGame(numberOfCards);
                Singleton<BingoPop>.Instance.lobbyController.ShowImpulseCherryStore(cost);
            }
            else
            {
                ShowNotEnoughCherries();
            }

            return;
        }

        if (!stage.IsPackageReady())
        {
            ShowStageNotDownloaded();
            return;
        }

        pendingStartGame = true;
        // The card count is written to the shared game data only after both checks pass, just
        // before hiding.
        Singleton<BingoPop>.Instance.gameController.data.numPlayerCards = numberOfCards;

        Hide();
    }

    public static GenericWindowView ShowNotEnoughCherries()
    {
        string title = "You do not have enough cherries.\nWatch a video to get more?";

        GenericWindowView store = GenericWindowView.InstantiateGenericWindowView(title, ViewDescriptionHelper.GetView("NotEnoughCherriesView"),
                                                                                 "Sprites/Icons/iconNoMoney", false, false,
                                                                                 "BP#Yes!", null,
                                                                                 "BP#Later", null);
        store.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        // No close button is shown. Both answers close the dialog, and Yes also opens the token
        // store through BDShowStore.
        store.showCloseButton = DialogController.ConditionalBool.False;

        BDShowStore button = store.AddConfirmButtonComponent<BDShowStore>();
        button.storeType = BPStore.StoreType.Tokens;

        store.SetAutoCloseOnConfirm(true);
        store.SetAutoCloseOnReject(true);

        store.Show();

        return store;
    }

    public static GenericWindowView ShowStageNotDownloaded()
    {
        GenericWindowView alert = GenericWindowView.InstantiateGenericWindowView("BP#Sorry, this stage hasn't downloaded yet!\\nPlease come back later.", ViewDescriptionHelper.GetView("DownloadIncompleteView"),
                                                                                 "Sprites/Dialogs/Modals/uhOh", false, false,
                                                                                 "BP#Ok", null,
                                                                                 null, null);
        alert.SetAutoCloseOnConfirm(true);
        alert.Show();
        return alert;
    }

    public override void Show(float delay = 0)
    {
        base.Show(delay);
    }

    public void MoveToCollectionScreen()
    {
        pendingCollectionScreen = true;
        Hide();
    }

    public void HideComplete(DialogView dialog)
    {
        if (pendingStartGame)
        {
            Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
            pendingStartGame = false;
        }
        else if(pendingCollectionScreen)
        {
            // The collection view is queued under GoneFishing and swapped in at once.
            var instantiatedCollectionView = GoneFishingCollectionView.InstantiateWindowView();
            DialogController.ShowInQueue(instantiatedCollectionView, "GoneFishing");
            DialogController.SwapToNextInQueue("GoneFishing", true);

            pendingCollectionScreen = false;
        }

        // Sent on every hide, whatever the pending flags were.
        Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.NotifyEventObservers(this, LobbyController.Event.HideCardSelect);
    }
}
