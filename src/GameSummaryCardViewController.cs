/*
 * Holds a list of summary card views and an animateToScrollRect flag, with no behaviour of its
 * own.
 */
using System.Collections.Generic;

public class GameSummaryCardViewController
{
    public bool animateToScrollRect;
    public List<GameSummaryCardView> cardViews = new List<GameSummaryCardView>();
}
