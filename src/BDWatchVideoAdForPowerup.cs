/*
 * Ad button for a powerup reel: it is interactable only while an ad is loaded, and a finished ad
 * spins the assigned reel at index.
 */
using UnityEngine;

public class BDWatchVideoAdForPowerup : BDWatchVideoAdSolitaire
{
	public PowerCardsView powerupCardView;
	public PowerupCardReel cardReel;
	public int index;

	protected override void Awake ()
	{
		UpdateButtonState ();
	}

	public override void UpdateButtonState()
	{
		bool bWantsEnable = Singleton<BingoPop>.Instance.adController.IsAdLoaded();

		if(bWantsEnable)
		{
			buttonBase.interactable = true;
		}
		else
		{
			buttonBase.interactable = false;
		}
	}
	
	public override void OnDisplayComplete(AdsController.AdShowState state)
	{
		// Base handling runs first, before the spin or the disable.
		base.OnDisplayComplete(state);
		
		if(state == AdsController.AdShowState.Finished)
		{
			powerupCardView.HandleSpin(cardReel, index, buttonBase);
		}
		else
		{
			// Any result other than Finished disables the button.
			buttonBase.interactable = false;
		}
	}
}
