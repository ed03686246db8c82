/*
 * Help button that opens the game help view once and keeps a reference, so repeated clicks do not
 * open it again. It passes the view to Destroy when the button is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDHelp : ButtonDelegate {
  PowerCardsHelpView view;

  public override void OnClick()
  {
    if (view == null)
    {
      view = BDBetPerCard.ShowGameHelp();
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
