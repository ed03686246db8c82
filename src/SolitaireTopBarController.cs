/*
 * Binds the token, puzzle and XP displays to shared reference counters, skipping any display left
 * unassigned.
 */
using UnityEngine;

public class SolitaireTopBarController : MonoBehaviour {

	public DisplayValueInt tokensUI;
	public DisplayValueInt puzzlesUI;
	public DisplayValueInt xpUI;

	public void Initialize(ReferenceType<int> tokensRef, ReferenceType<int> puzzlesRef, ReferenceType<int> xpRef)
	{
        if(this.tokensUI != null)
        {
		    this.tokensUI.refValue = tokensRef;
        }
        if (this.puzzlesUI != null)
        {
            this.puzzlesUI.refValue = puzzlesRef;
        }
        if(this.xpUI != null)
        {
            this.xpUI.refValue = xpRef;
        }
	}
}
