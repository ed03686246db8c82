using System;

public class SolitaireUndoableAction
{
	public virtual void UndoMove() {}
}

public class SolitaireDeckCycle : SolitaireUndoableAction
{
    private SolitaireCardsController controller;

    public SolitaireDeckCycle(SolitaireCardsController aController)
	{
		controller = aController;
	}

	public override void UndoMove() 
	{
		controller.deckCycleCount--;
	}
}

/// <summary>
/// Class for undoing moves.
/// </summary>
public class SolitaireCardMove : SolitaireUndoableAction
{
	/// <summary>
	/// Score of this move if using scoring.
	/// </summary>
	public int score;
	/// <summary>
	/// The card pile this card was moved from.
	/// </summary>
	public SolitaireCardPile fromPile;
	/// <summary>
	/// The card pile this card was moved to.
	/// </summary>
	public SolitaireCardPile toPile;
	/// <summary>
	/// The card that was moved.
	/// </summary>
	public SolitairePlayingCard card;
	/// <summary>
	/// If the card had a reward associated with it, was that reward claimed by moving the card?
	/// We neeed this for undoing, we do not want to show the player a reward they already got.
	/// </summary>
	public bool wasRewardClaimed;
	/// <summary>
	/// Was the card that was moved face up?
	/// </summary>
	public bool cardWasFaceUp;
    /// <summary>
    /// Was the card above the active card face up when this move was made?
    /// </summary>
    public bool parentCardWasFaceUp;

	public SolitaireCardMove(SolitaireCardPile aFromPile, SolitaireCardPile aToPile, SolitairePlayingCard aCard, bool aCardWasFaceUp, bool aParenCardWasFaceUp, bool aWasRewardClaimed)
	{
		fromPile = aFromPile;
		toPile = aToPile;
		card = aCard;
		cardWasFaceUp = aCardWasFaceUp;
        parentCardWasFaceUp = aParenCardWasFaceUp;
		wasRewardClaimed = aWasRewardClaimed;
	}
	
	/// <summary>
	/// Used for comparing a move pattern, does not compare score or other details, only equal if both are going to the same place with the same card.
	/// </summary>
	public bool IsEqual(System.Object obj)
	{
		var item = obj as SolitaireCardMove;
		if (item == null)
		{
			return false;
		}
		return this.toPile.Equals(item.toPile) && this.card.Equals(item.card);
	}

	public override void UndoMove()
	{
		base.UndoMove ();
		if(fromPile.cards.Count > 0)
		{
			fromPile.SetCardFaceUp(fromPile.cards[fromPile.cards.Count - 1], parentCardWasFaceUp);
		}

		//restore possible reward status
		if(card.rewardData != null)
		{
			card.rewardData.claimed = this.wasRewardClaimed;
		}

		fromPile.AddCard (card, true);

		//And reveal face is need be
		card.SetFaceUp(cardWasFaceUp);

        //give the card a chance to update after undo
        card.OnUndo(this);
	}
}
