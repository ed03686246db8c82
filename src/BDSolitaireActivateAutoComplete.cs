/*
 * Button delegate that starts auto-complete on the assigned cards controller when clicked.
 */
using UnityEngine;

public class BDSolitaireActivateAutoComplete : ButtonDelegate
{
    public UnitySolitaireCardsController cardsController;

	public override void OnClick()
    {
        cardsController.ActivateAutoComplete();
    }
}
