/*
 * Calls MakeAutoMove once every 0.08 s after Initialize; subclasses supply the move.
 */
using UnityEngine;

public class AutoCompleteController
{
    protected float lastMoveTime = 0.0f;
    protected float moveInterval = 0.08f;

    public virtual void Initialize()
    {
        lastMoveTime = Time.time;
    }

    public virtual void Update()
    {
        if(Time.time > lastMoveTime + moveInterval)
        {
            // Advancing by the interval, rather than to Time.time, keeps moves on a fixed grid;
            // after a slow frame they catch up at one per frame.
            lastMoveTime += moveInterval;
            MakeAutoMove();
        }
    }

    protected virtual void MakeAutoMove()
    {
    }
}
