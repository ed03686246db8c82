/// <summary>
/// Foundation pile tagged with the FoundationCardPile type and checked by
/// KlondikeFoundationMoveValidator.
/// </summary>
public class KlondikeFoundationPile : KlondikeCardPile
  {
    public KlondikeFoundationPile(ISolitaireCardPileBehaviour aBehaviour)
      : base(aBehaviour)
    {
      this.pileType = PileTypes.FoundationCardPile;
      this.moveValidator = new KlondikeFoundationMoveValidator(this);
    }
  }
