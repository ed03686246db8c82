/*
 * Forwards a click to the assigned redeem window's RedeemPostcard.
 */
using UnityEngine;

public class BDPostcardRedeemWindowView : ButtonDelegate {
	public PostcardRedeemWindowView view;

	public override void OnClick() {
		view.RedeemPostcard();
	}
}
