/*
 * Button delegate whose click resets the powerups on the assigned PowerCardsView.
 */
using UnityEngine;

public class BDResetPowerups : ButtonDelegate
{
    public PowerCardsView view;

	public override void OnClick()
    {
        view.ResetPowerups();
    }
}
