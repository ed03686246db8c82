/*
 * Lays out the discard pile so the newest few cards fan out sideways and only the top card can be
 * touched. Adding or removing a card switches touch between the top two cards and then recomputes
 * every card's position.
 */
using UnityEngine;

public class UnityKlondikeDiscardPile : UnitySolitaireCardPile
{
    Vector3 multipleDrawOffset = new Vector3(35, 0, 0);

    public override void AddCard(SolitairePlayingCard card, bool bottomCard)
    {
        // The base AddCard treats the new card as already in pile.cards, so Count - 2 is the
        // previous top card, which loses touch here. Negative indices are ignored.
        SetCardColliderAtIndexEnabled(pile.cards.Count - 2, false);
        SetCardFaceUp(card, true);
        ((UnitySolitairePlayingCard)card.behaviour).SetTouchEnabled(true);
        base.AddCard(card, bottomCard);
        UpdateCardOffsets();
    }
    public override void RemoveCard(SolitairePlayingCard card, bool bottomCard)
    {
        base.RemoveCard(card, bottomCard);
        // After removal, the card now on top gets touch back.
        SetCardColliderAtIndexEnabled(pile.cards.Count - 1, true);
        UpdateCardOffsets();
    }

    private void SetCardColliderAtIndexEnabled(int index, bool enabled)
    {
        if (index >= 0)
        {
            ((UnitySolitairePlayingCard)pile.cards[index].behaviour).SetTouchEnabled(enabled);
        }
    }

    public override void OnRightHandedModeToggle()
    {
        multipleDrawOffset.x *= -1f;
        base.OnRightHandedModeToggle();
    }

    /// <summary>
    /// Fans out up to max(minimum visible, cards per draw) top cards. For example, with 3 visible
    /// and 5 cards, cards 4, 3 and 2 get draw indices 2, 1 and 0, which shifts them 70, 35 and 0
    /// units along x.
    /// </summary>
    private void UpdateCardOffsets()
    {
        ResetCardPositions();
        int maxCardCount = Mathf.Max(SolitaireConfigValues.minimumVisibleDiscardCardCount, SolitaireConfigValues.cardsPerDraw);
        maxCardCount = Mathf.Min(maxCardCount, pile.cards.Count);
        int drawOffset = maxCardCount;
        for (var i = pile.cards.Count; i > pile.cards.Count - maxCardCount; i--)
        {
            UpdateCardOffset(pile.cards[i - 1], drawOffset - 1);
            drawOffset--;
        }
    }

    /// <summary>
    /// Every fanned card starts from the offset of the top index and then moves multipleDrawOffset
    /// once per draw index. Index 0 gets no extra shift.
    /// </summary>
    void UpdateCardOffset(SolitairePlayingCard card, int drawIndex)
    {
        Vector3 baseOffset = CalculateCardOffsetForIndex(pile.cards.Count - 1);
        if (drawIndex > 0)
        {
            baseOffset += multipleDrawOffset * drawIndex;
        }
        SetDesiredPositionForCard(card, baseOffset);
    }

    /// <summary>
    /// Resets only the top 2 × max(cards per draw, minimum visible) cards to their default index
    /// offsets before the fan is applied. Deeper cards keep their positions.
    /// </summary>
    private void ResetCardPositions()
    {
        int maxCardsShown = 2 * Mathf.Max(SolitaireConfigValues.cardsPerDraw, SolitaireConfigValues.minimumVisibleDiscardCardCount);
        for (var i = pile.cards.Count - 1; i >= 0; i--)
        {
            SetDesiredPositionForCard(pile.cards[i], i);
            maxCardsShown--;
            if (maxCardsShown <= 0)
            {
                break;
            }
        }
    }
}
