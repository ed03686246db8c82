/// <summary>
/// Base validator bound to one pile: IsMoveValidForCard rejects every card unless overridden. The
/// colour helpers map a card to wild, red or black, and a wild suit takes precedence over the
/// card's own colour. GetActingColorOfTopCard reads the card at the given index.
/// </summary>
public class SolitaireMoveValidator
{
	public SolitaireCardPile cardPile;

	public SolitaireMoveValidator(SolitaireCardPile aCardPile)
	{
		this.cardPile = aCardPile;
	}

	public virtual bool IsMoveValidForCard(SolitairePlayingCard card)
	{
		return false;
	}

	public virtual ActingColor GetActingColorOfTopCard(int index)
	{
		return GetActingColorOfCard(this.cardPile.cards[index]);
	}

	public virtual ActingColor GetActingColorOfABottomCard(SolitairePlayingCard card)
	{
		return GetActingColorOfCard(card);
	}

    protected ActingColor GetActingColorOfCard(SolitairePlayingCard card)
    {
		if(card.WildSuit)
		{
			return ActingColor.wild;
		}
    	if(card.isRed())
    	{
    		return ActingColor.red;
    	}
    	else
    	{
    		return ActingColor.black;
    	}
    }
}
