/*
 * Card-count button that stores its count and, when clicked, passes it to the pirates card select
 * view.
 */
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;

public class PiratesCardSelect : BDCardSelect {
  public PiratesCardSelectView piratesCardSelectView;

  public override void SetNumberOfCards(int aNumberOfCards) {
    numberOfCards = aNumberOfCards;
  }

  public override void OnClick() {
    piratesCardSelectView.SelectNumberOfCards(numberOfCards);
  }
}
