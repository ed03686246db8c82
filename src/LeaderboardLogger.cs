/// <summary>
/// Offers a hook that is called with a stage and holds no state.
/// </summary>
public class LeaderboardLogger
{
    public LeaderboardLogger()
    {
    }

    public void LogOpen(StageData stage)
    {
    }
}
