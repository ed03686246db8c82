// The game's own: the view side of a solitaire playing card, told of every change to the card's logic.
public interface ISolitairePlayingCardBehaviour
{
	void Initialize(SolitairePlayingCard aCard);
	void SetFaceUp(bool faceUp, bool animated);
	void SetSuitWild();
	void SetCardReward(SolitaireCardRewardData rewardData);
	void OnCardMovedToFoundation();
	void OnUndo(SolitaireCardMove move);
}
