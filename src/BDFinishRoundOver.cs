/// <summary>
/// On click, has the game logic finalize the round-over state, logging an error and doing nothing
/// when the controller or logic is absent.
/// </summary>
public class BDFinishRoundOver : ButtonDelegate
{
    public override void OnClick()
    {
        if (Singleton<BingoPop>.Instance.gameController == null)
        {
            VelrilixDebug.LogError("BDFinishRoundOver: GameController does not exist");
            return;
        }
        if (Singleton<BingoPop>.Instance.gameController.logic == null)
        {
            VelrilixDebug.LogError("BDFinishRoundOver: GameLogic has already been destroyed");
            return;
        }
        // Reached only once both null checks pass.
        Singleton<BingoPop>.Instance.gameController.logic.FinalizeRoundOver();
    }
}
