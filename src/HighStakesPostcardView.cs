/*
 * Shows a stage's postcard puzzle progress and the reward for finishing the next postcard, either
 * as a game-flow step or on its own. InstantiateWindowView may skip the step, then builds the
 * window, wires the show and hide observers, and fills the puzzle, meter and incentive text. Once
 * shown, if enough pieces are merged to redeem, a 4-second timer hides the window with a redeem
 * pending. HideComplete then opens the redeem window, or in flow mode either leaves a "free" flow
 * for the lobby or advances.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HighStakesPostcardView : WindowController
{
    public static string HighStakesPostcardViewPrefab = "Prefabs/LobbyView/HighStakes/HighStakesPostcardView";

	public StageData stageData;
	public BPText incentiveText;
	public BDCloseButton continueButton;
    public bool inGameFlow;

	public bool pendingRedeemWindowShow;

    public static string dailyBonusText = "Complete this postcard to earn +{0} Extra Cherries every day!";
	public static string cherryLumpText = "Complete this postcard to earn {0} Cherries!";
    public static string completedText = "Congratulations, The puzzle is complete!";

	public Action OnViewDestroyed;
	public PostcardView postcardView;

	public Action OnPostcardMeterUpdated;

    public static HighStakesPostcardView InstantiateWindowView(bool useGameFlow = true)
    {
        // Offline in flow mode, the step is skipped and no window is built.
        if (useGameFlow && !BingoPop.Instance.networkStatusCentre.IsNetworkAvailable())
        {
            BingoPop.Instance.gameFlowController.GoToNextStep();
            return null;
        }

		StageData stageData = LobbyController.CurrentStage();

		string postcardKey = ItemConstants.Postcard.Unmerged(stageData.stageRef);
		string postcardCompleteKey = ItemConstants.Postcard.Complete(stageData.stageRef);

		// True when the player holds zero unmerged postcard items for this stage.
		bool alreadyGotPostcard = BingoPop.Instance.userController.Inventory.QuantityOfItem(postcardKey) == 0;  
		// Counts as claimed only when the completed count exactly equals the number of reward
		// tiers.
		bool postcardAlreadyClaimed = BingoPop.Instance.userController.Inventory.QuantityOfItem(postcardCompleteKey) ==  stageData.postcardRewards.Count;
		if (alreadyGotPostcard || postcardAlreadyClaimed)
		{
		 	// Outside the game flow, these skip conditions are ignored and the window is still
		 	// built.
		 	if (useGameFlow)
			{
				// A flow whose name contains "free", in any case, returns to the lobby instead of
				// moving to the next step.
				if (BingoPop.Instance.gameFlowController.getCurrentFlow().ToLower().Contains("free"))
				{
					BingoPop.Instance.viewStackController.TransitionBackTo(LobbySceneController.sceneName, true, null);
					BingoPop.Instance.gameFlowController.ExitFlow();
				}
				else
				{
					BingoPop.Instance.gameFlowController.GoToNextStep();
				}
				return null;
			}
		}
		
		var view = (HighStakesPostcardView)WindowController.InstantiateWindowView(HighStakesPostcardView.HighStakesPostcardViewPrefab, ViewDescriptionHelper.GetView("HighStakesPostcardView"), BingoPop.Instance.lobbyController.GetSiblingIndexBelowHud(), WindowView.WindowTheme.Unset);
		view.showObservers += new DialogView.AnimationObserver(view.ShowComplete);
		view.hideObservers += new DialogView.AnimationObserver(view.HideComplete);
		view.inGameFlow = useGameFlow;
		view.stageData = stageData;
		// Channels are divided by 255, giving roughly (0.09, 0.004, 0.004, 0.87).
		view.view.overlayColor = new Color(23.0f, 1.0f, 1.0f, 221.0f) / 255.0f;
		view.pendingRedeemWindowShow = false;
		// Points the continue button at this dialog so that it closes this window.
		view.continueButton.content = view.view.content;
		view.continueButton.dialogView = view.view;


		view.postcardView.Setup(stageData);

		view.UpdatePostcardMeter();
		view.SetIncentiveText();
        return view;
    }

    public override void OnDestroy()
	{
		// Subscribers are told before the base class tears the window down.
		if (OnViewDestroyed != null)
			OnViewDestroyed();

		base.OnDestroy();
	}

	public void SetIncentiveText()
	{
	    
		int completionQuantity = BingoPop.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageData.stageRef));
		// Once all tiers are complete, the completed message is shown; otherwise the reward for
		// the next tier, indexed by the completed count, is described.
		if (completionQuantity >= stageData.postcardRewards.Count)
		{
			incentiveText.SetText(completedText, false, false);
		}
		else
		{
			PostcardRewardData rewardData = stageData.GetCurrentPostcardRewardForCompletion(completionQuantity);

			// A daily-bonus reward shows its per-day quantity; any other reward shows its token
			// amount.
			if (rewardData.IsDailyBonus())
			{
				incentiveText.SetText(string.Format(dailyBonusText, rewardData.GetDailyBonusTokenQuantity()), true, false);
			}
			else
			{
				incentiveText.SetText(string.Format(cherryLumpText, rewardData.GetRewardAmount("tokens")), true, false);
			}
        }
	    
	}

	public void UpdatePostcardMeter()
	{

	    string mergedKey = ItemConstants.Postcard.Merged(stageData.stageRef);
	    string completeKey = ItemConstants.Postcard.Complete(stageData.stageRef);
        double mergedPostcards = BingoPop.Instance.userController.Inventory.QuantityOfItem(mergedKey);  
        double postcardsCompleted = BingoPop.Instance.userController.Inventory.QuantityOfItem(completeKey);  
        int totalPieces = stageData.CurrentPostcardPieceCount();
        

        int remainingPieces;

        // Counts the pieces shown for the tier in progress. Example: two completed, a tier total
        // of 80 and 95 merged gives 15.
        if (totalPieces == 0) // No active puzzles for this stage
        {
            remainingPieces = 0;
        }
        else if (postcardsCompleted == 0) // Player has not completed any puzzle for this stage yet 
        {
            remainingPieces = (int)mergedPostcards;
        }
        else // Player has completed some puzzles
        {
            int totalPiecesAtTier = stageData.GetTotalPieceCountAtTier((int)postcardsCompleted);
            // The subtraction is done in double and then truncated to int.
            int collectingAtTier = (int)(mergedPostcards - totalPiecesAtTier);
            remainingPieces = collectingAtTier;
        }

        // The incentive text is refreshed alongside the pieces, and OnPostcardMeterUpdated fires
        // only after the puzzle is updated.
        SetIncentiveText();
        postcardView.UpdatePuzzleTextures();
        postcardView.SetPieces(remainingPieces, false);

        if (OnPostcardMeterUpdated != null)
			OnPostcardMeterUpdated();

	}

	public void RedeemPostcard()
	{
		// The flag is set inside the timer, just before Hide, so HideComplete sees it on that
		// hide.
		BPTimerController.ScheduleTimer(4.0f, delegate
		{
			pendingRedeemWindowShow = true;
			Hide(0f);
		}, 0f, "_timer");
	}

	public void ShowComplete(DialogView dialog)
	{
		// Redemption starts automatically only when enough pieces are merged.
		if (BDRedeemPostcard.HasMergedEnoughToRedeemPostcard(stageData))
		{
			RedeemPostcard();
		}
	}

	public void HideComplete(DialogView dialog)
	{
		if (pendingRedeemWindowShow)
		{
            // inGameFlow is handed to the redeem window and then cleared, so the block below
            // neither advances nor exits the flow on this hide.
            PostcardRedeemWindowView.InstantiateWindowView(stageData.stageRef, inGameFlow).Show();
			pendingRedeemWindowShow = false;
			inGameFlow = false;
		}

		if (inGameFlow)
		{
		    if (BingoPop.Instance.gameFlowController.getCurrentFlow().ToLower().Contains("free"))
		    {
		        BingoPop.Instance.viewStackController.TransitionBackTo(LobbySceneController.sceneName, true, null);
		        BingoPop.Instance.gameFlowController.ExitFlow();
            }
		    else
		    {
		        BingoPop.Instance.gameFlowController.GoToNextStep();
            }
            
		}
		
	}

	public override void Show(float delay = 0f)
	{
		base.Show(delay);

		// Sends an "open_postcard" event with the stage's persistent data on every Show, after the
		// base show starts.
		AnalyticsEventLog log = AnalyticsLogger.Create(stageData.name, "open_postcard");
		BingoPop.Instance.gameController.data.log.fillStagePersistentData(log);
		log.Send();
	}
}
