/*
 * Picks one next move for an automated Klondike player by checking kinds of move in a fixed
 * priority order against a KlondikeCardsController. The chosen SolitaireCardMove is turned into a
 * SimulatorMoveData, or null when nothing is found. GetNextBestMove tries discard to foundation, a
 * tableau run to another tableau, discard to tableau, then tableau to foundation. Only when all of
 * these fail does it draw or recycle the deck, and only after that does it try exposing a face-up
 * tableau card for the foundation. The drawMovesInARow field carries state between calls, and the
 * returned move is only described, not applied, so the caller must play it before asking again.
 */
using System.Collections.Generic;

public class KlondikeSimulator
{
    /// <summary>
    /// Upper bound on cardsController.deckCycleCount; once it is reached, FindDrawMove stops
    /// offering to recycle the discard pile.
    /// </summary>
    private int maxDeckCycles;
    /// <summary>
    /// Cards drawn since the last non-draw move, compared against the draw plus discard sizes to
    /// detect a full pass that found nothing; it is reset to zero when another move is found or no
    /// draw is made.
    /// </summary>
    private int drawMovesInARow;
    /// <summary>
    /// Amount added to drawMovesInARow per draw; the constructor overwrites this initial value.
    /// </summary>
    private int cardsToDraw = 1;

    public KlondikeSimulator(int aMaxDeckCycles, int aCardsToDraw)
    {
        maxDeckCycles = aMaxDeckCycles;
        cardsToDraw = aCardsToDraw;
    }

    public SimulatorMoveData GetNextBestMove(KlondikeCardsController cardsController)
    {
        SolitaireCardMove move = FindMoveFromDiscardToPiles(cardsController.DiscardPile, cardsController.FoundationCardPiles);
        if (move == null)
        {
            move = FindMoveFromTableauToTableau(cardsController.TableauPiles);
        }
        if (move == null)
        {
            move = FindMoveFromDiscardToPiles(cardsController.DiscardPile, cardsController.TableauPiles);
        }
        if (move == null)
        {
            move = FindMoveFromPilesToPiles(cardsController.TableauPiles, cardsController.FoundationCardPiles);
        }

        if (move != null)
        {
            drawMovesInARow = 0;
        }
        else
        {
            //only draw if we haven't already drawn through every card without finding another move
            bool drewThroughAllCards = drawMovesInARow > 0 && drawMovesInARow >= cardsController.DrawPile.cards.Count + cardsController.DiscardPile.cards.Count;
            // Example with draw-one, 10 cards in the draw pile and 5 in the discard pile: after
            // fifteen draws in a row the counter reaches 15, and no further draw is offered. The
            // counter > 0 test means the first call after any other move is never blocked.
            if (!drewThroughAllCards)
            {
                move = FindDrawMove(cardsController);
            }
        }

        if (move == null)
        {
            // Reaching here means a full pass was already drawn or no draw or recycle was
            // possible; the reset lets a later call draw again, and if the fallback below also
            // finds nothing, null is returned.
            drawMovesInARow = 0;
            move = UncoverPotentialTableauMoveToFoundation(cardsController.TableauPiles, cardsController.FoundationCardPiles);
        }

        return BuildSimulatorMoveData(move);
    }

    private SimulatorMoveData BuildSimulatorMoveData(SolitaireCardMove move)
    {
        // card is null for the recycle move built by FindDrawMove, so in that case rank and suit
        // keep their enum defaults.
        if (move == null)
        {
            return null;
        }

        SimulatorMoveData moveData = new SimulatorMoveData();
        moveData.fromPileType = move.fromPile.pileType;
        moveData.fromPileIndex = move.fromPile.indexOfPile;
        moveData.toPileType = move.toPile.pileType;
        moveData.toPileIndex = move.toPile.indexOfPile;
        if (move.card != null)
        {
            moveData.cardRank = move.card.rank;
            moveData.cardSuit = move.card.suit;
        }
        return moveData;
    }

    /// <summary>
    /// Only the last card of each non-empty source pile is tried, and the first pile in list order
    /// that accepts it wins; parentFaceUp records whether the card beneath it was showing.
    /// </summary>
    private SolitaireCardMove FindMoveFromPilesToPiles(List<SolitaireCardPile> fromPiles, List<SolitaireCardPile> toPiles)
    {
        foreach (SolitaireCardPile fromPile in fromPiles)
        {
            if (fromPile.cards.Count == 0)
            {
                continue;
            }

            SolitairePlayingCard card = fromPile.cards[fromPile.cards.Count - 1];
            bool parentFaceUp = IsParentCardFaceUp(fromPile, fromPile.cards.Count - 1);
            SolitaireCardPile toPile = GetPileForValidMove(card, toPiles);
            if (toPile != null)
            {
                return new SolitaireCardMove(fromPile, toPile, card, card.faceUp, parentFaceUp, false);
            }
        }
        return null;
    }

    private SolitaireCardMove FindMoveFromDiscardToPiles(SolitaireCardPile discardPile, List<SolitaireCardPile> piles)
    {
        if (discardPile.cards.Count > 0)
        {
            // Only the top discard card can move; its parent flag is taken before the move is
            // built.
            bool parentFaceUp = IsParentCardFaceUp(discardPile, discardPile.cards.Count - 1);
            SolitairePlayingCard card = discardPile.cards[discardPile.cards.Count - 1];
            SolitaireCardPile toPile = GetPileForValidMove(card, piles);
            if (toPile != null)
            {
                return new SolitaireCardMove(discardPile, toPile, card, card.faceUp, parentFaceUp, false);
            }
        }
        return null;
    }

    /// <summary>
    /// Scans each pile from index 0 to its first face-up card, the head of the movable run, and
    /// tries only that card, so moving part of a run is never proposed. The parent flag is false
    /// because the card under that head is face down or absent.
    /// </summary>
    private SolitaireCardMove FindMoveFromTableauToTableau(List<SolitaireCardPile> tableauPiles)
    {
        foreach (SolitaireCardPile fromPile in tableauPiles)
        {
            for (int i = 0; i < fromPile.cards.Count; i++)
            {
                SolitairePlayingCard card = fromPile.cards[i];
                if (card.faceUp)
                {
                    //a king already at the bottom of a pile gains nothing by moving
                    if (card.rank == Rank.king && i == 0)
                    {
                        break;
                    }

                    SolitaireCardPile toPile = GetPileForValidMove(card, tableauPiles);
                    if (toPile != null)
                    {
                        return new SolitaireCardMove(fromPile, toPile, card, card.faceUp, false, false);
                    }
                    // Stops after the first face-up card so deeper cards of the same run are
                    // skipped.
                    break;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Walks each pile's face-up run from the last card upward. When the card beneath (parentCard)
    /// could go to a foundation next, it proposes moving the card above it onto another tableau
    /// pile to expose that parent. Example: a pile ending five of hearts, four of spades, both face
    /// up, with a hearts foundation topped by a four: the four of spades is moved if any tableau
    /// pile accepts it. The loop stops at a face-down card and never checks index 0 as a moving
    /// card.
    /// </summary>
    private SolitaireCardMove UncoverPotentialTableauMoveToFoundation(List<SolitaireCardPile> tableauPiles, List<SolitaireCardPile> foundationCardPiles)
    {
        foreach (SolitaireCardPile fromPile in tableauPiles)
        {
            for (int i = fromPile.cards.Count - 1; i > 0; i--)
            {
                SolitairePlayingCard card = fromPile.cards[i];
                if (!card.faceUp)
                {
                    break;
                }

                SolitairePlayingCard parentCard = fromPile.cards[i - 1];
                if (!parentCard.faceUp)
                {
                    break;
                }

                SolitaireCardPile foundationPile = GetPileForValidFutureFoundationMove(parentCard, foundationCardPiles);
                if (foundationPile != null)
                {
                    SolitaireCardPile toPile = GetPileForValidMove(card, tableauPiles);
                    if (toPile != null)
                    {
                        return new SolitaireCardMove(fromPile, toPile, card, card.faceUp, parentCard.faceUp, false);
                    }
                }
            }
        }
        return null;
    }

    private SolitaireCardMove FindDrawMove(KlondikeCardsController cardsController)
    {
        SolitaireCardPile drawPile = cardsController.DrawPile;
        SolitaireCardPile discardPile = cardsController.DiscardPile;
        if (drawPile.cards.Count > 0)
        {
            // Counts by cardsToDraw rather than by one, so with draw-three and 24 cards between
            // draw and discard the pass counts as complete after eight draws.
            drawMovesInARow += cardsToDraw;
            // The card recorded is the last card of the draw pile.
            return new SolitaireCardMove(drawPile, discardPile, drawPile.cards[drawPile.cards.Count - 1], false, false, false);
        }

        //draw pile is empty, recycle the discard pile if we are still allowed to
        if (discardPile.cards.Count > 0)
        {
            if (cardsController.deckCycleCount >= maxDeckCycles)
            {
                return null;
            }
            // The recycle move goes from the draw pile to itself with a null card and does not add
            // to drawMovesInARow.
            return new SolitaireCardMove(drawPile, drawPile, null, true, true, false);
        }
        return null;
    }

    /// <summary>
    /// Returns the first pile in list order whose IsMoveValidForCard accepts the card, which
    /// rejects the card's own pile; null when none does.
    /// </summary>
    public static SolitaireCardPile GetPileForValidMove(SolitairePlayingCard card, List<SolitaireCardPile> toPiles)
    {
        foreach (SolitaireCardPile pile in toPiles)
        {
            if (pile.IsMoveValidForCard(card))
            {
                return pile;
            }
        }
        return null;
    }

    /// <summary>
    /// Checks foundation fit by rank and suit alone, without the pile's move validator: an empty
    /// pile takes only an ace, and a non-empty pile takes the card one rank above its last card
    /// when the first card's suit matches or the card is wild. Example: a pile holding ace and two
    /// of spades returns itself for the three of spades.
    /// </summary>
    public SolitaireCardPile GetPileForValidFutureFoundationMove(SolitairePlayingCard card, List<SolitaireCardPile> toPiles)
    {
        foreach (SolitaireCardPile pile in toPiles)
        {
            if (pile.cards.Count == 0)
            {
                if (card.rank == Rank.ace)
                {
                    return pile;
                }
            }
            else
            {
                SolitairePlayingCard firstCard = pile.cards[0];
                SolitairePlayingCard lastCard = pile.cards[pile.cards.Count - 1];
                if (firstCard.suit == card.suit || card.WildSuit)
                {
                    if ((int)lastCard.rank == (int)card.rank - 1)
                    {
                        return pile;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Index 0 has no card above it, so the result is false there.
    /// </summary>
    private bool IsParentCardFaceUp(SolitaireCardPile pile, int currentIndex)
    {
        bool result = false;
        if (currentIndex > 0)
        {
            result = pile.cards[currentIndex - 1].faceUp;
        }
        return result;
    }
}
