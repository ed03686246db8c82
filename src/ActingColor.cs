// The game's own: the colour a card counts as when stacked in solitaire; a wild card can act as either.
public enum ActingColor
{
	red,
	black,
	wild
}
