public class KlondikeFoundationPile : KlondikeCardPile
  {
    public KlondikeFoundationPile(ISolitaireCardPileBehaviour aBehaviour)
      : base(aBehaviour)
    {
      this.pileType = (int)PileTypes.FoundationCardPile;
      this.moveValidator = new KlondikeFoundationMoveValidator((SolitaireCardPile) this);
    }
  }
