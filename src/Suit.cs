// The game's own: a playing card's suit.
public enum Suit
{
	clubs,
	hearts,
	spades,
	diamonds
}
