// The game's own: the reward a solitaire card carries to the foundation (a wild card takes any suit).
public enum SolitaireCardRewardType
{
	cherry,
	xp,
	puzzle,
	collection,
	wild
}
