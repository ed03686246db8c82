/*
 * Hides the card select window with a pending move to the collection screen, then runs the base
 * button handling.
 */
using UnityEngine;

public class GoneFishingProgressGameFlowButton : ButtonDelegate
{
    public GoneFishingCardSelectView cardSelect;

    public override void OnClick()
    {
        cardSelect.MoveToCollectionScreen();
        base.OnClick();
    }
}
