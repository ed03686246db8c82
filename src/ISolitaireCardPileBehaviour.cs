// The game's own: the view side of a solitaire card pile, told of every change to the pile's logic.
public interface ISolitaireCardPileBehaviour
{
	void Initialize(SolitaireCardPile aPile);
	void OnDeal();
	void SetCardFaceUp(SolitairePlayingCard card, bool faceUp);
	void AddCard(SolitairePlayingCard card, bool bottomCard);
	void RemoveCard(SolitairePlayingCard card, bool bottomCard);
	void OnBottomCardMovedToPile(SolitairePlayingCard card);
	void OnBottomCardMovedFromPile(SolitairePlayingCard card);
}
