/*
 * Button that tells its CardSelectView to select a set number of cards, and hands its tutorial
 * arrow back to the tutorial controller when destroyed.
 */
using UnityEngine;

public class BDCardSelect : ButtonDelegate {
  public CardSelectView cardSelectView;
  public int numberOfCards;
  public GameObject tutorialArrow;

  void OnDestroy()
  {
    RemoveArrow();
  }

  void RemoveArrow()
  {
    // The singleton may already be gone during teardown, and clearing the field keeps the arrow
    // from being removed twice.
    if(Singleton<BingoPop>.Instance != null && tutorialArrow != null){
      Singleton<BingoPop>.Instance.tutorialController.RemoveArrow(TutorialController.TutorialStep.ClickedJakesShakes, tutorialArrow);
      tutorialArrow = null;
    }
  }

  public virtual void SetNumberOfCards(int aNumberOfCards){
    numberOfCards = aNumberOfCards;
  }

  public override void OnClick()
  {
    cardSelectView.SelectNumberOfCards(numberOfCards);
  }

}
