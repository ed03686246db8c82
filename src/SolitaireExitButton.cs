/*
 * Highlights the exit button when no moves remain and, 2.5 seconds later, asks the end-game object
 * to show its no-moves popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SolitaireExitButton : MonoBehaviour
{
    public GameObject highlight;
    public BDSolitaireEndGame endGame;

    /// <summary>
    /// Static, so it is shared by every instance rather than belonging to this button.
    /// </summary>
    public static bool showTimedPopup = false;
    public float delayedShowEndGamePopupTime = -1;

    private void Start()
    {
        this.highlight.SetActive(false);
    }

    private void Update()
    {
        if(showTimedPopup && this.delayedShowEndGamePopupTime > 0 && Time.time > this.delayedShowEndGamePopupTime)
        {
            this.endGame.ShowNoMovesPopup ();
            this.delayedShowEndGamePopupTime = -1;
        }
    }

    public void NoMoreMoves()
    {
        // An already active highlight means the popup is already scheduled, so repeated calls do
        // not push the time back.
        if(!this.highlight.activeSelf)
        {
            showTimedPopup = true;
            this.highlight.SetActive(true);
            this.delayedShowEndGamePopupTime = Time.time + 2.5f;
        }
    }


}
