/*
 * Forwards a click to the high-stakes buy-powerups view's BuyPowerupsClicked handler.
 */
using UnityEngine;

public class BDBuyPowerupsHighStakes : ButtonDelegate 
{
	public HighStakesBuyPowerupsView highStakesBuyPowerupsView;

	public override void OnClick()
	{
		highStakesBuyPowerupsView.BuyPowerupsClicked();
	}
}
