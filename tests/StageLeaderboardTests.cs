// Leaderboards: the stage's leaderboard window from the lobby's stage, on the server's boards.
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class StageLeaderboardTests
{
	// From the lobby a stage's bet window opens its leaderboards: the world board lists another player and the player
	// below them (rank 2, from a score the game posted); the friends tab the player alone; the rewards tab the daily
	// payouts, the player's rank among them; the weekly tab the weekly payout; the all-time board, without payouts,
	// has no tab there.
	[Fact]
	public void TheStageLeaderboardShowsTheServersBoardsWithThePlayersRankAndPrizes()
	{
		Play.ToLobby("leaderboards");
		Play.Tap("StageView");
		Assert.True(Play.Until(() => Play.Find<HighStakesCardSelectView>() != null), "no bet window; view " + Play.View);
		string stage = LobbyController.CurrentStage().stageRef;
		PostAs("100000000000201", stage, 500);
		bool posted = false;
		Singleton<BingoPop>.Instance.userController.leaderboards.PostLeaderboardUpdate(300, null, stage, ok => posted = ok);
		Assert.True(Play.Until(() => posted, 300));

		HighStakesCardSelectView select = Play.Find<HighStakesCardSelectView>();
		Click(select.leaderboardsButton);
		LeaderboardsWindowState state = Play.Find<LeaderboardsWindowState>();
		Assert.NotNull(state);
		Assert.Equal(LeaderboardsWindowState.Screen.World, state.GetCurrentScreen());
		Assert.Equal(LeaderboardsWindowState.Board.Daily, state.GetCurrentBoard());
		Assert.True(Play.Until(() => Rows(state.leaderboardScreen).Length == 2, 300), "world board not shown");
		LeaderboardData.LeaderboardBoardData daily = state.GetCurrentBoardData();
		Assert.Equal(2, daily.selfLeader.rank);
		Assert.Equal(new[] { "1", "2" }, Rows(state.leaderboardScreen).Select(r => r.rank.GetTextComponent().text));
		Assert.Equal("300", Rows(state.leaderboardScreen)[1].title.GetTextComponent().text);

		Play.Tap("BDLeaderboardScreenTab#0");
		Assert.Equal(LeaderboardsWindowState.Screen.Friends, state.GetCurrentScreen());
		Assert.Equal(new[] { "2" }, Rows(state.leaderboardScreen).Select(r => r.rank.GetTextComponent().text));

		Play.Tap("BDLeaderboardScreenTab#2");
		Assert.Equal(LeaderboardsWindowState.Screen.Rewards, state.GetCurrentScreen());
		Assert.False(state.leaderboardScreen.gameObject.activeSelf);
		Assert.Equal(new[] { 30, 15 }, Payouts(state).Select(p => p.amount));
		Assert.Equal(15, daily.GetRewardsForRank(daily.selfLeader.rank).Single().amount);
		Play.Tap("BDLeaderboardBoardTab#1");
		Assert.Equal(LeaderboardsWindowState.Board.Weekly, state.GetCurrentBoard());
		Assert.Equal(new[] { 10000 }, Payouts(state).Select(p => p.amount));
		Assert.False(state.tabController.alltimeTab.activeSelf);
	}

	static LeaderListViewItem[] Rows(LeaderboardScreen screen)
	{
		return screen.listView.items.Where(i => i != null).Cast<LeaderListViewItem>().ToArray();
	}

	static LeaderboardData.RewardInfo[] Payouts(LeaderboardsWindowState state)
	{
		return state.payoutScreen.rewardListView.GetComponent<LeaderboardRewardListView>().items
			.Where(i => i != null).Select(i => (LeaderboardData.RewardInfo)i.data).ToArray();
	}

	// Clicks the button-call that the window's prefab holds on that object.
	static void Click(GameObject button)
	{
		var open = EngineHost.FindAll<ClickCall>().Where(c => c.gameObject.activeInHierarchy).ToList();
		Play.Tap("ClickCall#" + open.FindIndex(c => c.gameObject == button));
	}

	// Another player (logged in under their social id) scores on the stage's boards through the server.
	static void PostAs(string facebookId, string stage, int score)
	{
		using (HttpClient http = new HttpClient())
		{
			string server = "http://127.0.0.1:" + Play.Port;
			string login = Post(http, server + "/users/login_with_credential", new JsonObject { ["facebook_id"] = facebookId });
			string id = JsonNode.Parse(login)["id"].ToString();
			Post(http, server + "/users/" + id + "/leaderboards", new JsonObject { ["score"] = score, ["stage"] = stage });
		}
	}

	static string Post(HttpClient http, string url, JsonObject body)
	{
		HttpResponseMessage answer = http.PostAsync(url, new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json")).Result;
		return answer.Content.ReadAsStringAsync().Result;
	}
}
