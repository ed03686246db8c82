public class KlondikeDrawPile : KlondikeCardPile
  {
    public SolitaireCardPile discardPile;

    public KlondikeDrawPile(ISolitaireCardPileBehaviour aBehaviour, KlondikeDiscardPile aDiscardPile)
      : base(aBehaviour)
    {
      this.pileType = (int)PileTypes.DrawPile;
      this.discardPile = (SolitaireCardPile) aDiscardPile;
    }

    public override SolitaireCardMove AddCard(SolitairePlayingCard card, bool bottomCard)
    {
      SolitaireCardMove solitaireCardMove = base.AddCard(card, bottomCard);
      this.SetCardFaceUp(card, false);
      return solitaireCardMove;
    }
  }
