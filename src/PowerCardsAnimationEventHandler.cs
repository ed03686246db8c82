/*
 * Forwards steps of the power card reveal and exit to the view: it sets up every reel's card on
 * the first reveal, shows bursts when the reveal finishes and hides the view at exit.
 */
using UnityEngine;

public class PowerCardsAnimationEventHandler : MonoBehaviour {
	public PowerCardsView powerCardsView;

	void CardOneRevealed()
	{
		foreach(PowerupCardReel pcr in powerCardsView.powerupCardReels)
		{
			pcr.SetupCard ();
		}
	}

	void CardTwoRevealed()
	{
	}

	void CardThreeRevealed()
	{
	}

	void RevealComplete()
	{
		foreach(PowerupCardReel pcr in powerCardsView.powerupCardReels)
		{
			pcr.ShowBurst ();
		}
	}

	void ExitComplete()
	{
		powerCardsView.Hide(0f);
	}
}
