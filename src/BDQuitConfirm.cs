/// <summary>
/// On click, has the current game controller's logic quit the game.
/// </summary>
public class BDQuitConfirm : ButtonDelegate
{

	public override void OnClick()
	{
        Singleton<BingoPop>.Instance.gameController.logic.QuitGame();
	}

}
