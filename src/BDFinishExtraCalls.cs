/// <summary>
/// On click, tells the game logic to finish extra calls, logging and returning early if the
/// controller or logic is missing.
/// </summary>
public class BDFinishExtraCalls : ButtonDelegate
{
	public override void OnClick()
	{
        if (Singleton<BingoPop>.Instance.gameController == null)
        {
            VelrilixDebug.LogError("BDFinishExtraCalls: GameController does not exist");
            return;
        }
        // The controller is checked first because reading logic through a null controller would
        // throw.
        if (Singleton<BingoPop>.Instance.gameController.logic == null)
        {
            VelrilixDebug.LogError("BDFinishExtraCalls: GameLogic has already been destroyed");
            return;
        }
        Singleton<BingoPop>.Instance.gameController.logic.FinishExtraCalls();
    }
}
