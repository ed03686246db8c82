/*
 * The game's leaderboards (the player's scores by leaderboard and board: daily, weekly, ..., world and
 * friends). GET leaderboards {leaderboard, boards, friend_ids, meta_bucket_filter} answers
 * {"quantity_label", "boards": {board: {"self", "last", "world": [...], "friends": [...], "rewards": [...],
 * "end_time"}}}, a leader being {rank, score, facebook_id, dauber_image, unranked} and a reward
 * {reward: {item_name, quantity_min, ...}, amount, range_lower, range_upper, scale}.
 * POST leaderboards {score, leaderboard, stage} adds to the player's scores.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps one LeaderboardData per leaderboard name and fills it from the server reply described
/// above. Configure creates the instance behind the ref on first use and afterwards only swaps its
/// url, so the cache outlives reconfiguring. GetLeaderboardData serves a cached entry at once and
/// goes through Query only for a new name or a forced refresh. Query and Parse are static so
/// BPStageLeaderboards can fill its own data objects with the same request. With an empty url no
/// request is sent: PostLeaderboardUpdate and Query report false, while GetLeaderboardData still
/// hands back the unfilled data.
/// </summary>
public class BPLeaderboards
{
	private string url;
	private Dictionary<string, LeaderboardData> leaderboards = new Dictionary<string, LeaderboardData>();

	public static void Configure(ref BPLeaderboards leaderboards, string url)
	{
		if (leaderboards == null)
		{
			leaderboards = new BPLeaderboards();
		}
		leaderboards.url = url;
	}

	// Adds score to the player's entries of the leaderboard (the stage's own when leaderboardName is null).
	public void PostLeaderboardUpdate(double score, string leaderboardName, string stageRef, Action<bool> onComplete = null)
	{
		// No url configured, so the caller hears of failure without a request being made.
		if (string.IsNullOrEmpty(url))
		{
			if (onComplete != null)
			{
				onComplete(false);
			}
			return;
		}
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["score"] = score;
		parameters["leaderboard"] = leaderboardName;
		parameters["stage"] = stageRef;
		// The reply body is never read, so true only means the request itself succeeded.
		VelrilixWeb.MakeRequest(url, VelrilixRequestType.POST, parameters,
			delegate(VelrilixRequest request) { if (onComplete != null) onComplete(true); },
			delegate(VelrilixRequest request) { if (onComplete != null) onComplete(false); });
	}

	// The leaderboard's boards, read from the server when asked to or not read yet; the callback gets them then.
	public void GetLeaderboardData(string leaderboardName, List<string> boards, Action<LeaderboardData> onComplete, bool metaBucketFilter = false, bool refreshFromServer = false)
	{
		LeaderboardData data;
		// A new name is cached before its reply arrives, so a second call without refresh in the
		// meantime gets the still-empty data at once.
		if (!leaderboards.TryGetValue(leaderboardName, out data))
		{
			data = new LeaderboardData(leaderboardName);
			leaderboards[leaderboardName] = data;
		}
		else if (!refreshFromServer)
		{
			// The boards asked for now are registered even when no request is made.
			data.RegisterBoards(boards);
			if (onComplete != null)
			{
				onComplete(data);
			}
			return;
		}
		data.RegisterBoards(boards);
		// The callback gets data whether or not the query succeeded; after a failure it holds
		// whatever it held before.
		Query(url, data, leaderboardName, boards, metaBucketFilter, delegate(bool success)
		{
			if (onComplete != null)
			{
				onComplete(data);
			}
		});
	}

	// Asks the server for the boards of a leaderboard and fills data with the reply.
	public static void Query(string url, LeaderboardData data, string leaderboardName, List<string> boards, bool metaBucketFilter, Action<bool> onComplete)
	{
		// Unlike the instance methods, this calls onComplete with no null check, so callers must
		// pass one.
		if (string.IsNullOrEmpty(url))
		{
			onComplete(false);
			return;
		}
		// The ids of all friends known to the Facebook graph are sent as friend_ids.
		List<object> friendIds = new List<object>();
		foreach (FacebookUserData friend in Singleton<BingoPop>.Instance.facebookGraph.friends)
		{
			friendIds.Add(friend.id);
		}
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["leaderboard"] = leaderboardName;
		parameters["boards"] = new List<object>(boards);
		parameters["friend_ids"] = friendIds;
		parameters["meta_bucket_filter"] = metaBucketFilter;
		VelrilixWeb.MakeRequest(url, VelrilixRequestType.GET, parameters,
			delegate(VelrilixRequest request)
			{
				Dictionary<string, object> reply = request.json as Dictionary<string, object>;
				if (reply != null)
				{
					Parse(data, reply);
				}
				// A reply that is not a JSON object counts as failure and leaves data untouched.
				onComplete(reply != null);
			},
			delegate(VelrilixRequest request) { onComplete(false); });
	}

	/// <summary>
	/// Values absent from the reply keep their previous state, except the per-board lists, which
	/// Fill clears.
	/// </summary>
	private static void Parse(LeaderboardData data, Dictionary<string, object> reply)
	{
		if (reply.ContainsKeyAndValueNotNull("quantity_label"))
		{
			data.quantityLabel = reply["quantity_label"].ToString();
		}
		Dictionary<string, object> boards = reply.ContainsKeyAndValueNotNull("boards") ? reply["boards"] as Dictionary<string, object> : null;
		if (boards == null)
		{
			// Without a boards object, lastUpdated is not touched either.
			return;
		}
		foreach (KeyValuePair<string, object> entry in boards)
		{
			Dictionary<string, object> node = entry.Value as Dictionary<string, object>;
			if (node == null)
			{
				continue;
			}
			// Registered first because the next line indexes leaderboardBoardData by this key,
			// which may name a board the caller never asked for.
			data.RegisterBoards(new List<string> { entry.Key });
			LeaderboardData.LeaderboardBoardData board = data.leaderboardBoardData[entry.Key];
			board.selfLeader = ParseLeader(node, "self");
			board.lastLeader = ParseLeader(node, "last");
			Fill(board.worldLeaders, node, "world", ParseLeader);
			Fill(board.friendLeaders, node, "friends", ParseLeader);
			Fill(board.rewards, node, "rewards", ParseReward);
			if (node.ContainsKeyAndValueNotNull("end_time"))
			{
				board.endTime = Singleton<BingoPop>.Instance.time.StringToDateTime(node["end_time"].ToString());
			}
		}
		data.lastUpdated = DateTime.UtcNow;
	}

	/// <summary>
	/// Clearing first means a list missing from the reply leaves the board's list empty, not stale;
	/// list items that are not JSON objects are skipped.
	/// </summary>
	private static void Fill<T>(ObservableCollection<T> collection, Dictionary<string, object> node, string key, Func<Dictionary<string, object>, T> parse)
	{
		collection.Clear();
		List<object> list = node.ContainsKeyAndValueNotNull(key) ? node[key] as List<object> : null;
		if (list == null)
		{
			return;
		}
		foreach (object item in list)
		{
			Dictionary<string, object> itemNode = item as Dictionary<string, object>;
			if (itemNode != null)
			{
				collection.Add(parse(itemNode));
			}
		}
	}

	private static LeaderboardData.Leader ParseLeader(Dictionary<string, object> node, string key)
	{
		// Null when the key is absent or its value is null.
		return node.ContainsKeyAndValueNotNull(key) ? ParseLeader((Dictionary<string, object>)node[key]) : null;
	}

	private static LeaderboardData.Leader ParseLeader(Dictionary<string, object> node)
	{
		LeaderboardData.Leader leader = new LeaderboardData.Leader();
		// Missing numbers default to zero and flags to false; Convert takes JSON integers or
		// doubles alike, so a score of 1200 or 1200.5 both become floats.
		leader.rank = node.ContainsKeyAndValueNotNull("rank") ? Convert.ToInt32(node["rank"]) : 0;
		leader.score = node.ContainsKeyAndValueNotNull("score") ? Convert.ToSingle(node["score"]) : 0f;
		leader.facebookId = node.ContainsKeyAndValueNotNull("facebook_id") ? node["facebook_id"].ToString() : null;
		leader.dauberImage = node.ContainsKeyAndValueNotNull("dauber_image") ? node["dauber_image"].ToString() : null;
		leader.unranked = node.ContainsKeyAndValueNotNull("unranked") && Convert.ToBoolean(node["unranked"]);
		leader.isEllipsis = node.ContainsKeyAndValueNotNull("is_ellipsis") && Convert.ToBoolean(node["is_ellipsis"]);
		return leader;
	}

	private static LeaderboardData.RewardInfo ParseReward(Dictionary<string, object> node)
	{
		LeaderboardData.RewardInfo reward = new LeaderboardData.RewardInfo();
		Dictionary<string, object> rewardNode = node.ContainsKeyAndValueNotNull("reward") ? node["reward"] as Dictionary<string, object> : null;
		if (rewardNode != null)
		{
			reward.reward = new RewardData();
			reward.reward.ParseJson(rewardNode);
		}
		reward.amount = node.ContainsKeyAndValueNotNull("amount") ? Convert.ToInt32(node["amount"]) : 0;
		reward.rangeLower = node.ContainsKeyAndValueNotNull("range_lower") ? Convert.ToInt32(node["range_lower"]) : 0;
		reward.rangeUpper = node.ContainsKeyAndValueNotNull("range_upper") ? Convert.ToInt32(node["range_upper"]) : 0;
		// Scale alone defaults to 1: a node {"amount": 5} gives amount 5, both range bounds 0,
		// scale 1 and a null reward.
		reward.scale = node.ContainsKeyAndValueNotNull("scale") ? Convert.ToSingle(node["scale"]) : 1f;
		return reward;
	}
}
