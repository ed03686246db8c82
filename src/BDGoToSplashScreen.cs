/*
 * On click, exits any current game flow, then always sends the player to the logout screen.
 */
using UnityEngine;

public class BDGoToSplashScreen : ButtonDelegate
{
    public override void OnClick()
    {
        if (Singleton<BingoPop>.Instance.gameFlowController.CurrentGameFlowExists())
        {
            Singleton<BingoPop>.Instance.gameFlowController.ExitFlow();
        }
        Singleton<BingoPop>.Instance.GoToLogoutScreen();
    } // end onclick
}
