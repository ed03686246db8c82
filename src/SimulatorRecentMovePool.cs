/*
 * Remembers the most recent simulator moves in a fixed-size queue so repeats can be found or
 * filtered out. Moves match by IsEqual, which compares only the destination pile and the card.
 */
using System.Collections.Generic;

public class SimulatorRecentMovePool 
{
    private const int MAX_MOVES = 42;
    private Queue<SolitaireCardMove> recentMoveQueue;

    public SimulatorRecentMovePool ()
    {
        recentMoveQueue = new Queue<SolitaireCardMove> ();
    }

    public void addMove(SolitaireCardMove move)
    {
        recentMoveQueue.Enqueue (move);
        // Once more than MAX_MOVES are held the oldest drops out, so at most 42 stay.
        if (recentMoveQueue.Count > MAX_MOVES)
        {
            recentMoveQueue.Dequeue ();
        }
    }

    public bool HasMove(SolitaireCardMove checkMove)
    {
        foreach (SolitaireCardMove move in recentMoveQueue)
        {
            if (move.IsEqual (checkMove))
            {
                return true;
            }
        }

        return false;
    }

    public void Clear()
    {
        recentMoveQueue.Clear ();
    }

    public List<SolitaireCardMove> FilterPossibleMoves (List<SolitaireCardMove> possibleMoves)
    {
        // Walks backward so RemoveAt does not shift indices still to be checked; the input list is
        // changed in place and also returned.
        for (int j = possibleMoves.Count - 1; j >= 0; j--) 
        {
            foreach (SolitaireCardMove move in recentMoveQueue)
            {
                if (possibleMoves[j].IsEqual (move)) 
                {
                    possibleMoves.RemoveAt (j);
                    break;
                }
            }
        }
        return possibleMoves;
    }
}
