/// <summary>
/// Static helpers that record each draw-pile operation as one undoable user action. Cycling adds
/// every discard card, from the top down, to the draw pile, increments deckCycleCount and records a
/// deck-cycle entry. Drawing adds the draw pile's top card to the discard pile up to cardsPerDraw
/// times, skipping whenever the draw pile is empty.
/// </summary>
public class SolitaireDrawPileHelper
{
	public static void CycleDiscardPileBackToDrawPile(SolitaireCardsController controller, SolitaireCardPile drawPile, SolitaireCardPile discardPile)
	{
		var userMove = new SolitaireUserAction();
		for(var i = discardPile.cards.Count-1; i>=0; i--)
		{
			controller.AddCardToPileAndStoreMoveInUserAction (userMove, drawPile, discardPile.cards[i]);
		}
	
		controller.deckCycleCount++;
		controller.AddDeckCycleActionToUserAction(userMove);
		controller.AddUserMoveToHistory(userMove);
	}

	public static void DrawCardsFromDrawPile(SolitaireCardsController controller, SolitaireCardPile drawPile, SolitaireCardPile discardPile)
	{
		var userMove = new SolitaireUserAction();

		for(var i = 0; i < SolitaireConfigValues.cardsPerDraw; i++ )
		{
			if(drawPile.cards.Count > 0)
			{
				controller.AddCardToPileAndStoreMoveInUserAction (userMove, discardPile, drawPile.cards[drawPile.cards.Count-1]);
			}
		}
		controller.AddUserMoveToHistory(userMove);
	}
}
