/// <summary>
/// Draw pile tagged with the DrawPile type that turns each added card face down after the base add.
/// It keeps a reference to its paired discard pile, stored as the base pile type.
/// </summary>
public class KlondikeDrawPile : KlondikeCardPile
  {
    public SolitaireCardPile discardPile;

    public KlondikeDrawPile(ISolitaireCardPileBehaviour aBehaviour, KlondikeDiscardPile aDiscardPile)
      : base(aBehaviour)
    {
      this.pileType = PileTypes.DrawPile;
      this.discardPile = aDiscardPile;
    }

    public override SolitaireCardMove AddCard(SolitairePlayingCard card, bool bottomCard)
    {
      SolitaireCardMove solitaireCardMove = base.AddCard(card, bottomCard);
      this.SetCardFaceUp(card, false);
      return solitaireCardMove;
    }
  }
