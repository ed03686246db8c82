using System.Collections.Generic;
using static SolitaireCardPile;

public class KlondikeCardsController : SolitaireCardsController
  {
    private bool hasShownAutoComplete;

    public List<SolitaireCardPile> FoundationCardPiles
    {
      get { return this.cardPilesDict[3]; }
      set { this.cardPilesDict[3] = value; }
    }

    public List<SolitaireCardPile> TableauPiles
    {
      get { return this.cardPilesDict[2]; }
      set { this.cardPilesDict[2] = value; }
    }

    public SolitaireCardPile DrawPile
    {
      get { return this.cardPilesDict[0][0]; }
      set { this.cardPilesDict[0][0] = value; }
    }

    public SolitaireCardPile DiscardPile
    {
      get { return this.cardPilesDict[1][0]; }
      set { this.cardPilesDict[1][0] = value; }
    }

    public KlondikeCardsController(ISolitaireCardsControllerBehaviour aBehaviour)
      : base(aBehaviour)
    {
      this.cardPilesDict.Add((int)PileTypes.DiscardPile, new List<SolitaireCardPile>());
      this.cardPilesDict.Add((int)PileTypes.DrawPile, new List<SolitaireCardPile>());
      this.cardPilesDict.Add((int)PileTypes.FoundationCardPile, new List<SolitaireCardPile>());
      this.cardPilesDict.Add((int)PileTypes.TableauPile, new List<SolitaireCardPile>());
      this.cardPilesDict[(int)PileTypes.DrawPile].Add((SolitaireCardPile) null);
      this.cardPilesDict[(int)PileTypes.DiscardPile].Add((SolitaireCardPile) null);
    }

    public override bool ShouldAutoComplete()
    {
      if (SolitaireConfigValues.maxDeckCycles < 30 || this.hasShownAutoComplete)
        return false;
      List<SolitaireCardPile> tableauPiles = this.TableauPiles;
      for (int index = 0; index < tableauPiles.Count; ++index)
      {
        if (tableauPiles[index].cards.Count > 0 && !tableauPiles[index].cards[0].faceUp)
          return false;
      }
      this.hasShownAutoComplete = true;
      return true;
    }

    public int GetCardCountInFoundationPiles()
    {
      int num = 0;
      for (int index = 0; index < this.FoundationCardPiles.Count; ++index)
        num += this.FoundationCardPiles[index].cards.Count;
      return num;
    }

    public override void PrepareGame(SolitaireGameData aGameData)
    {
      this.SetWinValidator((SolitaireWinValidator) new KlondikeWinValidator(this));
      base.PrepareGame(aGameData);
    }
  }
