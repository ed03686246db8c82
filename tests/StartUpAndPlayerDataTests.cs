// Start-up, login and player data: each from the start through the host's taps and the server stand-in.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class StartUpAndPlayerDataTests
{
	static BingoPop Game
	{
		get { return Singleton<BingoPop>.Instance; }
	}

	// The logout button takes the game to LogoutView, which relaunches it from StartUp with the same player.
	[Fact]
	public void LogoutRelaunchesTheGameWithTheSamePlayer()
	{
		Play.ToLobby();
		string id = Game.userController.id;
		Play.Tap("BDGoToSplashScreen");
		Assert.True(Play.Until(() => Play.InScene("SplashScreenView")), "no splash after the relaunch");
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby after the relaunch; view " + Play.View);
		Assert.Equal(id, Game.userController.id);
	}

	// With the server stand-in down, a player with no saved inventory is told to go online once; a player who
	// has played before logs in from the saved data and goes on to the lobby offline.
	[Fact]
	public void OfflineStartNeedsTheInternetOnceThenGoesOnFromSavedData()
	{
		ServerAndDialogs.StartOffline(null);
		Play.Tap("BDSplashScreen");
		Assert.True(ServerAndDialogs.Showing("EnforceBlockForOldInventory"), "no internet-required dialog");
		Assert.False(Play.View is LoadingSceneController);

		Play.ToLobby();
		string id = Game.userController.id;
		int tokens = Game.userController.Inventory.Tokens;
		EngineHost.Quit();
		ServerAndDialogs.StartOffline(Play.DataPath);
		Play.Tap("BDSplashScreen");
		Assert.False(ServerAndDialogs.Showing("EnforceBlockForOldInventory"));
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby offline; view " + Play.View);
		Assert.Equal(id, Game.userController.id);
		Assert.Equal(tokens, Game.userController.Inventory.Tokens);
		Assert.DoesNotMatch("(?m)^Exception: ", Play.Log(() => EngineHost.Frames(2 * Commands.SettleFrames)));
	}

	// A new player gets an id and credential from the server; the next start logs the same player in from it.
	[Fact]
	public void SecondStartLogsInTheSavedPlayer()
	{
		Play.ToLobby();
		string id = Game.userController.id;
		Assert.False(string.IsNullOrEmpty(Game.authenticator.credential.Token));
		EngineHost.Quit();
		Play.Start("lobby", Play.DataPath);
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby; view " + Play.View);
		Assert.Equal(id, Game.userController.id);
	}

	// Loading fills the bar and saves the content and player data it fetched.
	[Fact]
	public void LoadingFetchesAndSavesThePlayersDataAndFillsTheBar()
	{
		Play.Start("lobby");
		EngineHost.Frames(Commands.SettleFrames);
		EngineHost.Tap("BDSplashScreen");
		float fill = 0f;
		Assert.True(Play.Until(() =>
		{
			LoadingSceneController loading = Play.Find<LoadingSceneController>();
			if (loading != null)
			{
				fill = Math.Max(fill, loading.loadingBar.fillAmount);
			}
			return Play.View is LobbySceneController;
		}), "no lobby");
		Assert.True(fill > 0.99f, "bar at " + fill);
		string id = Game.userController.id;
		Assert.True(File.Exists(InventoryController.GetFileName(id)), "no saved inventory");
		Assert.True(File.Exists(Path.Combine(Play.DataPath, "private", "NDStages_" + id + ".json")), "no saved stages");
		JsonObject server = ServerAndDialogs.Get("/users/" + id + "/inventory").AsObject();
		int serverTokens = server["items"].AsArray().Where(i => (string)i["ref"] == "tokens").Select(i => (int)i["quantity"]).First();
		Assert.Equal(serverTokens, Game.userController.Inventory.Tokens);
		Assert.NotEmpty(Game.userController.stages.AllCarouselStages("default"));
		Assert.NotNull(Game.itemCatalogue.GetItem("tokens"));
	}

	// A first-time player goes into the tutorial game.
	[Fact]
	public void NewPlayerGoesIntoTheTutorialGame()
	{
		Play.Start(null);
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Game.gameFlowController.CurrentGameFlowExists()), "no tutorial flow");
		Assert.Equal(GameFlowController.GameFlowType.HighStakesTutorial.ToString(), Game.gameFlowController.getCurrentFlow());
	}

	// Announcements are shown in order, moved on by the next button, acknowledged and not shown again; then the lobby.
	[Fact]
	public void AnnouncementsAreShownInOrderAcknowledgedThenTheLobby()
	{
		Play.Start("announcements");
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is AnnouncementSceneController), "no announcements; view " + Play.View);
		AnnouncementSceneController view = (AnnouncementSceneController)Play.View;
		Assert.Equal(new[] { 2, 1 }, view.announcementsToShow.Select(a => a.id));
		Play.Tap("BDShowNextAnnouncement");
		Assert.True(view.announcementsToShow[0].Seen);
		Assert.False(Play.View is LobbySceneController, "lobby after the first");
		Play.Tap("BDShowNextAnnouncement");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby; view " + Play.View);
		EngineHost.Frames(Commands.SettleFrames);
		JsonArray acked = ServerAndDialogs.Post("/users/" + Game.userController.id + "/announcements/acknowledge", "PUT")["acknowledged"].AsArray();
		Assert.Equal(new[] { 1, 2 }, acked.Select(a => (int)a).OrderBy(a => a));

		EngineHost.Quit();
		Play.Start("announcements", Play.DataPath);
		EngineHost.Frames(Commands.SettleFrames);
		EngineHost.Tap("BDSplashScreen");
		bool shown = false;
		Assert.True(Play.Until(() => { shown |= Play.View is AnnouncementSceneController; return Play.View is LobbySceneController; }), "no lobby; view " + Play.View);
		Assert.False(shown, "announcements shown again");
	}

	// The account-changed button reloads the player's data through the loading view, back to the lobby.
	[Fact]
	public void UserIdChangedReloadsThroughLoading()
	{
		Play.ToLobby();
		EngineHost.Tap("BDUserIDChanged");
		Assert.True(Play.Until(() => Play.View is LoadingSceneController || Play.InScene("LoadingView"), 300), "no loading view");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby after the reload; view " + Play.View);
	}

	// Another device logs in as the player; the next reply carries the device-mutex header, the forced-logout
	// dialog shows, and its button relaunches the game.
	[Fact]
	public void AnotherDeviceForcesALogout()
	{
		Play.ToLobby();
		ServerAndDialogs.Post("/users/login_with_credential", "POST", "{\"user_id\": \"" + Game.userController.id + "\"}");
		Game.commandQueueController.QueryCommands(); // the lobby's query, as on entering it
		Assert.True(Play.Until(() => ServerAndDialogs.Showing("ForcedLogoutView"), 300), "no forced-logout dialog; " + ServerAndDialogs.Windows());
		Assert.True(Game.deviceMutexController.HasViolatedToken());
		Play.Tap("BDGoToSplashScreen");
		Assert.True(Play.Until(() => Play.InScene("SplashScreenView")), "no relaunch");
	}

	// A forced update notice blocks with a dialog whose button opens the store address; a maintenance notice shows
	// the maintenance dialog.
	[Fact]
	public void UpdateAndMaintenanceNotices()
	{
		Play.Start("forced-update");
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => ServerAndDialogs.Showing("VersionUpdateView")), "no update dialog; " + ServerAndDialogs.Windows());
		Assert.True(Game.updatesController.AreForceUpdatesAvailable());
		Play.Tap("BDUpdateGame");
		Assert.Equal("market://details?id=com.example.game.forced", EngineHost.LastOpenedUrl);

		Play.Start("maintenance");
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => ServerAndDialogs.Showing("MaintenanceView")), "no maintenance dialog; " + ServerAndDialogs.Windows());
	}

	// A new player meets the age gate on the splash; continuing opens the age picker, where a submit with no age
	// chosen opens the age list instead; a chosen age of at least the minimum is submitted, the tries counted, and the
	// gate passed.
	[Fact]
	public void AgeGateOnTheSplashSubmitsTheChosenAge()
	{
		Play.Start("lobby");
		EngineHost.Frames(Commands.SettleFrames);
		AgeGateView gate = Play.Find<AgeGateView>();
		Assert.NotNull(gate);
		Assert.False(PlayerPrefs.HasKey(AgeGateView.NumberTriesKey));
		// The picker opens with no uncaught exception.
		Assert.DoesNotMatch("(?m)^Exception: ", Play.Log(() =>
		{
			gate.continueButton.onClick.Invoke();
			EngineHost.Frames(5);
		}));
		ConfirmAgeWindowView window = Play.Find<ConfirmAgeWindowView>();
		Assert.NotNull(window);
		Assert.Equal(0, PlayerPrefs.GetInt(AgeGateView.NumberTriesKey));
		ServerAndDialogs.Tap("BDSubmitAge");
		Assert.True(window.ageScrollContainer.activeSelf);
		Assert.False(PlayerPrefs.HasKey(AgeGateView.PassedAgeGateKey));
		Assert.Equal(0, PlayerPrefs.GetInt(AgeGateView.NumberTriesKey));
		ServerAndDialogs.Tap("BDSelectAge#20");
		Assert.False(window.ageScrollContainer.activeSelf);
		Assert.Equal("21", window.selectedAgeText.GetTextComponent().text);
		ServerAndDialogs.Tap("BDOpenAgeScroll");
		Assert.True(window.ageScrollContainer.activeSelf);
		ServerAndDialogs.Tap("BDSubmitAge");
		Assert.Equal(1, PlayerPrefs.GetInt(AgeGateView.PassedAgeGateKey));
		Assert.Equal(1, PlayerPrefs.GetInt(AgeGateView.NumberTriesKey));
		Assert.False(ServerAndDialogs.Showing("ConfirmAgeWindow"));
	}

	// A change to the inventory is saved and reaches the server after the sync delay.
	[Fact]
	public void InventoryChangesReachTheServerAfterTheSyncDelay()
	{
		Play.ToLobby();
		string id = Game.userController.id;
		int coins = Game.userController.Inventory.Coins;
		Game.userController.Inventory.Transaction("cash", 123, "test", "test");
		Assert.Equal(coins + 123, Game.userController.Inventory.Coins);
		EngineHost.Frames(30);
		Assert.NotEqual(coins + 123, ServerAndDialogs.ServerQuantity(id, "cash"));
		Assert.True(Play.Until(() => ServerAndDialogs.ServerQuantity(id, "cash") == coins + 123, 600), "server has " + ServerAndDialogs.ServerQuantity(id, "cash"));
	}

	// The lobby queries the command queue; each command takes effect and is acknowledged.
	[Fact]
	public void ServerCommandsTakeEffectAndAreAcknowledged()
	{
		Play.Start("command-queue");
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby; view " + Play.View);
		string id = Game.userController.id;
		Assert.True(Play.Until(() => ServerAndDialogs.Get("/users/" + id + "/commands").AsArray().Count == 1 && ServerAndDialogs.Showing("CollectionLeaderboardPrizeView"), 900), "commands left: " + ServerAndDialogs.Get("/users/" + id + "/commands").ToJsonString() + "; " + ServerAndDialogs.Windows());
		// The leaderboard's no-prize window (a player with no score): its close button acknowledges the last command.
		WindowView board = EngineHost.FindAll<WindowView>().Last(w => w.gameObject.activeInHierarchy && w.viewDescription.name == "CollectionLeaderboardPrizeView");
		board.closeButton.GetComponent<BDCloseButton>().OnClick();
		Assert.True(Play.Until(() => ServerAndDialogs.Get("/users/" + id + "/commands").AsArray().Count == 0, 900), "commands left: " + ServerAndDialogs.Get("/users/" + id + "/commands").ToJsonString() + "; " + ServerAndDialogs.Windows());
		Assert.Equal(25 + 5, Game.userController.Inventory.Tokens);
		Assert.Equal(25 + 5, ServerAndDialogs.ServerQuantity(id, "tokens"));
		Assert.Equal("True", (string)ServerAndDialogs.ServerItem(id, "cardback_classic")["active_dauber"]);
	}

	// A round left unfinished by a crash is refunded on the next lobby entry, with its dialog.
	[Fact]
	public void CrashedRoundIsRefundedOnTheNextLobbyEntry()
	{
		Play.ToLobby();
		int tokens = Game.userController.Inventory.Tokens;
		PlayerPrefs.SetInt("did_finish_round", 0);
		PlayerPrefs.SetInt("last_spent_tokens", 3);
		PlayerPrefs.Save();
		Play.Start("lobby", Play.DataPath);
		EngineHost.Frames(Commands.SettleFrames);
		Play.Tap("BDSplashScreen");
		Assert.True(Play.Until(() => Play.View is LobbySceneController), "no lobby");
		Assert.True(Play.Until(() => ServerAndDialogs.Showing("CrashView"), 300), "no crash dialog; " + ServerAndDialogs.Windows());
		Assert.Equal(tokens + 3, Game.userController.Inventory.Tokens);
		Assert.Equal(1, PlayerPrefs.GetInt("did_finish_round"));
	}
}

// The server stand-in's answers and the dialogs on show.
static class ServerAndDialogs
{
	static readonly HttpClient http = new HttpClient();

	public static JsonNode Get(string path)
	{
		return JsonNode.Parse(http.GetStringAsync("http://127.0.0.1:" + Play.Port + path).Result);
	}

	public static JsonNode Post(string path, string method, string json = "{}")
	{
		HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), "http://127.0.0.1:" + Play.Port + path);
		request.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
		return JsonNode.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
	}

	// A tap with a few frames after it (the host's tap runs Commands.SettleFrames).
	public static void Tap(string target)
	{
		string[] parts = target.Split('#');
		EngineHost.Tap(parts[0], parts.Length > 1 ? int.Parse(parts[1]) : 0);
		EngineHost.Frames(5);
	}

	public static JsonNode ServerItem(string userId, string itemRef)
	{
		return Get("/users/" + userId + "/inventory")["items"].AsArray().FirstOrDefault(i => (string)i["ref"] == itemRef);
	}

	public static int ServerQuantity(string userId, string itemRef)
	{
		JsonNode item = ServerItem(userId, itemRef);
		return item == null ? 0 : (int)item["quantity"];
	}

	public static string Windows()
	{
		return string.Join(", ", EngineHost.FindAll<WindowView>().Select(w => (w.viewDescription == null ? "?" : w.viewDescription.name) + (w.gameObject.activeInHierarchy ? "+" : "-")));
	}

	public static bool Showing(string viewName)
	{
		return EngineHost.FindAll<WindowView>().Any(w => w.gameObject.activeInHierarchy && w.viewDescription != null && w.viewDescription.name == viewName);
	}

	// A start whose settings point at a port nothing listens on: the server stand-in is down.
	public static void StartOffline(string dataPath)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataPath);
		File.WriteAllText(Path.Combine(dataPath, "BingoEnvironment.json"),
			"{ \"serverBaseUrl\": \"http://127.0.0.1:" + port + "\", \"assetDeliveryUrl\": \"http://127.0.0.1:" + port + "\", \"networkStatusUrl\": \"http://127.0.0.1:" + port + "/status\" }");
		SceneTable.Start(dataPath);
		EngineHost.Frames(Commands.SettleFrames);
	}
}
