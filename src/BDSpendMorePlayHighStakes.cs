/*
 * Forwards a click to the spend-more view's play handler, passing whether to update the bid.
 */
using UnityEngine;

public class BDSpendMorePlayHighStakes : ButtonDelegate
{
	public HighStakesSpendMoreView highStakesSpendMoreView;
	public bool updateBid;
	
	public override void OnClick()
	{
		highStakesSpendMoreView.PlayButtonClicked(updateBid);
	}
}
