/*
 * On click, clears all dialog queues, exits any current game flow, then reloads user data in that
 * order.
 */
using UnityEngine;

public class BDUserIDChanged : ButtonDelegate
{
    public override void OnClick()
    {
        DialogController.ClearAllQueues();
        if (Singleton<BingoPop>.Instance.gameFlowController.CurrentGameFlowExists())
        {
            Singleton<BingoPop>.Instance.gameFlowController.ExitFlow();
        }
        Singleton<BingoPop>.Instance.ReloadUserData();
    }
}
