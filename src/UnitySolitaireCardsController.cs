// The game's own: the view side of a solitaire game's cards controller; moves the player's cards, runs hints and auto-complete.
using System.Collections.Generic;
using UnityEngine;

public class UnitySolitaireCardsController : MonoBehaviour, ISolitaireCardsControllerBehaviour
{
	/// <summary>
	/// Where the cards sit before they are dealt out to their piles.
	/// </summary>
	public Transform initialCardTransform;

	public SolitaireCardsController controller;
	public UnityKlondikeHintsController hintsController;

	protected AutoCompleteController autoCompleteController;
	protected bool autoCompleteActive;

	public virtual void Initialize(SolitaireCardsController aController)
	{
		controller = aController;
	}

	protected virtual void Awake()
	{
	}

	protected virtual void Update()
	{
		if (autoCompleteActive)
		{
			if (controller.IsGameComplete())
			{
				autoCompleteActive = false;
			}
			else
			{
				autoCompleteController.Update();
			}
			return;
		}

		if (hintsController != null)
		{
			hintsController.Update();
		}
	}

	public virtual void PrepareGame(SolitaireGameData gameData)
	{
		autoCompleteActive = false;
	}

	public virtual void BeforeDeal(List<SolitairePlayingCard> cards)
	{
	}

	public virtual void OnDeal(List<SolitairePlayingCard> cards)
	{
	}

	public virtual void ClearAllCards()
	{
	}

	/// <summary>
	/// The player moves a card (and the cards on it) onto a pile: the move is kept for undo.
	/// Returns false, moving nothing, where the pile's rules refuse the card.
	/// </summary>
	public bool MoveCardToPile(SolitairePlayingCard card, SolitaireCardPile pile)
	{
		if (autoCompleteActive || !pile.IsMoveValidForCard(card))
		{
			return false;
		}

		int fromPileType = card.cardPile.pileType;
		SolitaireUserAction userAction = new SolitaireUserAction();
		controller.AddCardToPileAndStoreMoveInUserAction(userAction, pile, card);
		controller.AddUserMoveToHistory(userAction);
		HandleComboOnCardMove(fromPileType, pile.pileType);
		OnPlayerMadeMove();
		return true;
	}

	/// <summary>
	/// Moves a tapped card to the first pile that takes it, foundations before the tableau.
	/// </summary>
	public bool MoveCardToAnyPile(SolitairePlayingCard card)
	{
		foreach (List<SolitaireCardPile> piles in controller.cardPilesDict.Values)
		{
			if (piles.Count == 0 || piles[0] == null || piles[0].pileType != SolitaireCardPile.PileTypes.Foundation)
			{
				continue;
			}
			if (MoveCardToFirstValidPile(card, piles))
			{
				return true;
			}
		}
		foreach (List<SolitaireCardPile> piles in controller.cardPilesDict.Values)
		{
			if (MoveCardToFirstValidPile(card, piles))
			{
				return true;
			}
		}
		return false;
	}

	private bool MoveCardToFirstValidPile(SolitairePlayingCard card, List<SolitaireCardPile> piles)
	{
		for (int i = 0; i < piles.Count; i++)
		{
			if (piles[i] != null && MoveCardToPile(card, piles[i]))
			{
				return true;
			}
		}
		return false;
	}

	protected virtual void HandleComboOnCardMove(int fromPileType, int toPileType)
	{
	}

	protected void OnPlayerMadeMove()
	{
		if (hintsController != null)
		{
			hintsController.OnPlayerMadeMove();
		}

		if (controller.ShouldAutoComplete())
		{
			ShowAutoCompletePopup();
		}
	}

	private void ShowAutoCompletePopup()
	{
		GenericWindowView view = GenericWindowView.InstantiateGenericWindowView("BP#Finish the game automatically?", ViewDescriptionHelper.GetView("AutoCompleteGame"), null, false, false, "BP#Yes!", null, "BP#No");
		BDSolitaireActivateAutoComplete confirmButton = view.AddConfirmButtonComponent<BDSolitaireActivateAutoComplete>();
		confirmButton.cardsController = this;
		view.SetAutoCloseOnConfirm(true);
		view.SetAutoCloseOnReject(true);
		view.Show();
	}

	public void ActivateAutoComplete()
	{
		if (autoCompleteController == null || autoCompleteActive)
		{
			return;
		}

		if (hintsController != null)
		{
			hintsController.CleanupHint();
		}
		autoCompleteController.Initialize();
		autoCompleteActive = true;
	}

	public virtual bool UndoLastMove()
	{
		if (autoCompleteActive || !controller.UndoLastMove())
		{
			return false;
		}

		if (hintsController != null)
		{
			hintsController.OnPlayerMadeMove();
		}
		return true;
	}
}
