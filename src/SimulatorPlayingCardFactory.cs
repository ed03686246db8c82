/// <summary>
/// Creates playing cards with a null behaviour, so simulated games have no views for their cards.
/// </summary>
public class SimulatorPlayingCardFactory : ISolitairePlayingCardFactory {

    public SimulatorPlayingCardFactory ()
    {
    }

    public SolitairePlayingCard CreatePlayingCard(Suit suit, Rank rank)
    {
        SolitairePlayingCard playingCard = new SolitairePlayingCard (null, suit, rank);
        return playingCard;
    }
}
