/*
 * Help button that opens the bet help view once, keeps it so repeated clicks do nothing, and
 * passes it to Destroy with the button.
 */
using UnityEngine;

public class BDHelpBet : ButtonDelegate {
  PowerCardsHelpView view;

  public override void OnClick()
  {
    if (view == null)
    {
      view = BDBetPerCard.ShowBetHelp();
    }
  }

  void OnDestroy()
  {
    if (view != null)
    {
      Destroy (view);
    }
  }
}
