/*
 * Klondike game data that adds foundation and discard counts to the base reward totals.
 * RecalculateRewards records the discard pile size and the card count of each foundation pile,
 * then awards GetCardOnFoundationAwardAmount per foundation card to both earnedToken and a
 * separate from-cards tally.
 */
using System.Collections.Generic;

public class KlondikeGameData : SolitaireGameData
  {
    public int totalCardsOnFoundation;
    public int earnedTokensFromCards;
    public int cardsOnDiscardPile;
    public List<int> cardsOnEachFoundationPile = new List<int>();

    protected override void ClearTotals()
    {
      base.ClearTotals();
      this.earnedTokensFromCards = 0;
      this.totalCardsOnFoundation = 0;
    }

    public override void RecalculateRewards(SolitaireCardsController cardsController)
    {
      base.RecalculateRewards(cardsController);
      // The per-pile list is rebuilt each call, but totalCardsOnFoundation is only added to here;
      // ClearTotals is what zeroes it.
      this.cardsOnEachFoundationPile.Clear();
      this.cardsOnDiscardPile = ((KlondikeCardsController) cardsController).DiscardPile.cards.Count;
      List<SolitaireCardPile> foundationCardPiles = ((KlondikeCardsController) cardsController).FoundationCardPiles;
      for (int index = 0; index < foundationCardPiles.Count; ++index)
      {
        this.totalCardsOnFoundation += foundationCardPiles[index].cards.Count;
        this.cardsOnEachFoundationPile.Add(foundationCardPiles[index].cards.Count);
      }
      // Starting from a zero total, piles holding 13, 5, 0 and 2 cards add 20, and an award amount
      // of 2 then gives 40 tokens.
      int cardOnFoundationAwardAmount = this.GetCardOnFoundationAwardAmount() * this.totalCardsOnFoundation;
      this.earnedToken.value += cardOnFoundationAwardAmount;
      this.earnedTokensFromCards += cardOnFoundationAwardAmount;
    }
  }
