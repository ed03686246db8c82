/// <summary>
/// Klondike auto-complete step. Each MakeAutoMove tries to send one card to a foundation pile,
/// first from the tops of the tableau piles and then by drawing through the draw and discard piles.
/// The first pile that accepts a card wins, so at most one card moves per call.
/// </summary>
public class KlondikeAutoCompleteController : AutoCompleteController
  {
    public KlondikeCardsController cardsController;

    protected override void MakeAutoMove()
    {
      base.MakeAutoMove();
      if (this.cardsController == null || this.FindAndMakeNormalMove(this.cardsController.TableauPiles, this.cardsController.FoundationCardPiles) || this.FindAndMakeDiscardPileMove(this.cardsController.DrawPile, this.cardsController.DiscardPile, this.cardsController.FoundationCardPiles))
        return;
    }

    private bool FindAndMakeNormalMove(System.Collections.Generic.List<SolitaireCardPile> fromPiles, System.Collections.Generic.List<SolitaireCardPile> toPiles)
    {
      foreach (SolitaireCardPile solitaireCardPile in fromPiles)
      {
        if (solitaireCardPile.cards.Count > 0)
        {
          SolitairePlayingCard card = solitaireCardPile.cards[solitaireCardPile.cards.Count - 1];
          // Only the top card of each tableau pile is tried, and only against the controller's
          // foundation piles.
          SolitaireCardPile pileForValidMove = KlondikeSimulator.GetPileForValidMove(card, this.cardsController.FoundationCardPiles);
          if (pileForValidMove != null)
          {
            pileForValidMove.AddCard(card, true);
            return true;
          }
        }
      }
      return false;
    }

    private bool FindAndMakeDiscardPileMove(SolitaireCardPile drawPile, SolitaireCardPile discardPile, System.Collections.Generic.List<SolitaireCardPile> toPiles)
    {
      // The search is bounded by the combined card count of both piles; for example, 5 in the draw
      // pile and 3 on the discard pile allow at most 8 draws.
      int count = drawPile.cards.Count + discardPile.cards.Count;
      for (int index = 0; index < count; ++index)
      {
        // An empty draw pile is refilled from the discard pile before drawing, so the loop can
        // wrap around.
        if (drawPile.cards.Count == 0)
          SolitaireDrawPileHelper.CycleDiscardPileBackToDrawPile(cardsController, drawPile, discardPile);
        SolitaireDrawPileHelper.DrawCardsFromDrawPile(cardsController, drawPile, discardPile);
        // Only the newly exposed top discard card is tested. Draws that find no move stay in
        // place, so an unsuccessful search still changes both piles.
        SolitairePlayingCard card = discardPile.cards[discardPile.cards.Count - 1];
        SolitaireCardPile pileForValidMove = KlondikeSimulator.GetPileForValidMove(card, toPiles);
        if (pileForValidMove != null)
        {
          pileForValidMove.AddCard(card, true);
          return true;
        }
      }
      return false;
    }
  }
