/*
 * Button that slides the prize panel between closed and open local positions over 0.5 seconds with
 * quad-out easing, and records whether it is open.
 */
using UnityEngine;

public class SlotMachinePrizeListHandle : ButtonDelegate
{

    public RectTransform prizesPanel;
    public Vector3 closedPosition = new Vector3(3f, -45f, 0);
    public Vector3 openPosition = new Vector3(3f, 415f, 0);
    private bool prizeMenuOpen;

    public bool IsPrizesMenuUp
    {
        get { return prizeMenuOpen; }
    }

    public override void OnClick()
    {
        prizesPanel.
            localPositionTo(0.5f, prizeMenuOpen ? closedPosition : openPosition, false).
            easeType = GoEaseType.QuadOut;
        // Flipped only after the tween has chosen its target from the old state.
        prizeMenuOpen = !prizeMenuOpen;
    }

    public void ClosePrizePanel()
    {
        prizesPanel.localPositionTo(0.5f, closedPosition, false).easeType = GoEaseType.QuadOut;
        prizeMenuOpen = false;
    }
}
