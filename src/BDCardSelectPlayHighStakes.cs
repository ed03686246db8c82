/*
 * Forwards a click to the high-stakes card-select view's play handler.
 */
using UnityEngine;

public class BDCardSelectPlayHighStakes : ButtonDelegate 
{
	public HighStakesCardSelectView highStakesCardSelectView;
	
	public override void OnClick()
	{
		highStakesCardSelectView.PlayButtonClicked();
	}
}
