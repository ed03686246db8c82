/*
 * Card-select window where the player picks how many cards to play on the current stage.
 * InstantiateWindowView builds the window, registers HideComplete, starts the game flow for the
 * stage's rule set, adapts the window chrome and sets the theme that sections observe.
 * SelectNumberOfCards either opens a store or error dialog, or marks a pending start and hides.
 * HideComplete then advances or exits the game flow according to that flag and announces
 * HideCardSelect. A ShouldHideCardSelect event hides the window through HideSignal.
 */
using UnityEngine;

public class CardSelectView : WindowController
{
    public static string CardSelectPrefab = "Prefabs/LobbyView/CardSelectView";
    public ThemeNotifier themeNotifier;
    public BPDynamicImage titleBubble;
    public WindowStateController windowStateController;

    public string stageKey { get; set; }

    /// <summary>
    /// Set only when a card count passes every check; tells HideComplete to advance the flow
    /// instead of exiting it, and is cleared after use.
    /// </summary>
    private bool pendingStartGame;

    public static CardSelectView InstantiateWindowView()
    {
        CardSelectView cardSelectView =  (CardSelectView)WindowController.InstantiateWindowView(
            CardSelectView.CardSelectPrefab,
            ViewDescriptionHelper.GetView("CardSelectView"),
            Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud()
        );

        // Every hide runs HideComplete, whether from a selection, the back flow or HideSignal.
        cardSelectView.hideObservers += cardSelectView.HideComplete;
        cardSelectView.stageKey = Singleton<BingoPop>.Instance.lobbyController.currentStageKey;

        cardSelectView.titleBubble.SetBaseSprite("Assets/Bundles/Auto/Sprites/Lobby/StageBubbles/" + cardSelectView.stageKey + "Bubble.png");

        // Until we unload on game over.
        var stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(cardSelectView.stageKey);
        // The game flow starts here, before any card count is chosen, which is why a hide without
        // a selection calls ExitFlow.
        Singleton<BingoPop>.Instance.gameController.OnGameFlowStart(stage.Mode().ruleSet);

        // Done like this for now so
        // that the theme changes are
        // handled through the default
        // notifier. This screen will
        // likely be rewritten though.
        var windowController = cardSelectView.GetComponent<WindowController>();
        var windowView = (WindowView) windowController.view;
        windowView.title.SetActive(false);
        windowView.titleBackground.SetActive(false);

        // The back button is bound to this window's state controller.
        var bdBack = windowView.backButton.AddComponent<BDWindowStateControllerBackButton>();
        bdBack.Setup(cardSelectView.windowStateController);

        windowView.AddToForeground(cardSelectView.titleBubble.gameObject);

        // Sets the theme on the notifier that the sections observe.
        cardSelectView.SetTheme(LobbyController.CurrentStage().style.theme);

        Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.NotifyEventObservers(Singleton<BingoPop>.Instance.lobbyController, LobbyController.Event.ShowCardSelect);

        return cardSelectView;
    }

    public override void Start()
    {
        base.Start();

        Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.AddEventObserver(LobbyController.Event.ShouldHideCardSelect, HideSignal);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // The singleton may already be gone during teardown, in which case unsubscribing is
        // skipped.
        if (Singleton<BingoPop>.Instance != null)
        {
            Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.RemoveEventObserver(LobbyController.Event.ShouldHideCardSelect, HideSignal);
        }
    }

    private void HideSignal(object sender, object key)
    {
        this.Hide(0f);
    }

    public void SetTheme(string theme) 
    {
        this.themeNotifier.theme = theme;
    }

    public void SelectNumberOfCards(int numberOfCards)
    {
        StageData currentStage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(this.stageKey);

        // Checks run in order: cost against tokens, then package readiness; the game starts only
        // when both pass. E.g. cost 40 with 30 tokens opens a store even if the package is ready.
        if (currentStage.CostForGame(numberOfCards) > Singleton<BingoPop>.Instance.userController.Inventory.Tokens)
        {
            // The impulse store gets the full cost and needs the VelrilixAb group check to pass
            // and a network; otherwise the generic dialog is shown.
            if(VelrilixAb.InGroup("BP_impulse_window", "new_flow") && Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable()){
                int cost = currentStage.CostForGame(numberOfCards);
                Singleton<BingoPop>.Instance.lobbyController.ShowImpulseCherryStore(cost);
            }
            else{
                ShowNotEnoughCherries();
            }
        }
        else if (!currentStage.IsPackageReady())
        {
            ShowStageNotDownloaded();
        }
        else
        {
            this.pendingStartGame = true;
            // The card count is stored before hiding so it is already set when HideComplete
            // advances the flow.
            Singleton<BingoPop>.Instance.gameController.data.numPlayerCards = numberOfCards;
            this.Hide(0f);
        }
    }

    public static GenericWindowView ShowNotEnoughCherries()
    {
        GenericWindowView genericWindowView = GenericWindowView.InstantiateGenericWindowView(
            "BP#You do not have enough cherries.\\nWould you like to buy more?",
            ViewDescriptionHelper.GetView("NotEnoughCherriesView"),
            "Sprites/Icons/iconNoMoney"
        );

        genericWindowView.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        genericWindowView.showCloseButton = DialogController.ConditionalBool.False;
        // Confirming opens the token store; there is no close button, and either answer closes the
        // dialog.
        BDShowStore showStore = genericWindowView.AddConfirmButtonComponent<BDShowStore>();
        showStore.storeType = BPStore.StoreType.Tokens;
        genericWindowView.SetAutoCloseOnConfirm(true);
        genericWindowView.SetAutoCloseOnReject(true);

        genericWindowView.Show(0f);
        return genericWindowView;
    }

    public static GenericWindowView ShowStageNotDownloaded()
    {
        GenericWindowView genericWindowView = GenericWindowView.InstantiateGenericWindowView(
            "BP#Sorry, this stage hasn't downloaded yet!\\nPlease come back later.",
            ViewDescriptionHelper.GetView("DownloadIncompleteView"),
            "Sprites/Dialogs/Modals/uhOh"
        );

        genericWindowView.SetAutoCloseOnConfirm(true);
        genericWindowView.Show(0f);
        return genericWindowView;
    }

    public override void Show(float delay = 0)
    {
        // When reopened from the last game, it jumps to the collection state if unmerged postcard
        // pieces exist, fewer than three postcards are complete and a network is available; the
        // state change happens before the base Show.
        if (Singleton<BingoPop>.Instance.lobbyController.cardSelectFromLastGame 
            && Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Unmerged(this.stageKey)) > 0 
            && Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(this.stageKey)) < 3
            && Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
        {
            this.windowStateController.GoToState("collection");
        }

        base.Show(delay);
    }

    public void HideComplete(DialogView dialog)
    {
        VelrilixDebug.LogError("AAAAA hide complete");
        if (this.pendingStartGame)
        {
            Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
            this.pendingStartGame = false;
        }
        else
        {
            VelrilixDebug.LogError("AAAAA EXIT FLOW");
            Singleton<BingoPop>.Instance.gameFlowController.ExitFlow();
        }

        // Observers hear HideCardSelect after the flow has advanced or exited.
        Singleton<BingoPop>.Instance.lobbyController.cardSelectNotifier.NotifyEventObservers(this, LobbyController.Event.HideCardSelect);
    }
}
