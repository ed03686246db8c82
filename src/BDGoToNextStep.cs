/*
 * Advances the active game flow one step on click, and does nothing without one.
 */
using UnityEngine;

public class BDGoToNextStep : ButtonDelegate
{
    public override void OnClick()
    {
        if (Singleton<BingoPop>.Instance.gameFlowController.CurrentGameFlowExists())
        {
            Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
        }
    } // end OnClick
}
