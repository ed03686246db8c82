// The game's treasure chest redeem button (missing from the first commit): opens the chest of the window it
// was set up with.
using UnityEngine;

public class BDTreasureChestRedeem : ButtonDelegate
{
	private TreasureChestRedeemWindow window;

	public void SetUpButton(TreasureChestRedeemWindow redeemWindow)
	{
		window = redeemWindow;
	}

	public override void OnClick()
	{
		if (window != null)
		{
			window.RedeemMap();
		}
	}
}
