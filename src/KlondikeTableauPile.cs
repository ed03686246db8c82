/*
 * Tableau pile that deals with only its last dealt card face up and turns over the newly exposed
 * last card whenever cards are removed from it.
 */
using UnityEngine;

public class KlondikeTableauPile : KlondikeCardPile
{
    public KlondikeTableauPile(ISolitaireCardPileBehaviour aBehaviour) : base(aBehaviour)
    {
        pileType = PileTypes.TableauPile;
        moveValidator = new KlondikeTableauMoveValidator(this);
    }

    public override void OnDeal()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            // Only index startingCardsCount - 1 is set face up; the third pile, with three cards,
            // shows index 2.
            SetCardFaceUp(cards[i], (i == startingCardsCount - 1));
        }
    }

    protected override void RemoveCard(SolitairePlayingCard card, bool bottomCard = true)
    {
        base.RemoveCard(card, bottomCard);

        //check if we need to flip the top card if there is one
        if(cards.Count > 0)
        {
            // Runs after the base removal, so the check sees the new last card.
            if(!cards[cards.Count - 1].faceUp)
            {
                SetCardFaceUp(cards[cards.Count - 1], true);
            }
        }
    }
}
