/*
 * Exit button and Escape-key handler that put the top bar into its Quit state.
 */
using UnityEngine;

public class BDExit : ButtonDelegate {
  public override void OnClick()
  {
    // Clicking while already in Quit does nothing, rather than setting the same state again.
    if (Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.state == TopBarController.State.Quit)
    {
      return;
    }
    Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.Quit);
  }

  void Update()
  {
    // Escape dismisses an open Quit state. Otherwise it opens Quit only when this button is in
    // front of every overlay, so Escape under a dialog does not start a quit.
    if(InputHelper.isEscapedPressed())
    {
      TopBarController.State controllerState = Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.state;
      if(controllerState == TopBarController.State.Quit)
      {
        Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.DismissTransitoryState();
      }
      else if(Singleton<BingoPop>.Instance.overlayManager.IsObjectInFrontOfAllOverlays(gameObject))
      {
        Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.SetState(TopBarController.State.Quit);
      }
    }
  }
}
