/// <summary>
/// Klondike pile base that only passes the behaviour on to SolitaireCardPile.
/// </summary>
public class KlondikeCardPile : SolitaireCardPile
  {
    public KlondikeCardPile(ISolitaireCardPileBehaviour aBehaviour)
      : base(aBehaviour)
    {
    }
  }
