// The game's own: a playing card's rank; each value is the card's number, ace 1 to king 13.
public enum Rank
{
	ace = 1,
	two,
	three,
	four,
	five,
	six,
	seven,
	eight,
	nine,
	ten,
	jack,
	queen,
	king
}
