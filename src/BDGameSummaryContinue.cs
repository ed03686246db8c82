/*
 * Continue button on the game summary. It speeds up pending reward-wallet animations, hides the
 * summary, and once the hide animation has run decides where the player goes next. Checks run in
 * this order: lobby or announcements after the tutorial game, the lobby focused on a newly
 * unlocked stage after a level-up, the next game-flow step, then a forced logout or forced update
 * screen. Afterwards a one-time welcome dialog may appear.
 */
using UnityEngine;

public class BDGameSummaryContinue : ButtonDelegate {
  public GameSummaryView view;
  
  public override void OnClick()
  {
    Singleton<BingoPop>.Instance.rewardWalletController.FastTrackAnimations ();
    view.Hide (0f);
    
    // Waiting the hide duration lets the summary finish animating out before the next view
    // replaces it.
    BPTimerController.ScheduleTimer(view.hideAnimationDuration, ShowCardSelect);
  }

  void ShowCardSelect()
  {
    // The tutorial game leaves the flow at once. Announcements are shown only when some are active
    // and the network is available.
    if (view.didJustFinishTutorial)
    {
      if (Singleton<BingoPop>.Instance.userController.announcements.ActiveAnnouncements().Count == 0 || !Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
      {
        Singleton<BingoPop>.Instance.viewStackController.SetRootViewController ("LobbyView", true);
      }
      else
      {
        Singleton<BingoPop>.Instance.viewStackController.SetRootViewController ("AnnouncementView", true);
      }
      Singleton<BingoPop>.Instance.gameFlowController.ExitFlow ();
      return;
    }
    if (!Singleton<BingoPop>.Instance.updatesController.AreForceUpdatesAvailable())
    {
      // The level is recomputed from the current xp. If that level unlocks a stage, the lobby is
      // told to focus it, and its key is also stored in PlayerPrefs under FOCUS_STAGE.
      if (view.didLevelUp)
      {
        int level = Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp (Singleton<BingoPop>.Instance.userController.Xp);
        StageData stageUnlocked = Singleton<BingoPop>.Instance.userController.StageUnlockedAtLevel (level);
        if (stageUnlocked != null)
        {
          Singleton<BingoPop>.Instance.lobbyController.currentStageKey = stageUnlocked.stageRef;
          PlayerPrefs.SetString ("FOCUS_STAGE", stageUnlocked.stageRef);
          Singleton<BingoPop>.Instance.viewStackController.TransitionBackTo (LobbySceneController.sceneName, true);
          Singleton<BingoPop>.Instance.gameFlowController.ExitFlow ();
          return;
        }
      }
      // Marks that card select is reached from the previous game before the flow advances.
      Singleton<BingoPop>.Instance.lobbyController.cardSelectFromLastGame = true;
      Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
    }
    else if (Singleton<BingoPop>.Instance.deviceMutexController.HasViolatedToken())
    {
      Singleton<BingoPop>.Instance.lobbyController.cardSelectFromLastGame = false;
      Singleton<BingoPop>.Instance.updatesController.ShowForcedLogout(LogNames.MutexViolation, UpdatesController.mutexViolationMessage);
    }
    else
    {
      Singleton<BingoPop>.Instance.lobbyController.cardSelectFromLastGame = false;
      Singleton<BingoPop>.Instance.updatesController.ShowForcedUpdates();
    }

    // Runs on every route that does not return early above. The step is marked complete before the
    // dialog opens, so the welcome dialog is shown at most once.
    if(!Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawWelcomeMessage))
    {
      Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.SawWelcomeMessage, true);
      GenericWindowView dialog = GenericWindowView.InstantiateGenericWindowView("Congratulations on your first game!\nHave fun and GOOD LUCK!", 
        ViewDescriptionHelper.GetView("TutorialView"), Singleton<BingoPop>.Instance.lobbyController.welcomeTutorialPrefab, 
        true, true, "BP#Awesome", null);
      dialog.SetTitle("BP#CONGRATULATIONS!", true);
      dialog.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
      dialog.SetAutoCloseOnConfirm(true);
      
      dialog.Show();
      dialog.hideObservers += TutorialHideComplete;
    }
  }

  /// <summary>
  /// Empty hide handler registered on the welcome dialog, so closing it triggers nothing further.
  /// </summary>
  public void TutorialHideComplete(DialogView dialog) { }
}
