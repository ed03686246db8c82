// The Klondike rules of the round, through the game's own piles and validators.
using Xunit;

public class SolitaireRulesTests
{
	/// <summary>
	/// Builds a face-up card with no object passed as the first constructor argument, so each test
	/// checks ranks and suits alone.
	/// </summary>
	static SolitairePlayingCard Card(Suit suit, Rank rank)
	{
		SolitairePlayingCard card = new SolitairePlayingCard(null, suit, rank);
		card.SetFaceUp(true);
		return card;
	}

	[Fact]
	public void TableauTakesAlternateColoursDownwardAndOnlyKingsWhenEmpty()
	{
		KlondikeTableauPile pile = new KlondikeTableauPile(null);
		Assert.False(pile.IsMoveValidForCard(Card(Suit.hearts, Rank.queen)));
		Assert.True(pile.IsMoveValidForCard(Card(Suit.spades, Rank.king)));
		pile.AddCard(Card(Suit.spades, Rank.king));
		// After the king of spades, a red queen one rank lower fits; a black queen and a jack two
		// ranks below are both refused.
		Assert.True(pile.IsMoveValidForCard(Card(Suit.hearts, Rank.queen)));
		Assert.False(pile.IsMoveValidForCard(Card(Suit.clubs, Rank.queen)));
		Assert.False(pile.IsMoveValidForCard(Card(Suit.diamonds, Rank.jack)));
	}

	[Fact]
	public void FoundationBuildsUpFromTheAceInOneSuit()
	{
		KlondikeFoundationPile pile = new KlondikeFoundationPile(null);
		// The foundation's validator is assigned before any check, unlike the tableau pile above.
		pile.moveValidator = new KlondikeFoundationMoveValidator(pile);
		Assert.False(pile.IsMoveValidForCard(Card(Suit.hearts, Rank.two)));
		Assert.True(pile.IsMoveValidForCard(Card(Suit.hearts, Rank.ace)));
		pile.AddCard(Card(Suit.hearts, Rank.ace));
		// After the ace of hearts only the next rank in that suit fits: the two of diamonds and
		// the three of hearts are refused.
		Assert.True(pile.IsMoveValidForCard(Card(Suit.hearts, Rank.two)));
		Assert.False(pile.IsMoveValidForCard(Card(Suit.diamonds, Rank.two)));
		Assert.False(pile.IsMoveValidForCard(Card(Suit.hearts, Rank.three)));
	}
}
