// The game's stage leaderboard (missing from the first commit): a leaderboard that belongs to one stage.
public class StageLeaderboardData : LeaderboardData
{
	public string stageKey;

	public StageLeaderboardData(string key) : base(key)
	{
	}
}
