// The game's own: a hint shown to the player: the card to move next, or the pile to tap when no card can move.
public class UnitySolitaireHint
{
	public SolitairePlayingCard card;
	public UnitySolitaireCardPile pile;
	public int timesShown;

	public void ShowHint()
	{
		if (card != null)
		{
			((UnitySolitairePlayingCard)card.behaviour).ShowHighlight();
		}
		else if (pile != null)
		{
			pile.ShowHighlight();
		}
	}

	public void Cleanup()
	{
		if (card != null)
		{
			UnitySolitairePlayingCard uCard = (UnitySolitairePlayingCard)card.behaviour;
			if (uCard != null)
			{
				uCard.HideHighlight();
			}
		}
		else if (pile != null)
		{
			pile.HideHighlight();
		}
	}
}
