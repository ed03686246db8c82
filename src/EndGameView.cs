/*
 * End-of-game window. The static factory instantiates the prefab at the lobby's sibling index
 * below the HUD, fills the three labels from the game data's earned token, puzzle and XP values,
 * and wires the confirm button to the game controller and the close button to this window's view.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameView : WindowController
  {
    public static string endGameViewPrefab = "Prefabs/Game/EndGameView";

    public Text cherryText;
    public Text postcardText;
    public Text xpText;
    public BDSolitaireEndGameConfirm confirmButton;
    public BDCloseButton closeButton;

    public static EndGameView InstantiateWindowView(SolitaireGameData data, SolitaireGameController aGameController)
    {
      EndGameView endGameView = (EndGameView)WindowController.InstantiateWindowView(EndGameView.endGameViewPrefab, ViewDescriptionHelper.GetView("EndGameView"), BingoPop.Instance.lobbyController.GetSiblingIndexBelowHud(), WindowView.WindowTheme.Unset);
      endGameView.cherryText.text = data.earnedToken.value.ToString();
      endGameView.postcardText.text = data.earnedPuzzles.value.ToString();
      endGameView.xpText.text = data.earnedXP.value.ToString();
      endGameView.confirmButton.gameController = aGameController;
      endGameView.closeButton.dialogView = endGameView.view;
      return endGameView;
    }
  }
