/*
 * Forwards a click to the powerup slot view's play handler.
 */
using UnityEngine;

public class BDPlayButtonPowerupSlot : ButtonDelegate
{
	public PowerupsSlotView powerupsSlotView;
	
	public override void OnClick()
	{
		powerupsSlotView.PlayButtonClicked();
	}
}
