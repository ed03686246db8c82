/// <summary>
/// Discard pile tagged with the DiscardPile type that turns each added card face up after the base
/// add.
/// </summary>
public class KlondikeDiscardPile : KlondikeCardPile
  {
    public KlondikeDiscardPile(ISolitaireCardPileBehaviour aBehaviour)
      : base(aBehaviour)
    {
      this.pileType = PileTypes.DiscardPile;
    }

    public override SolitaireCardMove AddCard(SolitairePlayingCard card, bool bottomCard)
    {
      SolitaireCardMove solitaireCardMove = base.AddCard(card, bottomCard);
      this.SetCardFaceUp(card, true);
      return solitaireCardMove;
    }
  }
