/*
 * Handles a press of the bingo button. It checks that a game is running and that the assigned card
 * object has a CardView, then asks the game logic whether that card's index holds a valid bingo. A
 * valid claim marks two tutorial steps complete and plays the stage's good-bingo sound. A rejected
 * claim shows the card's bad-bingo overlay and plays the bad-bingo sound.
 */
using UnityEngine;

public class BDBingo : ButtonDelegate {
  public GameObject bingoCard;

  public override void OnClick()
  {
    // A null game controller means the game has already ended, so the click is dropped.
    if (Singleton<BingoPop>.Instance.gameController == null)
    {
      VelrilixDebug.LogError ("BDBingo: Error, bingo button hit after game ended");
      return;
    }
    if (bingoCard == null)
    {
      VelrilixDebug.LogError ("BDBingo:BingoCard was null");
      return;
    }
    CardView cardView = bingoCard.GetComponent<CardView> ();
    if(cardView == null){
      VelrilixDebug.LogError("BDBingo:CardView component couldn't be found on the active BingoCard");
      return;
    }
    // A missing stage is only a warning: the claim is still checked, just without sound.
    StageData stage = GameController.CurrentStage();
    if(stage == null){
      VelrilixDebug.LogWarning("BDBingo: Stage is null, can't play sounds");
    }
    // TryBingo decides the outcome, and both branches pass the card index so the stage can choose
    // a sound per card.
    if (Singleton<BingoPop>.Instance.gameController.logic.TryBingo (cardView.cardIndex)) {
      Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.PressedBingoButton, true);
      Singleton<BingoPop>.Instance.tutorialController.UpdateTutorialStatus(TutorialController.TutorialStep.ClickedJakesShakes, true);
      VelrilixDebug.Log ("good bingo");
      if(stage != null && Singleton<BingoPop>.Instance.audioManager != null){
        Singleton<BingoPop>.Instance.audioManager.PlaySound(stage.GetGoodBingoSoundPath(cardView.cardIndex), "sound_effects");
      }
    } else {
      VelrilixDebug.Log ("bad bingo");
      cardView.ShowBadBingoOverlay ();
      if(stage != null && Singleton<BingoPop>.Instance.audioManager != null){
        Singleton<BingoPop>.Instance.audioManager.PlaySound(stage.GetBadBingoSoundPath(cardView.cardIndex), "sound_effects");
      }
    }
  }
}
