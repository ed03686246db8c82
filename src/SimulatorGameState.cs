/*
 * Plain containers for the simulator. SimulatorGameState groups the four kinds of piles by
 * reference, and SimulatorMoveData describes one move by pile type and pile index on each side,
 * plus the moved card's rank and suit.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimulatorGameState
{
    public List<SolitaireCardPile> foundationCardPiles;
    public List<SolitaireCardPile> tableauPiles;
    public SolitaireCardPile drawPile;
    public SolitaireCardPile discardPile;

    public SimulatorGameState(List<SolitaireCardPile> foundationCardPiles, List<SolitaireCardPile> tableauPiles, SolitaireCardPile drawPile, SolitaireCardPile discardPile)
    {
        this.foundationCardPiles = foundationCardPiles;
        this.tableauPiles = tableauPiles;
        this.drawPile = drawPile;
        this.discardPile = discardPile;
    }
}

public class SimulatorMoveData
{
    /// <summary>
    /// Pile types hold SolitaireCardPile.PileTypes values; the index tells apart piles of the same
    /// type, such as the seven tableau piles.
    /// </summary>
    public int fromPileType;
    public int fromPileIndex;
    public int toPileType;
    public int toPileIndex;
    public Rank cardRank;
    public Suit cardSuit;

    /// <summary>
    /// Fields are printed space separated in declaration order.
    /// </summary>
    public override string ToString()
    {
        return "SimulatorMoveData " + fromPileType + " " + fromPileIndex + " " + toPileType + " " + toPileIndex + " " + cardRank + " " + cardSuit;
    }
}
