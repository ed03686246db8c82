/*
 * Klondike cards controller for simulation that builds its piles without views: four foundation
 * piles, seven tableau piles, a discard pile and a draw pile linked to it, each with a null
 * behaviour and its own move validator. PrepareGame installs a factory that makes view-less cards
 * before the base preparation runs.
 */
using System.Collections.Generic;

public sealed class SimulatorSolitaireCardsController : KlondikeCardsController {

	public SimulatorSolitaireCardsController (ISolitaireCardsControllerBehaviour aBehaviour) : base(aBehaviour)
	{
	}

    public override void PrepareGame (SolitaireGameData aGameData)
    {
        // Set before base.PrepareGame, so the factory is already in place during the base
        // preparation.
        SetPlayingCardFactory (new SimulatorPlayingCardFactory ());
        base.PrepareGame(aGameData);
    }

    public void CreateCardPiles()
    {
        FoundationCardPiles = CreateFoundationCardPiles();
        TableauPiles = CreateTableauCardPiles();
        DiscardPile = CreateDiscardPile();
        // The discard pile is built first because the draw pile's constructor takes it.
        DrawPile = CreateDrawPile((KlondikeDiscardPile)DiscardPile);
    }

    private List<SolitaireCardPile> CreateFoundationCardPiles()
    {
        List<SolitaireCardPile> newFoundationCardPiles = new List<SolitaireCardPile>();
        for (int i = 0; i < 4; i++)
        {
            SolitaireCardPile newPile = new KlondikeFoundationPile(null);
            newPile.indexOfPile = i;
            newPile.startingCardsCount = 0;
            newPile.moveValidator = new KlondikeFoundationMoveValidator(newPile);
            newFoundationCardPiles.Add(newPile);
        }

        return newFoundationCardPiles;
    }

    private List<SolitaireCardPile> CreateTableauCardPiles()
    {
        List<SolitaireCardPile> newTableauPiles = new List<SolitaireCardPile>();
        for (int i = 0; i < 7; i++)
        {
            SolitaireCardPile newPile = new KlondikeTableauPile(null);
            newPile.indexOfPile = i;
            // Pile i starts with i + 1 cards, 1 through 7, which is 28 in all; with the draw
            // pile's 24 that makes 52.
            newPile.startingCardsCount = i + 1;
            newPile.moveValidator = new KlondikeTableauMoveValidator(newPile);
            newTableauPiles.Add(newPile);
        }

        return newTableauPiles;
    }

    private SolitaireCardPile CreateDrawPile(KlondikeDiscardPile discardPile)
    {
        SolitaireCardPile newDrawPile = new KlondikeDrawPile(null, discardPile);
        newDrawPile.indexOfPile = 0;
        newDrawPile.startingCardsCount = 24;
        newDrawPile.moveValidator = new SolitaireMoveValidator(newDrawPile);
        return newDrawPile;
    }

    private SolitaireCardPile CreateDiscardPile()
    {
        SolitaireCardPile newDiscardPile = new KlondikeDiscardPile(null);
        newDiscardPile.indexOfPile = 0;
        newDiscardPile.startingCardsCount = 0;
        newDiscardPile.moveValidator = new SolitaireMoveValidator(newDiscardPile);
        return newDiscardPile;
    }
}
