using UnityEngine;

public class KlondikeWinValidator : SolitaireWinValidator
{
	/// <summary>
	/// The cards controller the win validator is watching.
	/// </summary>
	public KlondikeCardsController cardsController;

	public KlondikeWinValidator(KlondikeCardsController aCardsController)
	{
		cardsController = aCardsController;
	}

	public override bool IsGameComplete()
	{
		if (cardsController.GetCardCountInFoundationPiles() >= SolitaireConfigValues.klondikeTotalCards)
		{
			return true;
		}
		return false;
	}
}
