/*
 * Forwards a click to its bait panel, then runs the base button handling.
 */
using UnityEngine;

public class GoneFishingBaitButton : ButtonDelegate
{
    public GoneFishingBaitPanel BaitPanel;
    public override void OnClick()
    {
        BaitPanel.BaitButtonPressed();
        base.OnClick();
    }
}
