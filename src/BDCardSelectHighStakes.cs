/*
 * Holds a card index and bidding controller; its click does nothing.
 */
using UnityEngine;

public class BDCardSelectHighStakes : ButtonDelegate 
{
	public int index;
	public HighStakesBiddingController highStakesBiddingController;

	public override void OnClick()
	{
	}
}
