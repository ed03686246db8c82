// The game's stage leaderboards: each stage's daily, weekly and all-time boards, read from the stage leaderboards path as BPLeaderboards reads its own.
using System;
using System.Collections.Generic;

public class BPStageLeaderboards
{
	public static readonly List<string> Boards = new List<string> { "daily", "weekly", "alltime" };

	private string url;
	private Dictionary<string, StageLeaderboardData> leaderboards = new Dictionary<string, StageLeaderboardData>();

	public static void Configure(ref BPStageLeaderboards stageLeaderboards, string url)
	{
		if (stageLeaderboards == null)
		{
			stageLeaderboards = new BPStageLeaderboards();
		}
		stageLeaderboards.url = url;
	}

	// The stage's leaderboard at once (empty boards until read); with queryServer it is read from the server
	// when never read or when forceRefresh, and onComplete is called once the reply has filled it.
	public StageLeaderboardData GetLeaderboardData(StageData stage, bool queryServer, bool forceRefresh, Action onComplete)
	{
		StageLeaderboardData data;
		bool known = leaderboards.TryGetValue(stage.stageRef, out data);
		if (!known)
		{
			data = new StageLeaderboardData(stage.stageRef);
			data.stageKey = stage.stageRef;
			data.RegisterBoards(Boards);
			leaderboards[stage.stageRef] = data;
		}
		if (queryServer && (!known || forceRefresh))
		{
			BPLeaderboards.Query(url, data, stage.stageRef, Boards, false, delegate(bool success)
			{
				if (onComplete != null)
				{
					onComplete();
				}
			});
		}
		else if (onComplete != null)
		{
			onComplete();
		}
		return data;
	}
}
