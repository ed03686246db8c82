/*
 * Handles the stock pile: a tap draws cards to the discard pile, or recycles the discard pile once
 * the stock is empty and cycles remain. It also breaks the foundation combo, shows a recycle icon
 * when a recycle is available, and restarts the hint timers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UnityKlondikeDrawPile : UnitySolitaireCardPile, IPointerClickHandler
{
    public Text debugDeckCycleCountText;
    public UnityKlondikeDiscardPile uDiscardPile;
    public UnitySolitaireCardsController cardsController;

    public Image deckCycleIcon;

    void Awake()
    {
        // A small diagonal offset so the face-down stock looks like a stacked deck.
        faceDownOffset = new Vector3(.6f, .3f, 0);

        if (deckCycleIcon != null)
        {
            deckCycleIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stock cards are never touchable, so play goes through taps on the pile itself.
    /// </summary>
    public override void AddCard(SolitairePlayingCard card, bool bottomCard)
    {
        ((UnitySolitairePlayingCard)card.behaviour).SetTouchEnabled(false);
        base.AddCard(card, bottomCard);
        debugDeckCycleCountText.text = cardsController.controller.deckCycleCount.ToString();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        MouseUpAsButton();
    }

    /// <summary>
    /// The combo breaks and the hint timers restart on every tap, even when the stock is empty and
    /// no cycles remain, in which case nothing moves.
    /// </summary>
    public void MouseUpAsButton()
    {
        ((UnityKlondikeCardsController)cardsController).foundationComboController.BreakCombo();
        if (pile.cards.Count > 0)
        {
            DrawCardsFromDeck();
        }
        else if (cardsController.controller.deckCycleCount < SolitaireConfigValues.maxDeckCycles)
        {
            CycleDiscardBackToDeck();
        }

        if (cardsController.hintsController != null)
        {
            cardsController.hintsController.OnPlayerMadeMove();
        }
    }

    public void DrawCardsFromDeck()
    {
        SolitaireDrawPileHelper.DrawCardsFromDrawPile(cardsController.controller, pile, uDiscardPile.pile);
        // The recycle icon appears only right after the stock empties and at least one cycle is
        // left. It is hidden in every other case.
        if (deckCycleIcon != null && pile.cards.Count == 0 && cardsController.controller.deckCycleCount < SolitaireConfigValues.maxDeckCycles)
        {
            deckCycleIcon.gameObject.SetActive(true);
        }
        else if (deckCycleIcon != null)
        {
            deckCycleIcon.gameObject.SetActive(false);
        }

        // Drawn cards land on the discard pile, which is moved to the last sibling so those cards
        // render above the stock.
        uDiscardPile.transform.SetAsLastSibling();
        Singleton<BingoPop>.Instance.audioManager.PlayAudio("draw_card", "game_general", string.Empty, "sound_effects");
    }
    public void CycleDiscardBackToDeck()
    {
        // When recycling, the stock goes to the front instead, so cards coming back render on top.
        gameObject.transform.SetAsLastSibling();
        SolitaireDrawPileHelper.CycleDiscardPileBackToDrawPile(cardsController.controller, pile, uDiscardPile.pile);
    }
}
