/*
 * Spins the powerup slot only when the player's coins cover the current stage's slot cost;
 * otherwise it opens the impulse cash store for that cost when in the A/B group and online, or a
 * not-enough-coins warning.
 */
using UnityEngine;


public class BDPowerupSlot : ButtonDelegate
{
	public PowerupsSlotView powerupSlotView;
	
	public override void OnClick()
	{	
		if(BingoPop.Instance.userController.Inventory.Coins < LobbyController.CurrentStage().powerupSlotCost) 
		{
			if(VelrilixAb.InGroup("BP_impulse_window","new_flow") && BingoPop.Instance.networkStatusCentre.IsNetworkAvailable()) {
				int cost = LobbyController.CurrentStage().powerupSlotCost;
				BingoPop.Instance.lobbyController.ShowImpulseCashStore(cost);
			} else {
				StoreDialogHelper.ShowNotEnoughCoinsWarning("BP#You do not have enough coins.\\nWould you like to buy more?");
			}
			return;
		}
		
		powerupSlotView.HandleSpin();
	}
}
