/// <summary>
/// Hands a click on to the leaderboard window state, switching it to the board held by this button.
/// </summary>
public class BDLeaderboardBoardTab : ButtonDelegate
{
	public LeaderboardsWindowState leaderboardController;
	public LeaderboardsWindowState.Board board;

	public override void OnClick()
	{
		leaderboardController.SetBoard(board);
	}
}
