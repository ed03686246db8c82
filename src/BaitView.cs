/*
 * Window where the player picks one of three bait grades before a fishing game. The factory loads
 * the prefab and gives each bait panel its type and its cost from the stage. A panel click calls
 * BaitButtonPressed, which stores the choice on the game data and checks cherries and the stage
 * download. Only when both checks pass does it hide with pendingNewGame set, and HideComplete
 * reads that flag to move the game flow forward or back.
 */
using UnityEngine;

public class BaitView : WindowController
{
    public GameObject cherryHudView;
    public BPText BaitScreenText;

    public GoneFishingBaitPanel BaitOne;
    public GoneFishingBaitPanel BaitTwo;
    public GoneFishingBaitPanel BaitThree;

    public StageData stageData;

    public static string GoneFishingBaitViewPrefab = "Prefabs/LobbyView/Gone Fishing/GoneFishingBaitScreen";

    public static new BaitView InstantiateWindowView()
    {
        var window = (BaitView)WindowController.InstantiateWindowView(GoneFishingBaitViewPrefab, ViewDescriptionHelper.GetView("GoneFishingBaitView"), Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud());
        window.hideObservers += window.HideComplete;

        // The title text is read from this first lookup. The next lines replace stageData with the
        // stage fetched by the lobby's current stage key, and the bait costs and later cost checks
        // use that stage.
        window.stageData = LobbyController.CurrentStage();
        window.view.SetBackButtonAsCloseButton();
        window.view.AddToForeground(window.cherryHudView);

        window.BaitScreenText.SetText(window.stageData.goneFishinStageData.baitScreenTitle);       
        window.stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(Singleton<BingoPop>.Instance.lobbyController.currentStageKey);

        window.BaitOne.SetBaitType(GameDataGoneFishing.BaitType.standard, window.stageData.goneFishinStageData.standardBaitCost);
        window.BaitTwo.SetBaitType(GameDataGoneFishing.BaitType.better, window.stageData.goneFishinStageData.betterBaitCost);
        window.BaitThree.SetBaitType(GameDataGoneFishing.BaitType.super, window.stageData.goneFishinStageData.superBaitCost);

        return window;
    }

    /// <summary>
    /// Set only after all checks in BaitButtonPressed pass. Any other hide, such as the back
    /// button, leaves it false, so the flow steps back.
    /// </summary>
    bool pendingNewGame = false;
    public void HideComplete(DialogView dialog)
    {
        if (!pendingNewGame)
        {
            Singleton<BingoPop>.Instance.gameFlowController.GoToPreviousStep();
        }
        else
        {
            Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
        }
    }

    public void BaitButtonPressed(int baitCost, string baitType)
    {
        GameDataGoneFishing gameData = (GameDataGoneFishing)Singleton<BingoPop>.Instance.gameController.data;
        gameData.baitType = baitType;
        gameData.baitCost = baitCost;

        // The chosen bait is written to the game data before the affordability check, so it stays
        // recorded even when the method returns early.
        if (gameData.TotalCherryCost(stageData) > Singleton<BingoPop>.Instance.userController.Inventory.Tokens)
        {
            // The impulse store, opened with the stage's cost for the current card count, is used
            // only for the listed test group while the network is available. Otherwise the plain
            // not-enough-cherries dialog appears.
            if (VelrilixAb.InGroup("BP_impulse_window", "new_flow") && Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
            {
                int cost = stageData.CostForGame(gameData.numPlayerCards);
                Singleton<BingoPop>.Instance.lobbyController.ShowImpulseCherryStore(cost);
            }
            else
            {
                CardSelectView.ShowNotEnoughCherries();
            }

            return;
        }

        if (!stageData.IsPackageReady())
        {
            CardSelectView.ShowStageNotDownloaded();
            return;
        }

        pendingNewGame = true;
        Hide();
    }
}
