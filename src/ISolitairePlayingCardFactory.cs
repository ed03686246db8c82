// The game's own: makes the playing cards of a solitaire deck (with or without a view).
public interface ISolitairePlayingCardFactory
{
	SolitairePlayingCard CreatePlayingCard(Suit suit, Rank rank);
}
