/*
 * A window for raising the bet before the high-stakes game continues. InstantiateWindowView builds
 * nothing: it advances the game flow and returns null. PlayButtonClicked either saves the bid and
 * logs the change in bet per card, or continues unchanged; both set pendingContinueGame and hide.
 * HideComplete advances the flow when that flag is set and otherwise steps back.
 */
using UnityEngine;
using UnityEngine.UI;


public class HighStakesSpendMoreView : WindowController
{
    
    public static string HighStakesBuyPowerupsViewPrefab = "Prefabs/LobbyView/HighStakes/HighStakesSpendMoreView";
    
    public HighStakesBiddingController highStakesBiddingController;

    public GameObject cherryHudView;
    public BPText bodyText;
    public BPText totalCherryCost;

    private StageData stageData;

    public int startingBetPerCard = 0;

    private bool pendingContinueGame;

    public static HighStakesSpendMoreView InstantiateWindowView()
    {
        BingoPop.Instance.gameFlowController.GoToNextStep();
        return null ;
    }

    public void PlayButtonClicked(bool updateBid)
    {
        if (updateBid)
        {
            if (highStakesBiddingController.HandlePlayButtonClicked())
            {
                highStakesBiddingController.SaveBetPerCardPrefs();
                pendingContinueGame = true;
                Hide(0f);
                GameDataHighStakes data = (GameDataHighStakes)BingoPop.Instance.gameController.data;
                data.log.highStakesBetsGeneraLog.BetPerCard = data.currentBetPerCard;
                data.log.highStakesBetsGeneraLog.PostcardsPerCard = data.currentPostcardsPerCard;
                // Logged as the change from the starting bet; for example, a start of 2 and a
                // current 5 logs 3.
                int diff = HighStakesBiddingController.CalculateCurrentBetPerCardCount(stageData,0) - startingBetPerCard;
                BingoPop.Instance.gameController.data.log.LogHighStakesSpendMoreViewUpdateBetButton(diff, true);
            }
        }
        else
        {
            pendingContinueGame = true;
            Hide(0f);
            BingoPop.Instance.gameController.data.log.LogHighStakesSpendMoreViewUpdateBetButton(0, false);
        }
    }

    public void HideComplete(DialogView dialog)
    {
        if (pendingContinueGame == true)
        {
            BingoPop.Instance.gameFlowController.GoToNextStep();
            pendingContinueGame = false;
        }
        else
        {
            // A hide that did not come from a play click returns to the previous flow step.
            BingoPop.Instance.gameFlowController.GoToPreviousStep();
        }
    }


}
