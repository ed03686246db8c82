/*
 * Builds a deck, marks reward cards, shuffles it, deals it into piles grouped in cardPilesDict,
 * and keeps an undo history. PrepareGame calls the optional behaviour hook and clears the piles.
 * It then generates cards through the factory and attaches rewards while the cards are still in
 * generation order. Finally it shuffles with a seed stored in the game data and deals from the end
 * of the list. Each history entry is a user action holding a stack of moves; UndoLastMove pops the
 * newest entry and undoes its moves newest first. SetPlayingCardFactory and SetWinValidator must
 * be called before PrepareGame and IsGameComplete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hooks that PrepareGame, Deal and ClearAllCards call at matching points when a behaviour was
/// supplied.
/// </summary>
public interface ISolitaireCardsControllerBehaviour
{
	void PrepareGame(SolitaireGameData gameData);
	void BeforeDeal(List<SolitairePlayingCard> cards);
	void OnDeal(List<SolitairePlayingCard> cards);
	void ClearAllCards();
}

[System.Serializable]
public class SolitaireCardsController
{
	[NonSerialized]
	public Dictionary<int,List<SolitaireCardPile>> cardPilesDict = new Dictionary<int, List<SolitaireCardPile>> ();

	protected ISolitairePlayingCardFactory playingCardFactor;
	protected SolitaireWinValidator winValidator;

	/// <summary>
	/// Each entry is one user action, which may hold several card moves.
	/// </summary>
	Stack<SolitaireUserAction> moveHistory = new Stack<SolitaireUserAction>();

	ISolitaireCardsControllerBehaviour behaviour;

	/// <summary>
	/// SolitaireDrawPileHelper increments this each time the discard pile is cycled back to the
	/// draw pile.
	/// </summary>
	public int deckCycleCount = 0;

	public SolitaireCardsController(ISolitaireCardsControllerBehaviour aBehaviour)
	{
		this.behaviour = aBehaviour;
	}

	public void AddUserMoveToHistory(SolitaireUserAction userAction)
	{
		moveHistory.Push (userAction);
	}

	public void AddDeckCycleActionToUserAction(SolitaireUserAction userAction)
	{
		userAction.actions.Push (new SolitaireDeckCycle (this));
	}

	public void AddCardToPileAndStoreMoveInUserAction(SolitaireUserAction userAction, SolitaireCardPile pile, SolitairePlayingCard card)
	{
		var move = pile.AddCard (card, true);
		userAction.actions.Push (move);
	}

	public virtual bool ShouldAutoComplete()
	{
		return false;
	}

	/// <summary>
	/// Prepares the game. Generates the deck of cards, adds reward types to particular cards, shuffles and deals.
	/// </summary>
	/// <param name="gameData">Game data.</param>
	public virtual void PrepareGame(SolitaireGameData gameData)
	{
		// The cast keeps only the low 32 bits of the tick count. Storing the seed in gameData lets
		// the same seed reproduce the same shuffle.
		gameData.cardGenerationSeed = (int)System.DateTime.UtcNow.Ticks;

		if(behaviour != null)
		{
			behaviour.PrepareGame(gameData);
		}

		ClearAllCards ();
		var cards = GenerateCards ();
		// Rewards must be attached before shuffling, because AddRewardToCards finds cards by their
		// position in generation order.
		AddRewardsToUnshuffledCards (cards, gameData);

		if(SolitaireConfigValues.ShuffleCards)
		{
			Shuffle (cards, gameData.cardGenerationSeed);
		}
		Deal (cards);

	}

	public void SetPlayingCardFactory(ISolitairePlayingCardFactory aPlayingCardFactory)
	{
		this.playingCardFactor = aPlayingCardFactory;
	}

	public void SetWinValidator(SolitaireWinValidator aWinValidator)
	{
		this.winValidator = aWinValidator;
	}

	public bool IsGameComplete()
	{
		return winValidator.IsGameComplete ();
	}

	protected virtual void Deal(List<SolitairePlayingCard> cards)
	{
		if(behaviour != null)
		{
			behaviour.BeforeDeal(cards);
		}

		// Cards are taken from the end of the list. A pile whose starting count exceeds the cards
		// left gets none but still has OnDeal called; for example, with 3 cards left, a pile that
		// starts with 4 receives nothing.
		foreach (var piles in cardPilesDict.Values) {

			//Initialization that has to be done per all piles of the same type
			foreach (var pile in piles) {

				//Because cards are grouped by type of playing card (eg Webby and Slui cards) we can ruin this logic if
				//number of cards in pile is less than starting card count
				if(cards.Count >= pile.startingCardsCount)
				{
					for (var i = 0; i < pile.startingCardsCount; i++) {

						pile.AddCard (cards[cards.Count-1],true);
						cards.RemoveAt(cards.Count-1);
					}
				}
				pile.OnDeal ();
			}
		}

		if (behaviour != null) {
			behaviour.OnDeal(cards);
		}
	}

	protected virtual void ClearAllCards()
	{
		if(behaviour != null)
		{
			behaviour.ClearAllCards();
		}

		foreach (var piles in cardPilesDict.Values)
		{
			foreach (var pile in piles)
			{
				pile.cards.Clear();
			}
		}
	}

	protected List<SolitairePlayingCard> GenerateCards()
	{
		var cards = new List<SolitairePlayingCard> ();
       
		// Rank is the outer loop, so the four suits of each rank sit next to each other;
		// AddRewardToCards relies on this layout.
		foreach(Rank rank in Enum.GetValues(typeof(Rank)))
		{
			foreach(Suit suit in Enum.GetValues(typeof(Suit)))
			{
                var card = playingCardFactor.CreatePlayingCard(suit, rank);
				cards.Add(card);
			}
		}

		return cards;
	}

	protected void Shuffle(List<SolitairePlayingCard> cards, int cardGenerationSeed)
	{
		System.Random rnd = new System.Random(cardGenerationSeed);
		// This is a Fisher–Yates shuffle with a seeded System.Random, so the same seed and card
		// count give the same order.
		for(int i = cards.Count-1; i > 0; i--)
		{
			int j = rnd.Next(0, i + 1);
			
			SolitairePlayingCard myCard = cards[j];
			cards[j] = cards[i];
			cards[i] = myCard;
		}
	}

	protected void AddRewardsToUnshuffledCards(List<SolitairePlayingCard> cards, SolitaireGameData gameData)
	{
		for(int i = 0; i < gameData.rewardsToBePlacedOnCards.Count; i++)
		{
			AddRewardToCards(gameData.rewardsToBePlacedOnCards[i],cards);
		}
	}

	public virtual void AddRewardToCards(SolitaireCardRewardData reward, List<SolitairePlayingCard> cards)
	{
		// Example: a rank whose int value is 3 gives rankIndex 8, so indices 8 to 11 are checked,
		// bounded by cards.Count. Every card of that rank in the window is marked, so one reward
		// covers all four suits.
		int rankIndex = ((int)reward.rank-1)*4;
		for(int i = (rankIndex); i < (rankIndex+4) && i < cards.Count; i++)
		{
			if(cards[i].rank != reward.rank)
			{
				continue;
			}

			if(reward.rewardType == SolitaireCardRewardType.wild )
			{
				cards[i].SetSuitWild();
			}
			else
			{
				cards[i].SetCardReward(reward);
			}
		}
	}

	public bool UndoLastMove()
	{
		if(moveHistory.Count > 0)
		{
			var movesToUndo = moveHistory.Pop();

			// The count is read before the loop because each Pop shrinks the stack.
			var actionsCount = movesToUndo.actions.Count;
			for(var i = 0; i < actionsCount;i++)
			{
				var action = movesToUndo.actions.Pop();
				action.UndoMove();
			}

			return true;
		}
		return false;
	}
}
