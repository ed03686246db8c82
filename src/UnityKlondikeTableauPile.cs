/*
 * Handles the view side of a tableau pile. It tightens the face-down spacing when many cards are
 * face up, and allows touch only on face-up cards. After each move it recolours wild cards to the
 * colour they currently act as.
 */
using UnityEngine;

public class UnityKlondikeTableauPile : UnitySolitaireCardPile
{
    Vector3 squishedFaceDownOffset = new Vector3(0,-4,0);
    Vector3 normalFaceDownOffset = new Vector3(0, -10, 0);
    /// <summary>
    /// Once 11 or more cards are face up, the face-down step shrinks from 10 to 4 units.
    /// </summary>
    static int faceUpCountForSquish = 11;

    void Awake()
    {
        faceDownOffset = normalFaceDownOffset;
        faceUpOffset = new Vector3(0, -31, 0);
    }

    public override void OnDeal()
    {
        base.OnDeal();
        SetAllDesiredPositions();
    }

    public override void AddCard(SolitairePlayingCard card, bool bottomCard)
    {
        base.AddCard(card, bottomCard);

        if (bottomCard)
        {
            ReconfigureOffsets();
        }
    }

    /// <summary>
    /// The spacing changes, and every card is repositioned, only when the 11-card threshold is
    /// crossed. Otherwise nothing is moved.
    /// </summary>
    private void ReconfigureOffsets()
    {
        int cardsThatAreFaceUp = pile.FaceUpCardCount();

        if (cardsThatAreFaceUp >= faceUpCountForSquish && faceDownOffset != squishedFaceDownOffset)
        {
            faceDownOffset = squishedFaceDownOffset;
            SetAllDesiredPositions();
        }
        else if (cardsThatAreFaceUp < faceUpCountForSquish && faceDownOffset != normalFaceDownOffset)
        {
            faceDownOffset = normalFaceDownOffset;
            SetAllDesiredPositions();
        }
    }

    public override void RemoveCard(SolitairePlayingCard card, bool bottomCard)
    {
        base.RemoveCard(card, bottomCard);

        if (bottomCard)
        {
            ReconfigureOffsets();
        }
    }

    /// <summary>
    /// Touch follows face state, so a card that is turned over becomes draggable.
    /// </summary>
    public override void SetCardFaceUp(SolitairePlayingCard card, bool faceUp)
    {
        base.SetCardFaceUp(card, faceUp);
        ((UnitySolitairePlayingCard)card.behaviour).SetTouchEnabled(faceUp);
    }

    public override void OnBottomCardMovedToPile(SolitairePlayingCard card)
    {
        base.OnBottomCardMovedToPile(card);
        SetActingColorOfAllCards();
    }

    public override void OnBottomCardMovedFromPile(SolitairePlayingCard card)
    {
        base.OnBottomCardMovedFromPile(card);
        SetActingColorOfAllCards();
    }

    /// <summary>
    /// Walks the pile from the top down and skips face-down cards. A face-up wild card first asks
    /// the validator by its index. If that answer is still wild, it asks with the card itself. If
    /// no colour is found either way, the card shows uncoloured. Otherwise it shows red or black.
    /// </summary>
    private void SetActingColorOfAllCards()
    {
        for (var i = pile.cards.Count - 1; i >= 0; i--)
        {
            if (!pile.cards[i].faceUp)
            {
                continue;
            }
            if (pile.cards[i].WildSuit)
            {
                ActingColor actingColor = pile.moveValidator.GetActingColorOfTopCard(i);
                if (actingColor == ActingColor.wild)
                {
                    // nothing is here yet, testing bottom of pile
                    actingColor = pile.moveValidator.GetActingColorOfABottomCard(pile.cards[i]);
                    if (actingColor == ActingColor.wild)
                    {
                        ((UnitySolitairePlayingCard)pile.cards[i].behaviour).SetUncolouredWildSuit();
                        // nothing set, However, we don't have to update the color because we don't have anywhere to travel
                        continue;
                    }
                }
                ((UnitySolitairePlayingCard)pile.cards[i].behaviour).SetColouredWildSuit(actingColor == ActingColor.red);
            }
        }
    }
}
