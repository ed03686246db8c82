/// <summary>
/// On click, dismisses the top bar's transitory state through the game scene controller.
/// </summary>
public class BDTopBarDismiss : ButtonDelegate
{
    public override void OnClick()
    {
        Singleton<BingoPop>.Instance.gameController.gameSceneController.topBarController.DismissTransitoryState();
    }
}
