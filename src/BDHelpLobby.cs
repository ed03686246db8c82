/*
 * Help button that opens the lobby help view once, keeps it so repeated clicks do nothing, and
 * passes it to Destroy with the button.
 */
using UnityEngine;

public class BDHelpLobby : ButtonDelegate {
  PowerCardsHelpView view;

  public override void OnClick()
  {
    if (view == null)
    {
      view = BDBetPerCard.ShowLobbyHelp();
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
