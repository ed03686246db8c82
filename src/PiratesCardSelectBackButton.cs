/*
 * Back button with two modes: by default it returns the window to its first state, and after
 * SetCardSelect it sends the player back to the lobby.
 */
using UnityEngine;

public class PiratesCardSelectBackButton : ButtonDelegate {
  public bool isCardSelectState = false;

  WindowStateController StateController;
  PiratesCardSelectView CardSelect;
  public BPButton DeactivateButton;

  public override void OnClick() {
    if (!isCardSelectState) {
      // Until setStateController has run, this branch skips the state change.
      if (StateController != null) {
        StateController.GoToState(StateController.windowStates[0]);
        if (DeactivateButton != null) {
          DeactivateButton.button.interactable = false;
        }
      }
    } else {
      BingoPop.Instance.viewStackController.TransitionBackTo(
        LobbySceneController.sceneName);
      BingoPop.Instance.gameFlowController.ExitFlow();
      // The card select view is hidden with a zero argument.
      CardSelect.Hide(0);
    }
    base.OnClick();
  }

  public void setStateController(WindowStateController _sc) {
    StateController = _sc;
  }
  public void SetCardSelect(PiratesCardSelectView _pcs) {
    CardSelect = _pcs;
    isCardSelectState = true;
  }
}
