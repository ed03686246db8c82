/*
 * Base view for every card pile. It binds a MonoBehaviour to a logic pile and parents each card to
 * the card below it, so positions stack. It computes each card's desired local offset from the
 * face state of the card before it. It also owns the drop highlight and the drop collider, and
 * flips its offsets and scale for right-handed mode.
 */
using UnityEngine;

public class UnitySolitaireCardPile : MonoBehaviour, IHighlightableCardDrop, ISolitaireCardPileBehaviour
{
    public Transform cardContainer;
    public Transform effectsContainer;

    public static string CardPileHighlightPrefab = "Prefabs/Game/CardPileHighlight";

    public int startingCardsCount;
    public SolitaireCardPile pile;

    public GameObject highlightImage;

    public BoxCollider2D boxCollider2D;

    protected Vector3 faceDownOffset;
    protected Vector3 faceUpOffset;

    /// <summary>
    /// Links this view to its logic pile and copies the inspector's starting card count into it.
    /// </summary>
    public virtual void Initialize(SolitaireCardPile aPile)
    {
        pile = aPile;
        pile.startingCardsCount = startingCardsCount;
    }

    /// <summary>
    /// The drop collider is sized to the pile's rect at deal time.
    /// </summary>
    public virtual void OnDeal()
    {
        boxCollider2D.size = this.GetRectTransform().rect.size;
    }

    protected virtual void Start()
    {
        highlightImage = Object.Instantiate<GameObject>(Resources.Load<GameObject>(CardPileHighlightPrefab));
        highlightImage.transform.SetParent(effectsContainer, false);
        highlightImage.transform.localPosition = Vector3.zero;
        highlightImage.SetActive(false);
    }

    /// <summary>
    /// The card is already in pile.cards when this runs. The first card goes under cardContainer
    /// and every later card under the previous card's transform. The world position is kept, so the
    /// card can animate to its desired offset.
    /// </summary>
    public virtual void AddCard(SolitairePlayingCard card, bool bottomCard = true)
    {
        UnitySolitairePlayingCard uCard = (UnitySolitairePlayingCard)card.behaviour;
        if (pile.cards.Count == 1)
        {
            uCard.gameObject.transform.SetParent(cardContainer, true);
        }
        else
        {
            UnitySolitairePlayingCard prevCard = (UnitySolitairePlayingCard)pile.cards[pile.cards.Count - 2].behaviour;
            uCard.gameObject.transform.SetParent(prevCard.transform, true);
        }
        SetDesiredPositionForCard(card, pile.cards.Count - 1);
    }
    /// <summary>
    /// Empty hooks that subclasses override.
    /// </summary>
    public virtual void RemoveCard(SolitairePlayingCard card, bool bottomCard = true)
    {
        return;
    }
    public virtual void SetCardFaceUp(SolitairePlayingCard card, bool faceUp)
    {
        return;
    }

    public virtual void OnBottomCardMovedToPile(SolitairePlayingCard card)
    {
        return;
    }

    public virtual void OnBottomCardMovedFromPile(SolitairePlayingCard card)
    {
        return;
    }

    protected void SetDesiredPositionForCard(SolitairePlayingCard card, int cardIndex)
    {
        Vector3 offset = CalculateCardOffsetForIndex(cardIndex);
        SetDesiredPositionForCard(card, offset);
    }

    protected void SetDesiredPositionForCard(SolitairePlayingCard card, Vector3 offset)
    {
        ((UnitySolitairePlayingCard)card.behaviour).desiredLocalPosition = offset;
    }

    /// <summary>
    /// Because each card is parented to the card before it, this offset is relative to that card.
    /// Whether the previous card is face up picks the step size.
    /// </summary>
    protected virtual Vector3 CalculateCardOffsetForIndex(int index)
    {
        //z offset to prevent overlapping errors
        if(index == 0)
        {
            return new Vector3(0, 0, -1);
        }

        if (pile.cards[index - 1].faceUp)
        {
            return new Vector3(faceUpOffset.x, faceUpOffset.y, -1);
        }
        else
        {
            return new Vector3(faceDownOffset.x, faceDownOffset.y, -1);
        }
    }

    /// <summary>
    /// For a valid drop, returns the pile itself if it is empty, or else its top card's view, so
    /// the highlight appears where the card would land. Returns null for an invalid move.
    /// </summary>
    public IHighlightableCardDrop GetHighlightableCardDropForValidDrag(UnitySolitairePlayingCard uCard)
    {
        if (pile.IsMoveValidForCard(uCard.card))
        {
            if (pile.cards.Count == 0)
            {
                return this;
            }
            else
            {
                return (UnitySolitairePlayingCard)pile.cards[pile.cards.Count - 1].behaviour;
            }
        }

        return null;
    }

    /// <summary>
    /// Mirrors the x offsets and this pile's scale, then repositions every card. Calling it twice
    /// restores the original layout.
    /// </summary>
    public virtual void OnRightHandedModeToggle()
    {
        faceDownOffset.x *= -1;
        faceUpOffset.x *= -1;

        Vector3 localScale = gameObject.transform.localScale;
        localScale.x *= -1;
        gameObject.transform.localScale = localScale;

        SetAllDesiredPositions();
    }

    /// <summary>
    /// Resets every card to its default offset by index.
    /// </summary>
    protected void SetAllDesiredPositions()
    {
        for (var j = 0; j < pile.cards.Count; j++)
        {
            SetDesiredPositionForCard(pile.cards[j], j);
        }
    }

    public Bounds GetBounds()
    {
        return boxCollider2D.bounds;
    }

    public void ShowHighlight()
    {
        highlightImage.SetActive(true);
    }

    public void HideHighlight()
    {
        highlightImage.SetActive(false);
    }
}
