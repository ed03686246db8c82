/*
 * Button delegate that ends the game on the assigned controller when clicked.
 */
using UnityEngine;

public class BDSolitaireEndGameConfirm : ButtonDelegate
{
    public SolitaireGameController gameController;

    public override void OnClick()
    {
        gameController.EndGame();
    }
}
