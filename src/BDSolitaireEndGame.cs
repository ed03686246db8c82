/*
 * Click handler that clears SolitaireExitButton's timed-popup flag, then shows the end-game window
 * built from the BingoPop game data and the assigned controller.
 */
using UnityEngine;

public class BDSolitaireEndGame : MonoBehaviour
{
    public SolitaireGameController gameController;

	public void ShowNoMovesPopup()
    {
        SolitaireExitButton.showTimedPopup = false;
        EndGameView.InstantiateWindowView(Singleton<BingoPop>.Instance.gameController.solitaireGameData, gameController).Show();
    }

    public void OnClick()
    {
        ShowNoMovesPopup();
    }
}
