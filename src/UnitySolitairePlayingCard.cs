// The game's own: the view of a solitaire playing card; shows its face, suit and reward, and lets the player tap or drag it onto a pile.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The card's look comes from its SolitairePlayingCard model (card); a tap or a drag only asks
/// cardsController to move the card, and the model's pile then decides where the card is placed.
/// </summary>
public class UnitySolitairePlayingCard : MonoBehaviour, ISolitairePlayingCardBehaviour, IHighlightableCardDrop,
	IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public static string prefabPath = "Prefabs/Game/PlayingCard";
	public static string wildImagePath = "Assets/Bundles/Auto/Sprites/Game/Cards/suitWild.png";
	/// <summary>
	/// {0} takes the suit's name with its first letter made upper case; see GetImagePathForSuit.
	/// </summary>
	private const string suitImagePathFormat = "Assets/Bundles/Auto/Sprites/Game/Cards/suit{0}.png";

	private static readonly Color redColour = new Color(0.8f, 0.1f, 0.1f, 1f);
	private static readonly Color blackColour = Color.black;
	/// <summary>
	/// A lerp factor per second. At 60 frames a second, 12 × 0.0167 ≈ 0.2, so each frame closes
	/// about a fifth of the gap that is left.
	/// </summary>
	private const float moveSpeed = 12f;

	public GameObject front;
	public GameObject back;
	public Text rankText;
	public Image suitImage;
	public Image centerSuitImage;
	public GameObject highlight;
	public SolitaireCardRewardView rewardView;
	public BoxCollider2D boxCollider2D;

	public SolitairePlayingCard card;
	public UnitySolitaireCardsController cardsController;

	/// <summary>
	/// The card waits where it is until this time (the deal), then moves towards its desired position.
	/// </summary>
	public float animateUnlockTime;
	public Vector3 desiredLocalPosition;
	public bool moveTowardsDesiredPosition = true;

	private bool touchEnabled;
	private bool dragging;
	/// <summary>
	/// The drop lit during a drag, kept so that it can be unlit when the pointer leaves it or the
	/// drag ends.
	/// </summary>
	private IHighlightableCardDrop highlightedDrop;

	public static string GetImagePathForSuit(Suit suit)
	{
		// For a suit whose name is hearts, this gives suitHearts.png.
		string name = suit.ToString();
		return string.Format(suitImagePathFormat, char.ToUpper(name[0]) + name.Substring(1));
	}

	public void Initialize(SolitairePlayingCard aCard)
	{
		card = aCard;
		rankText.text = RankLabel(card.rank);
		rankText.color = card.isRed() ? redColour : blackColour;
		SetSuitSprite(suitImage, GetImagePathForSuit(card.suit));
		SetSuitSprite(centerSuitImage, GetImagePathForSuit(card.suit));
		rewardView.gameObject.SetActive(false);
		highlight.SetActive(false);
		SetFaceUp(card.faceUp, false);
	}

	private static string RankLabel(Rank rank)
	{
		switch (rank)
		{
		case Rank.ace:
			return "A";
		case Rank.jack:
			return "J";
		case Rank.queen:
			return "Q";
		case Rank.king:
			return "K";
		default:
			// Ranks with no letter show their enum value, so a rank whose value is 7 shows "7".
			return ((int)rank).ToString();
		}
	}

	private static void SetSuitSprite(Image image, string path)
	{
		// The sprite arrives in the callback. A failed load, or an image destroyed meanwhile,
		// leaves the image's sprite as it was.
		ResourceHelper.LoadSprite(path, (success, sprite) =>
		{
			if (success && image != null)
			{
				image.sprite = sprite;
			}
		});
	}

	public void SetFaceUp(bool faceUp, bool animated)
	{
		front.SetActive(faceUp);
		back.SetActive(!faceUp);
	}

	public void SetSuitWild()
	{
		// Only the centre image turns wild; the corner suitImage keeps the card's real suit.
		SetSuitSprite(centerSuitImage, wildImagePath);
	}

	public void SetUncolouredWildSuit()
	{
		centerSuitImage.color = Color.white;
	}

	public void SetColouredWildSuit(bool red)
	{
		centerSuitImage.color = red ? redColour : blackColour;
	}

	public void SetCardReward(SolitaireCardRewardData rewardData)
	{
		rewardView.gameObject.SetActive(true);
		rewardView.Initialize(rewardData);
	}

	public void OnCardMovedToFoundation()
	{
		// Cards without reward data have a hidden reward view (see Initialize), so it is left
		// alone.
		if (card.rewardData != null)
		{
			rewardView.OnAddToFoundation();
		}
	}

	public void OnUndo(SolitaireCardMove move)
	{
		if (card.rewardData != null)
		{
			rewardView.OnUndo(move);
		}
	}

	public void SetTouchEnabled(bool enabled)
	{
		touchEnabled = enabled;
	}

	public void ShowHighlight()
	{
		highlight.SetActive(true);
	}

	public void HideHighlight()
	{
		highlight.SetActive(false);
	}

	public Bounds GetBounds()
	{
		return boxCollider2D.bounds;
	}

	private void Update()
	{
		// While dragging, the pointer owns the position. Before animateUnlockTime the card waits
		// in place.
		if (!moveTowardsDesiredPosition || dragging || Time.time < animateUnlockTime)
		{
			return;
		}
		// Mathf.Min caps the factor at 1, so a frame longer than 1/12 s lands exactly on the
		// target instead of passing it.
		transform.localPosition = Vector3.Lerp(transform.localPosition, desiredLocalPosition, Mathf.Min(1f, Time.deltaTime * moveSpeed));
	}

	private bool CanPlayerMove()
	{
		// Face-down cards, cards without a pile, or cards with touch off cannot be tapped or
		// dragged.
		return touchEnabled && card != null && card.faceUp && card.cardPile != null && cardsController != null;
	}

	/// <summary>
	/// A tap sends the card to the first pile that takes it.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
	{
		if (CanPlayerMove())
		{
			cardsController.MoveCardToAnyPile(card);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// This records whether this drag may move the card. OnDrag and OnEndDrag ignore a drag
		// that began while it could not.
		dragging = CanPlayerMove();
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!dragging)
		{
			return;
		}
		transform.position += new Vector3(eventData.delta.x, eventData.delta.y, 0f);

		IHighlightableCardDrop drop = null;
		UnitySolitaireCardPile pile = PileUnder(eventData);
		if (pile != null)
		{
			drop = pile.GetHighlightableCardDropForValidDrag(this);
		}
		// The highlight changes only when the target changes, and the old target is unlit first.
		if (drop != highlightedDrop)
		{
			if (highlightedDrop != null)
			{
				highlightedDrop.HideHighlight();
			}
			highlightedDrop = drop;
			if (highlightedDrop != null)
			{
				highlightedDrop.ShowHighlight();
			}
		}
	}

	/// <summary>
	/// Drops the card on the pile under the pointer where its rules take the card; otherwise the card goes back.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		if (!dragging)
		{
			return;
		}
		dragging = false;

		if (highlightedDrop != null)
		{
			highlightedDrop.HideHighlight();
			highlightedDrop = null;
		}

		UnitySolitaireCardPile pile = PileUnder(eventData);
		// The pile is checked again at the drop point. When no pile takes the card, or
		// MoveCardToPile refuses it, the card is not moved, and Update (with dragging now false)
		// lerps it back to desiredLocalPosition.
		if (pile != null && pile.GetHighlightableCardDropForValidDrag(this) != null)
		{
			cardsController.MoveCardToPile(card, pile.pile);
		}
	}

	/// <summary>
	/// The pile under the pointer: the pile of the card hit, or the pile hit (or holding what was hit).
	/// </summary>
	private static UnitySolitaireCardPile PileUnder(PointerEventData eventData)
	{
		GameObject target = eventData.pointerCurrentRaycast.gameObject;
		if (target == null)
		{
			// The raycast hit nothing, so the object the pointer last entered is used instead.
			target = eventData.pointerEnter;
		}

		// This walks up from the hit object through its parents. At each level a card is checked
		// before a pile, so a card lying over a pile resolves to the card's own pile.
		for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
		{
			UnitySolitairePlayingCard[] cards = t.GetComponents<UnitySolitairePlayingCard>();
			if (cards.Length > 0 && cards[0].card != null && cards[0].card.cardPile != null)
			{
				// If the card's pile behaviour is not a UnitySolitaireCardPile, this returns null
				// at once rather than searching further up.
				return cards[0].card.cardPile.behaviour as UnitySolitaireCardPile;
			}
			UnitySolitaireCardPile[] piles = t.GetComponents<UnitySolitaireCardPile>();
			if (piles.Length > 0)
			{
				return piles[0];
			}
		}
		return null;
	}
}
