/// <summary>
/// Foundation rules: a card with a childCard cannot move here. An empty pile accepts only an ace.
/// Otherwise the card must match the bottom card's suit or be wild, and its Rank value must be one
/// higher than the top card's. The acting colour comes from the bottom card whatever index is
/// passed.
/// </summary>
public class KlondikeFoundationMoveValidator : SolitaireMoveValidator
  {
    public KlondikeFoundationMoveValidator(SolitaireCardPile aCardPile)
      : base(aCardPile)
    {
    }

    public override bool IsMoveValidForCard(SolitairePlayingCard card)
    {
      if (card.childCard != null)
        return false;
      if (this.cardPile.cards.Count == 0)
        return card.rank == Rank.ace;
      SolitairePlayingCard card1 = this.cardPile.cards[0];
      SolitairePlayingCard card2 = this.cardPile.cards[this.cardPile.cards.Count - 1];
      if ((card1.suit == card.suit || card.WildSuit) && (int)card2.rank == (int)card.rank - 1)
        return true;
      return false;
    }

    public override ActingColor GetActingColorOfTopCard(int index)
    {
      return this.GetActingColorOfCard(this.cardPile.cards[0]);
    }
  }
