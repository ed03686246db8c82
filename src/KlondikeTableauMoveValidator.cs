/// <summary>
/// Decides whether a card may be dropped on a Klondike tableau pile: an empty pile takes only a
/// king, otherwise the card must be exactly one rank below the pile's last card and of a different
/// acting color. A wild card takes the color opposite its neighbour, and a face-down top card
/// counts as wild, so either side being wild lets any card of the right rank through.
/// </summary>
public class KlondikeTableauMoveValidator : SolitaireMoveValidator
{
    public KlondikeTableauMoveValidator(SolitaireCardPile aCardPile) : base(aCardPile)
    {
    }

    public override bool IsMoveValidForCard(SolitairePlayingCard card)
    {
        // A debug config flag skips every check and accepts the drop.
        if (SolitaireConfigValues.DebugNoValidateCardDrop)
        {
            return true;
        }

        //only kings go on an empty tableau pile
        if (cardPile.cards.Count == 0)
        {
            return card.rank == Rank.king;
        }

        SolitairePlayingCard topCard = cardPile.cards[cardPile.cards.Count - 1];
        // Ranks compare as integers, so a seven is accepted only onto an eight.
        if ((int)topCard.rank != (int)card.rank + 1)
        {
            return false;
        }

        ActingColor movingColor = GetActingColorOfABottomCard(card);
        ActingColor topColor = GetActingColorOfTopCard(cardPile.cards.Count - 1);
        if (topColor == ActingColor.wild || movingColor == ActingColor.wild)
        {
            return true;
        }

        if (topColor != movingColor)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Color of the head of a moving run: a wild head takes the opposite of the card placed on it
    /// (its childCard), found recursively, and stays wild if that card is wild too or there is
    /// none.
    /// </summary>
    public override ActingColor GetActingColorOfABottomCard(SolitairePlayingCard card)
    {
        ActingColor color = GetActingColorOfCard(card);
        if (color == ActingColor.wild)
        {
            //a wild card acts as the opposite color of the card placed on it
            if (card.childCard != null)
            {
                ActingColor childColor = GetActingColorOfABottomCard(card.childCard);
                if (childColor == ActingColor.red)
                {
                    return ActingColor.black;
                }
                if (childColor == ActingColor.black)
                {
                    return ActingColor.red;
                }
                return ActingColor.wild;
            }
            return ActingColor.wild;
        }
        return color;
    }

    /// <summary>
    /// Color of the card at index in this pile: a wild card takes the opposite of the card beneath
    /// it via index - 1, and a face-down card, or a wild card at index 0, counts as wild.
    /// </summary>
    public override ActingColor GetActingColorOfTopCard(int index)
    {
        SolitairePlayingCard card = cardPile.cards[index];
        if (!card.faceUp)
        {
            return ActingColor.wild;
        }

        ActingColor color = GetActingColorOfCard(card);
        if (color == ActingColor.wild)
        {
            //a wild card acts as the opposite color of the card it sits on
            if (index > 0)
            {
                ActingColor parentColor = GetActingColorOfTopCard(index - 1);
                if (parentColor == ActingColor.red)
                {
                    return ActingColor.black;
                }
                if (parentColor == ActingColor.black)
                {
                    return ActingColor.red;
                }
                return ActingColor.wild;
            }
            return ActingColor.wild;
        }
        return color;
    }
}
