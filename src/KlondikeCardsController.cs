/*
 * Klondike cards controller that keeps its piles in the inherited cardPilesDict under four pile
 * types, with typed properties for foundation, tableau, draw and discard access. The draw and
 * discard entries are one-slot lists, so DrawPile and DiscardPile read and write index 0. It also
 * decides when to offer auto-complete and installs a Klondike win validator before preparing a
 * game.
 */
using System.Collections.Generic;
using static SolitaireCardPile;

public class KlondikeCardsController : SolitaireCardsController
  {
    private bool hasShownAutoComplete;

    public List<SolitaireCardPile> FoundationCardPiles
    {
      get { return this.cardPilesDict[PileTypes.FoundationCardPile]; }
      set { this.cardPilesDict[PileTypes.FoundationCardPile] = value; }
    }

    public List<SolitaireCardPile> TableauPiles
    {
      get { return this.cardPilesDict[PileTypes.TableauPile]; }
      set { this.cardPilesDict[PileTypes.TableauPile] = value; }
    }

    public SolitaireCardPile DrawPile
    {
      get { return this.cardPilesDict[PileTypes.DrawPile][0]; }
      set { this.cardPilesDict[PileTypes.DrawPile][0] = value; }
    }

    public SolitaireCardPile DiscardPile
    {
      get { return this.cardPilesDict[PileTypes.DiscardPile][0]; }
      set { this.cardPilesDict[PileTypes.DiscardPile][0] = value; }
    }

    public KlondikeCardsController(ISolitaireCardsControllerBehaviour aBehaviour)
      : base(aBehaviour)
    {
      this.cardPilesDict.Add(PileTypes.DiscardPile, new List<SolitaireCardPile>());
      this.cardPilesDict.Add(PileTypes.DrawPile, new List<SolitaireCardPile>());
      this.cardPilesDict.Add(PileTypes.FoundationCardPile, new List<SolitaireCardPile>());
      this.cardPilesDict.Add(PileTypes.TableauPile, new List<SolitaireCardPile>());
      // The null slots let the [0] setters assign a pile without adding one; until then, DrawPile
      // and DiscardPile return null. The foundation and tableau lists start empty.
      this.cardPilesDict[PileTypes.DrawPile].Add(null);
      this.cardPilesDict[PileTypes.DiscardPile].Add(null);
    }

    public override bool ShouldAutoComplete()
    {
      // Auto-complete is offered only when maxDeckCycles is at least 30, and at most once per
      // controller instance.
      if (SolitaireConfigValues.maxDeckCycles < 30 || this.hasShownAutoComplete)
        return false;
      List<SolitaireCardPile> tableauPiles = this.TableauPiles;
      for (int index = 0; index < tableauPiles.Count; ++index)
      {
        // cards[0] is the bottom card of a pile, so a face-down bottom card means hidden cards
        // remain and nothing is offered. Empty piles pass.
        if (tableauPiles[index].cards.Count > 0 && !tableauPiles[index].cards[0].faceUp)
          return false;
      }
      // Set only on success, so failed checks can pass on later calls.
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
      // The validator is attached before base.PrepareGame runs, so it is already set during
      // preparation.
      this.SetWinValidator(new KlondikeWinValidator(this));
      base.PrepareGame(aGameData);
    }
  }
