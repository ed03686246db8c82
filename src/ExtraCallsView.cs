/*
 * Offers the player extra calls for the current stage at a coin price and reports the choice to
 * the game logic only after the dialog finishes hiding. InstantiateWindowView builds the window,
 * fills the price texts and hooks ShowComplete and HideComplete onto the show and hide observers.
 * OptIn and OptOut only record the choice in optedIn and start the hide. HideComplete then
 * destroys threeMoreCalls and calls ExtraCallsOptIn or ExtraCallsOptOut.
 */
using System;
using UnityEngine;

public class ExtraCallsView : WindowController
{
    public static string ExtraCallsPrefab = "Prefabs/GameView/ExtraCallsView";
    static public ExtraCallsView InstantiateWindowView()
    {
        ExtraCallsView win = (ExtraCallsView)WindowController.InstantiateWindowView(ExtraCallsPrefab,
                                                        ViewDescriptionHelper.GetView(ViewDescriptionHelper.ViewName.ExtraCallsView));
        win.ToggleContentMask(false);
        win.showObservers += win.ShowComplete;
        win.hideObservers += win.HideComplete;

        StageData currentStage = GameController.CurrentStage();
        // The stage's extra-call count and cost fill the two placeholders of the format string,
        // and coinLabel shows the cost alone.
        win.optInCost.SetText(string.Format(LM.Text("BP#Get {0} Extra Calls\\nfor {1} Coins!"), currentStage.NumberOfExtraCalls(), currentStage.extraCallsCost));
        win.coinLabel.SetText(currentStage.extraCallsCost.ToString());
        return win;
    }
    /// <summary>
    /// Read by HideComplete to pick the logic callback; it is set true only by a successful
    /// purchase in OptIn.
    /// </summary>
    bool optedIn;
    public BPText optInCost;
    public GameObject threeMoreCalls;
    public BPText coinLabel;

    public void OptIn()
    {
        // Coins equal to the cost are enough. When the player is short, the store opens only if
        // the network is reachable and the debug offline flag is off. Otherwise an
        // internet-required message appears, and in both cases the window stays open.
        if(Singleton<BingoPop>.Instance.userController.Inventory.Coins >= GameController.CurrentStage().extraCallsCost)
        {
            // The cost is negated so the transaction deducts it, e.g. a cost of 50 posts -50.
            Singleton<BingoPop>.Instance.userController.Inventory.Transaction("cash", -GameController.CurrentStage().extraCallsCost, "extra_call", GameController.CurrentStage().stageRef);
            optedIn = true;
            Hide();
            Singleton<BingoPop>.Instance.gameController.data.log.LogActivateExtraCalls(GameController.CurrentStage().extraCallsCost);
        }
        else
        if(Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable() && !BingoEnvironment.Instance.DebugOfflineGame)
        {
            CurrencyStoreView win = CurrencyStoreView.InstantiateWindowView(true);
            win.SetProductType("cash");
            win.SetTitle("BP#Coins");
            win.Show();
            VelrilixDebug.Log("You need more coins. Would you like to buy some?");
            Singleton<BingoPop>.Instance.gameController.data.log.LogExtraCallsImpulse();
        }
        else
        {
            OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection to purchase\\ncoins from the store.");
        }
    }
    public void OptOut()
    {
        Singleton<BingoPop>.Instance.gameController.data.log.LogSkipExtraCalls(GameController.CurrentStage().extraCallsCost);
        optedIn = false;
        view.animateOverlayOnHide =false;
        Hide();
    }
    public void HideComplete(DialogView dialog)
    {
        NotifyAndDestroy.Object(threeMoreCalls);
        // The hide can finish after the controller or its logic is gone, so each is checked; if
        // either is missing, only an error is logged.
        if(Singleton<BingoPop>.Instance.gameController == null)
        {
            VelrilixDebug.LogError("ExtraCallsView:HideComplete - GameController was already destroyed");
        }
        else if(Singleton<BingoPop>.Instance.gameController.logic == null)
        {
            VelrilixDebug.LogError("ExtraCallsView:HideComplete - GameLogic was already destroyed");
        }
        else
        {
            if(optedIn)
            {
                Singleton<BingoPop>.Instance.gameController.logic.ExtraCallsOptIn();
            }
            else
            {
                Singleton<BingoPop>.Instance.gameController.logic.ExtraCallsOptOut();                
            }
        }
    }
    public void ShowComplete(DialogView dialog)
    {
        threeMoreCalls.SetActive(true);
    }
    public override void Hide(float delay = 0)
    {

        // Scales threeMoreCalls to zero on x and y over 0.4 seconds, running alongside the base
        // hide rather than before it.
        GoTween gt1 = new GoTween(threeMoreCalls.transform, 0.4f, new GoTweenConfig().scale(new Vector3(0f, 0f, 1f)).setEaseType(GoEaseType.QuadOut));

        var chain = new GoTweenChain().append(gt1);
        chain.play();

        base.Hide();
    }
}
