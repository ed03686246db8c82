/*
 * Schedules and shows move hints. It is not a MonoBehaviour, so its Update must be called by its
 * owner each frame. Two timestamps gate the work: past timeToCalculateHint the simulator computes
 * a best move, and past timeToPlayHint that hint is shown. Reset and each player move push both
 * timestamps forward and drop the current hint.
 */
using UnityEngine;

public class UnityKlondikeHintsController
{
    KlondikeCardsController cardsController;
    SolitaireExitButton exitButton;

    public float timeToCalculateHint;
    public float timeToPlayHint;

    bool showingHint = false;

    public UnitySolitaireHint currentHint;

    KlondikeSimulator simulator;
    /// <summary>
    /// Delay in seconds before the first hint after a reset. Later delays come from the config
    /// values in OnPlayerMadeMove.
    /// </summary>
    protected float initialHintDelay = 2.2f;

    public UnityKlondikeHintsController(KlondikeCardsController aCardsController, SolitaireExitButton anExitButton)
    {
        simulator = new KlondikeSimulator(SolitaireConfigValues.maxDeckCycles, SolitaireConfigValues.cardsPerDraw);
        exitButton = anExitButton;
        cardsController = aCardsController;
        Reset();
    }

    /// <summary>
    /// Called from the constructor and again from PrepareGame, so each new game starts with both
    /// timers 2.2 seconds ahead.
    /// </summary>
    public void Reset()
    {
        timeToCalculateHint = Time.time + initialHintDelay;
        timeToPlayHint = Time.time + initialHintDelay;
        CleanupHint();
    }
    
    /// <summary>
    /// Any move removes the visible hint and restarts the calculation and display timers from now.
    /// </summary>
    public void OnPlayerMadeMove()
    {
        CleanupHint();
        timeToCalculateHint = Time.time + SolitaireConfigValues.hintCalculationTime;
        timeToPlayHint = Time.time + SolitaireConfigValues.hintTime;
    }

    public void CleanupHint()
    {
        if (currentHint != null)
        {
            currentHint.Cleanup();
            currentHint = null;
        }
        showingHint = false;
    }

    /// <summary>
    /// A hint object is created even when the simulator finds no move. It keeps card set to null,
    /// and currentHint stays non-null, so no new calculation runs until the next cleanup.
    /// </summary>
    void TryToGenerateNewHint(bool synchronous = false)
    {
        if (!SolitaireConfigValues.DebugNoValidateCardDrop)
        {
            currentHint = new UnitySolitaireHint();
            SimulatorMoveData moveData = simulator.GetNextBestMove(cardsController);
            currentHint.card = null;
            if (moveData != null)
            {
                InitializeHintBasedOnMove(currentHint, moveData);
            }
            else
            {
                // With no move available, "no more moves" is only reported while the foundations
                // hold fewer than the total card count. A full foundation means the game is won.
                int cardsInFoundationCount = 0;
                for (var i = 0; i < cardsController.FoundationCardPiles.Count; i++)
                {
                    cardsInFoundationCount += cardsController.FoundationCardPiles[i].cards.Count;
                }

                if (cardsInFoundationCount < SolitaireConfigValues.klondikeTotalCards)
                {
                    exitButton.NoMoreMoves();
                }
            }
        }
    }

    /// <summary>
    /// Searches the source pile from its top down for the card with the move's rank and suit.
    /// </summary>
    private void InitializeHintBasedOnMove(UnitySolitaireHint currentHint, SimulatorMoveData move)
    {
        if (move == null) 
        {
            return;
        }

        SolitaireCardPile fromPile = cardsController.cardPilesDict[move.fromPileType][move.fromPileIndex];
        for (var i = fromPile.cards.Count - 1; i >= 0; i--)
        {
            if (fromPile.cards[i].rank == move.cardRank && fromPile.cards[i].suit == move.cardSuit)
            {
                currentHint.card = fromPile.cards[i];
                break;
            }
        }

        // A move whose source and destination are the same pile and which has no card becomes a
        // hint on the pile itself.
        if (currentHint.card == null && move.fromPileType == move.toPileType && move.fromPileIndex == move.toPileIndex)
        {
            currentHint.pile = (UnitySolitaireCardPile)cardsController.cardPilesDict[move.fromPileType][move.fromPileIndex].behaviour;
        }
    }

    private bool ShouldShowHint()
    {
        if (SolitaireConfigValues.DebugNoValidateCardDrop)
        {
            return false;
        }

        // A hint time of exactly 0 turns hints off.
        if (SolitaireConfigValues.hintTime == 0f)
        {
            return false;
        }

        return true;
    }

    void CalculateHint()
    {
        if (!ShouldShowHint())
        {
            return;
        }

        if (currentHint == null)
        {
            TryToGenerateNewHint(false);
        }

    }

    void ShowHint()
    {
        if (!ShouldShowHint())
        {
            return;
        }

        CalculateHint();
        currentHint.timesShown++;
        currentHint.ShowHint();
        showingHint = true;
    }

    /// <summary>
    /// Calculation and display are independent checks, so both can happen in the same frame once
    /// both times have passed.
    /// </summary>
    public void Update()
    {
        if (currentHint == null)
        {
            if (Time.time > timeToCalculateHint && SolitaireConfigValues.hintTime > 0f)
            {
                CalculateHint();
            }
        }

        // ShowHint calls CalculateHint itself, so a hint is generated on demand if none exists
        // yet.
        if (!showingHint)
        {
            if (Time.time > timeToPlayHint && SolitaireConfigValues.hintTime > 0f)
            {
                ShowHint();
            }
        }
    }
}
