using System.Collections.Generic;
using System;

/// <summary>
/// Simple class to organize a list of cards into a pile (deck).
/// Works with the SolitaireCardPileBehaviour to get around cycling dependency of a card pile and a card pile behaviour.
/// </summary>
[Serializable]
public class SolitaireCardPile
{
	/// <summary>
	/// The cards owned by this pile. This is NOT the cards on screen, but a logical representation.
	/// </summary>
	public List<SolitairePlayingCard> cards = new List<SolitairePlayingCard>();
	/// <summary>
	/// The amount of cards that started in the pile on deal.
	/// </summary>
	public int startingCardsCount;
	/// <summary>
	/// What kind of pile is this.
	/// </summary>
	public int pileType;
	/// <summary>
	/// The kinds of pile, the values of pileType.
	/// </summary>
	public static class PileTypes
	{
		public const int DrawPile = 0, DiscardPile = 1, TableauPile = 2, FoundationCardPile = 3, Foundation = FoundationCardPile;
	}
	/// <summary>
	/// The index of the pile used only when there are more than 1 of a type of pile (i.e. multiple tableau piles).
	/// </summary>
	public int indexOfPile;
	/// <summary>
	/// This pile's behaviour, AKA the view for this specific pile.
	/// </summary>
	public ISolitaireCardPileBehaviour behaviour;
	/// <summary>
	/// The move validator. Handles the rules of moving a card from one pile to the next. This is not saved as it serializes embedded objects into JSON.
	/// </summary>
	[NonSerialized]
	public SolitaireMoveValidator moveValidator;

	public SolitaireCardPile(ISolitaireCardPileBehaviour aBehaviour)
	{
		behaviour = aBehaviour;
		Initialize();
	}

	/// <summary>
	/// Initializes this pile's behaviour. Usually this only is called once during the deal phase.
	/// </summary>
	public virtual void Initialize()
	{
		if (behaviour != null)
		{
			behaviour.Initialize(this);
		}
	}

	/// <summary>
	/// Called when we need to deal this pile. Usually only for the tableau, this is to deal the proper amount of cards to each pile.
	/// </summary>
	public virtual void OnDeal()
	{
		if (behaviour != null)
		{
			behaviour.OnDeal();
		}
	}

	/// <summary>
	/// Sets a given card face up or face down.
	/// </summary>
	public virtual void SetCardFaceUp(SolitairePlayingCard card, bool faceUp)
	{
		if (behaviour != null)
		{
			behaviour.SetCardFaceUp(card, faceUp);
		}
		card.SetFaceUp(faceUp);
	}

	/// <summary>
	/// Given a bottom card, will add this card to the pile updating it's card pile (for undo and other checks to the card), visual placement and if
	/// the parent card is keeping track of the child card.
	/// </summary>
	public virtual SolitaireCardMove AddCard(SolitairePlayingCard card, bool bottomCard = true)
	{
		SolitaireCardPile fromPile = card.cardPile;
		bool rewardWasClaimed = false;
		if(card.rewardData != null)
		{
			rewardWasClaimed = card.rewardData.claimed;
		}
		bool faceUp = false;
		if(fromPile != null && fromPile.cards.Count > 1)
		{
			for(int i = 0; i < fromPile.cards.Count; i++)
			{
				if(fromPile.cards[i] == card)
				{
					if(i > 0)
					{
						faceUp = fromPile.cards[i - 1].faceUp;
						break;
					}
				}
			}
		}

		//Psuedo garbage collection, clean the card out of the pile it was being held on.
		if(card.cardPile != null)
		{
			card.cardPile.RemoveCard(card);
		}

		if (cards.Count > 0)
		{
			cards[cards.Count - 1].childCard = card;
		}
		cards.Add(card);
		card.cardPile = this;

		if (behaviour != null)
		{
			behaviour.AddCard(card, bottomCard);
		}

		if (card.childCard != null)
		{
			AddCard(card.childCard, false);
		}

		//tell the controller this is the bottom card so it can trigger possible delegate methods from / to updates.
		if (bottomCard)
		{
			if (fromPile != null && fromPile.behaviour != null)
			{
				fromPile.behaviour.OnBottomCardMovedFromPile (card);
			}

			if (behaviour != null)
			{
				behaviour.OnBottomCardMovedToPile (card);
			}
		}
		return new SolitaireCardMove (fromPile, this, card, card.faceUp, faceUp, rewardWasClaimed);
	}

	/// <summary>
	/// Removes the card and its child cards from the bottom of this pile.
	/// </summary>
	protected virtual void RemoveCard(SolitairePlayingCard card, bool bottomCard = true)
	{
		if (card.childCard != null)
		{
			RemoveCard (card.childCard, false);
		}

		card.cardPile = null;
		cards.RemoveAt (cards.Count - 1);

		if (bottomCard && cards.Count > 0)
		{
			cards [cards.Count - 1].childCard = null;
		}

		if (behaviour != null)
		{
			behaviour.RemoveCard (card, bottomCard);
		}
	}

	/// <summary>
	/// Checks if this pile is a valid move for the given card.
	/// </summary>
	public bool IsMoveValidForCard(SolitairePlayingCard card)
	{
		if (moveValidator == null)
		{
			return false;
		}

		//if we are trying to move it onto the same pile move on. This might be more of an edge case, shouldn't be possible to drop onto the same thing you picked up, but adding just in case
		if (card.cardPile == this)
		{
			return false;
		}

		return moveValidator.IsMoveValidForCard(card);
	}

	/// <summary>
	/// Counts the face up cards in this pile.
	/// </summary>
	public int FaceUpCardCount()
	{
		int result = 0;
		for(int i = 0; i < cards.Count; i++)
		{
			if(cards[i].faceUp)
			{
				result++;
			}
		}

		return result;
	}
}
