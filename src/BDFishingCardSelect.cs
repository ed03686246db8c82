/*
 * Passes a click on to the fishing card-select view, along with the inherited numberOfCards.
 */
using UnityEngine;

public class BDFishingCardSelect : BDCardSelect
{
	public GoneFishingCardSelectView FishCardSelectView;

	public override void OnClick()
	{
		FishCardSelectView.SelectNumberOfCards(numberOfCards);
	}
}
