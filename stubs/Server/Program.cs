// Stand-in for the game's server: answers the game client's requests on 127.0.0.1 (port from the first
// argument, default 8123) from the JSON files in data/ (later arguments name folders whose files replace
// those of data/), and keeps what clients post while it runs: users, credentials, inventories, tutorial
// states, acknowledged announcements and commands, A/B groups, gifts, feedback, promo code redemptions,
// analytics events, leaderboard scores, receipts, jackpot wins. It prints one line per request and stops
// on Ctrl-C, SIGTERM or when its standard input closes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

public static class Program
{
	// One request: its method, path, parameters (query and body merged) and the headers of the reply.
	class Req
	{
		public string Method;
		public string Path;
		public JsonObject P = new JsonObject();
		public HttpListenerRequest Http;
		public Dictionary<string, string> ReplyHeaders = new Dictionary<string, string>();
		public Match M;
		public string Host;
	}

	class Route
	{
		public string Method;
		public Regex Pattern;
		public Func<Req, JsonNode> Handler;
	}

	// What the server keeps of one player.
	class User
	{
		public int Id;
		public string Token;
		public string CreatedAt;
		public string FacebookId;
		public string InstallToken;
		public JsonNode DeviceInfo;
		public string TutorialState;
		public int InventoryVersion = 1;
		public Dictionary<string, JsonObject> Inventory = new Dictionary<string, JsonObject>();
		public List<JsonObject> Commands = new List<JsonObject>();
		public List<int> AckedCommands = new List<int>();
		public HashSet<int> AckedAnnouncements = new HashSet<int>();
		public HashSet<int> DeliveredAlerts = new HashSet<int>();
		public Dictionary<string, string> AbGroups = new Dictionary<string, string>();
		public double LastFreeScratcher;
		public double LastDailyBonus;
		public HashSet<string> RedeemedCodes = new HashSet<string>();
		public JsonObject Census = new JsonObject();
		public List<JsonNode> RewardLogs = new List<JsonNode>();
		public List<JsonNode> Events = new List<JsonNode>();
		public Dictionary<string, double> SentGifts = new Dictionary<string, double>();
		public List<JsonNode> RewardedGifts = new List<JsonNode>();
		public Dictionary<string, string> Receipts = new Dictionary<string, string>();
		public Dictionary<int, double> OfferStarts = new Dictionary<int, double>();
	}

	class Jackpot
	{
		public double LastWinTime;
		public string LastWinName;
		public double NextBotWinTime;
		public string NextBotWinName;
	}

	static readonly List<string> dataDirs = new List<string>();
	static readonly List<Route> routes = new List<Route>();
	static readonly Dictionary<int, User> users = new Dictionary<int, User>();
	static readonly List<JsonObject> gifts = new List<JsonObject>();
	static readonly List<JsonObject> questions = new List<JsonObject>();
	static readonly Dictionary<int, Jackpot> jackpots = new Dictionary<int, Jackpot>();
	static readonly Dictionary<string, Dictionary<int, double>> scores = new Dictionary<string, Dictionary<int, double>>();
	static readonly Dictionary<int, JsonObject> games = new Dictionary<int, JsonObject>();
	static readonly HashSet<string> usedTransactions = new HashSet<string>();
	static readonly Random random = new Random(1);
	static readonly string serverVersion = DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture);
	static int nextUserId = 1000;
	static int nextGiftId = 1;
	static int nextGameId = 1;
	static int nextCommandId = 1;

	public static int Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 8123;
		for (int i = args.Length - 1; i >= 1; i--)
		{
			dataDirs.Add(Path.GetFullPath(args[i]));
		}
		dataDirs.Add(Path.Combine(AppContext.BaseDirectory, "data"));
		AddRoutes();

		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("Server stand-in listening on http://127.0.0.1:" + port + "/");

		ManualResetEventSlim stop = new ManualResetEventSlim();
		Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
		PosixSignalRegistration sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context => { context.Cancel = true; stop.Set(); });
		new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
		new Thread(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					break;
				}
				lock (users)
				{
					Serve(context);
				}
			}
		}) { IsBackground = true }.Start();

		stop.Wait();
		listener.Stop();
		listener.Close();
		GC.KeepAlive(sigterm);
		Console.WriteLine("Server stand-in stopped");
		return 0;
	}

	static void AddRoutes()
	{
		On("POST", "/users/login_with_credential", Login);
		On("GET", "/status", r => new JsonObject { ["time"] = Unix() });
		On("GET", "/asset_packs", r => Data("asset_packs"));
		On("GET", "/item_catalogue", r => Data("item_catalogue"));
		On("GET", "/culture_funnel", r => Data("culture_funnel"));
		On("GET", "/iaps", Iaps);
		On("GET", "/images/([^/]+)", r => null);
		On("GET", "/bingo/asset_bundles/(\\d+)/([^/]+)/([^/]+)", r => null);
		On("POST", "/questions", Question);
		On("POST", "/promo_codes", PromoCode);
		On("GET", "/ab/tests", AbTests);
		On("POST", "/ab/test/assign/([^/]+)", AbJoin);
		On("*", "/users/(\\d+)/network_data/([A-Za-z]+)", NetworkData);
		On("GET", "/users/(\\d+)/store", r => Data("store"));
		On("GET", "/users/(\\d+)/free_scratchers", FreeScratchers);
		On("POST", "/users/(\\d+)/free_scratchers/claim", ClaimFreeScratchers);
		On("GET", "/users/(\\d+)/daily_bonus", DailyBonus);
		On("POST", "/users/(\\d+)/daily_bonus/claim", ClaimDailyBonus);
		On("GET", "/users/(\\d+)/inventory", GetInventory);
		On("POST", "/users/(\\d+)/inventory", PostInventory);
		On("POST", "/users/(\\d+)/atomic", Atomic);
		On("GET", "/users/(\\d+)/commands", Commands);
		On("POST", "/users/(\\d+)/commands/acknowledge", AcknowledgeCommand);
		On("PUT", "/users/(\\d+)/announcements/acknowledge", AcknowledgeAnnouncements);
		On("POST", "/users/(\\d+)/tutorial", Tutorial);
		On("POST", "/users/(\\d+)/census_info", Census);
		On("POST", "/users/(\\d+)/logs", Logs);
		On("PUT", "/users/(\\d+)/rewards/log", RewardLog);
		On("GET", "/users/(\\d+)/gifts/received", ReceivedGifts);
		On("POST", "/users/(\\d+)/gifts/received", OpenGifts);
		On("GET", "/users/(\\d+)/gifts/sent", SentGifts);
		On("POST", "/users/(\\d+)/gifts/sent", SendGifts);
		On("POST", "/users/(\\d+)/gifts/reward", RewardGifts);
		On("GET", "/users/(\\d+)/(stage_)?leaderboards", GetLeaderboard);
		On("POST", "/users/(\\d+)/(stage_)?leaderboards", PostLeaderboard);
		On("GET", "/users/(\\d+)/jackpots/human", r => JackpotData(UserOf(r)));
		On("POST", "/users/(\\d+)/jackpots/win", JackpotWin);
		On("POST", "/users/(\\d+)/seats", Seat);
		On("GET", "/games/(\\d+)/seats/(\\d+)", r => games.ContainsKey(Int(r.M.Groups[1].Value)) ? games[Int(r.M.Groups[1].Value)].DeepClone() : NotFound(r));
		On("POST", "/games/(\\d+)/bingos", Bingo);
		On("GET", "/users/(\\d+)/purchases/unclaimed", UnclaimedPurchases);
		On("POST", "/users/(\\d+)/purchases/validate", ValidateReceipt);
		On("POST", "/users/(\\d+)/payments/([a-z_]+)", ValidateReceipt);
	}

	static void On(string method, string pattern, Func<Req, JsonNode> handler)
	{
		routes.Add(new Route { Method = method, Pattern = new Regex("^" + pattern + "$"), Handler = handler });
	}

	// ---- HTTP ----

	static void Serve(HttpListenerContext context)
	{
		HttpListenerRequest http = context.Request;
		Req r = new Req { Http = http, Host = http.Headers["Host"] ?? http.Url.Authority };
		r.Method = (http.Headers["X-HTTP-Method-Override"] ?? http.HttpMethod).ToUpperInvariant();
		r.Path = NormalizePath(http.Url.AbsolutePath);
		int status = 200;
		byte[] body;
		string contentType = "application/json";
		try
		{
			foreach (string key in http.QueryString.AllKeys)
			{
				if (key != null)
				{
					r.P[key] = QueryValue(http.QueryString[key]);
				}
			}
			if (http.HasEntityBody)
			{
				string text = new StreamReader(http.InputStream, Encoding.UTF8).ReadToEnd();
				if (text.Trim().Length > 0 && JsonNode.Parse(text) is JsonObject posted)
				{
					foreach (KeyValuePair<string, JsonNode> entry in posted.ToList())
					{
						posted.Remove(entry.Key);
						r.P[entry.Key] = entry.Value;
					}
				}
			}
			Route route = FindRoute(r.Method, r.Path, out r.M);
			if (route == null)
			{
				status = 404;
				body = Utf8(new JsonObject { ["error"] = "not_found" });
			}
			else if (r.Path.StartsWith("/images/", StringComparison.Ordinal))
			{
				string file = FindFile(Path.Combine("images", Path.GetFileName(r.M.Groups[1].Value)));
				status = file == null ? 404 : 200;
				body = file == null ? new byte[0] : File.ReadAllBytes(file);
				contentType = "image/png";
			}
			else if (r.Path.StartsWith("/bingo/asset_bundles/", StringComparison.Ordinal))
			{
				body = AssetBundle(r.M.Groups[3].Value, out status);
				contentType = "application/octet-stream";
			}
			else
			{
				CheckInstallToken(r);
				JsonNode reply = route.Handler(r);
				if (r.ReplyHeaders.ContainsKey("status"))
				{
					status = int.Parse(r.ReplyHeaders["status"], CultureInfo.InvariantCulture);
					r.ReplyHeaders.Remove("status");
				}
				body = Utf8(reply ?? new JsonObject());
			}
		}
		catch (Exception e)
		{
			status = 500;
			body = Utf8(new JsonObject { ["error"] = e.Message });
			Console.Error.WriteLine(e);
		}

		HttpListenerResponse response = context.Response;
		response.StatusCode = status;
		response.ContentType = contentType;
		response.Headers["BP-SERVER-VERSION"] = serverVersion;
		string update = UpdateHeader();
		if (update != null)
		{
			response.Headers["VELRILIX-UPDATE-AVAILABLE"] = update;
		}
		foreach (KeyValuePair<string, string> header in r.ReplyHeaders)
		{
			response.Headers[header.Key] = header.Value;
		}
		response.ContentLength64 = body.Length;
		try
		{
			response.OutputStream.Write(body, 0, body.Length);
			response.OutputStream.Close();
		}
		catch (Exception)
		{
		}
		Console.WriteLine(r.Method + " " + r.Path + " " + status);
	}

	static Route FindRoute(string method, string path, out Match match)
	{
		foreach (Route route in routes)
		{
			Match m = route.Pattern.Match(path);
			if (m.Success && (route.Method == "*" || route.Method == method))
			{
				match = m;
				return route;
			}
		}
		match = null;
		return null;
	}

	static string NormalizePath(string path)
	{
		path = Regex.Replace(Uri.UnescapeDataString(path ?? "/"), "/+", "/");
		if (!path.StartsWith("/", StringComparison.Ordinal))
		{
			path = "/" + path;
		}
		return path.Length > 1 ? path.TrimEnd('/') : path;
	}

	// A query value holding a JSON object or list is that object or list; any other is text.
	static JsonNode QueryValue(string text)
	{
		string trimmed = (text ?? string.Empty).Trim();
		if (trimmed.StartsWith("{", StringComparison.Ordinal) || trimmed.StartsWith("[", StringComparison.Ordinal))
		{
			try
			{
				return JsonNode.Parse(trimmed);
			}
			catch (Exception)
			{
			}
		}
		return JsonValue.Create(text);
	}

	static byte[] Utf8(JsonNode node)
	{
		return Encoding.UTF8.GetBytes(node.ToJsonString());
	}

	static JsonNode NotFound(Req r)
	{
		r.ReplyHeaders["status"] = "404";
		return new JsonObject { ["error"] = "not_found" };
	}

	// The update notice of data/update.json as the client reads it: "to_version; type; url; feature; ...".
	static string UpdateHeader()
	{
		JsonObject update = Data("update") as JsonObject;
		if (update == null || Str(update["to_version"]) == null)
		{
			return null;
		}
		List<string> parts = new List<string> { Str(update["to_version"]), Str(update["update_type"]), Str(update["app_url"]) };
		if (update["features"] is JsonArray features)
		{
			parts.AddRange(features.Select(Str));
		}
		return string.Join("; ", parts);
	}

	// A request carrying an install token other than the one the user's last login got is from a device the
	// user has left: the reply says so.
	static void CheckInstallToken(Req r)
	{
		if (r.Path == "/users/login_with_credential")
		{
			return;
		}
		JsonObject header = r.P["bp_header"] as JsonObject;
		string token = Str(header?["install_token"]) ?? Str(r.P["bp_header[install_token]"]) ?? r.Http.Headers["BINGO-INSTALL-TOKEN"];
		string userId = Str(header?["user_id"]) ?? Str(r.P["bp_header[user_id]"]);
		Match m = Regex.Match(r.Path, "^/users/(\\d+)/");
		if (m.Success)
		{
			userId = m.Groups[1].Value;
		}
		if (string.IsNullOrEmpty(token) || userId == null || !int.TryParse(userId, out int id) || !users.ContainsKey(id))
		{
			return;
		}
		User user = users[id];
		if (user.InstallToken != null && user.InstallToken != token)
		{
			r.ReplyHeaders["BP-DEVICE-MUTEX-VIOLATION"] = "true";
		}
	}

	// An asset pack of data/asset_packs.json: its file in data/asset_bundles/ if there is one, else no bytes
	// (the packs hold no files in this stand-in).
	static byte[] AssetBundle(string name, out int status)
	{
		string file = FindFile(Path.Combine("asset_bundles", Path.GetFileName(name)));
		bool listed = (Data("asset_packs") as JsonArray ?? new JsonArray()).Any(pack => Str(pack["name"]) == name);
		status = file != null || listed ? 200 : 404;
		return file != null ? File.ReadAllBytes(file) : new byte[0];
	}

	// ---- data files and values ----

	static string FindFile(string name)
	{
		foreach (string dir in dataDirs)
		{
			string path = Path.Combine(dir, name);
			if (File.Exists(path))
			{
				return path;
			}
		}
		return null;
	}

	// A data file, read anew on each request, so an edited file is served at once.
	static JsonNode Data(string name)
	{
		string path = FindFile(name + ".json");
		return path == null ? null : JsonNode.Parse(File.ReadAllText(path));
	}

	static string Str(JsonNode node)
	{
		if (node == null)
		{
			return null;
		}
		if (node is JsonValue value && value.TryGetValue(out string text))
		{
			return text;
		}
		return node.ToJsonString();
	}

	static double Num(JsonNode node, double fallback = 0)
	{
		string text = Str(node);
		return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value) ? value : fallback;
	}

	static int Int(string text)
	{
		return int.Parse(text, CultureInfo.InvariantCulture);
	}

	static long Unix()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	static string Iso(double unixSeconds)
	{
		return DateTimeOffset.FromUnixTimeMilliseconds((long)(unixSeconds * 1000)).UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
	}

	// A date of a data file (ISO 8601 or Unix seconds) as Unix seconds.
	static double UnixOf(JsonNode node, double fallback)
	{
		string text = Str(node);
		if (text == null)
		{
			return fallback;
		}
		if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
		{
			return seconds;
		}
		return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal).ToUnixTimeSeconds();
	}

	static string BaseUrl(Req r)
	{
		return "http://" + r.Host;
	}

	// ---- users ----

	// The user of the path. The server keeps its users only while it runs: an id it does not know (a client
	// whose credential is older than this run) is taken in as that user.
	static User UserOf(Req r)
	{
		return UserById(r.M.Groups[1].Value);
	}

	static User UserById(string text)
	{
		if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int id) || id <= 0)
		{
			return null;
		}
		if (!users.TryGetValue(id, out User user))
		{
			user = NewUser(id);
		}
		return user;
	}

	static User NewUser(int id)
	{
		User user = new User { Id = id, Token = Guid.NewGuid().ToString("N"), CreatedAt = Iso(Unix()) };
		nextUserId = Math.Max(nextUserId, id + 1);
		users[id] = user;
		JsonObject start = Data("new_user") as JsonObject ?? new JsonObject();
		user.TutorialState = Str(start["tutorial_state"]);
		if (start["inventory"] is JsonObject inventory)
		{
			foreach (KeyValuePair<string, JsonNode> entry in inventory)
			{
				JsonObject item = CatalogueItem(entry.Key);
				if (entry.Value is JsonObject traits)
				{
					foreach (KeyValuePair<string, JsonNode> trait in traits)
					{
						item[trait.Key] = trait.Value?.DeepClone();
					}
				}
				else
				{
					item["quantity"] = (int)Num(entry.Value);
				}
				user.Inventory[entry.Key] = item;
			}
		}
		if (start["commands"] is JsonArray commands)
		{
			foreach (JsonNode command in commands)
			{
				QueueCommand(user, Str(command["name"]), command["data"]);
			}
		}
		// A/B groups the new user starts in.
		if (start["ab_groups"] is JsonObject abGroups)
		{
			foreach (KeyValuePair<string, JsonNode> group in abGroups)
			{
				user.AbGroups[group.Key] = Str(group.Value);
			}
		}
		return user;
	}

	static void QueueCommand(User user, string name, JsonNode data)
	{
		user.Commands.Add(new JsonObject { ["id"] = nextCommandId++, ["name"] = name, ["data"] = data?.DeepClone(), ["multi_user"] = false });
	}

	// The item of the catalogue with that ref, as an inventory item holding none of it.
	static JsonObject CatalogueItem(string itemRef)
	{
		JsonArray catalogue = Data("item_catalogue") as JsonArray;
		JsonNode found = catalogue?.FirstOrDefault(item => Str(item["ref"]) == itemRef);
		JsonObject item = found != null ? (JsonObject)found.DeepClone() : new JsonObject { ["type"] = "InventoryItem", ["ref"] = itemRef, ["category"] = "inventory" };
		item["quantity"] = 0;
		return item;
	}

	// ---- login ----

	// users/login_with_credential {user_id, credential_token, usys_device_info, facebook_id, facebook_access_token}:
	// the user of the social account, else the user of the credential, else a new user; each login gets a new
	// install token (header BINGO-INSTALL-TOKEN), which leaves any other device of the user behind.
	static JsonNode Login(Req r)
	{
		string facebookId = Str(r.P["facebook_id"]);
		User user = null;
		if (!string.IsNullOrEmpty(facebookId))
		{
			user = users.Values.FirstOrDefault(u => u.FacebookId == facebookId);
		}
		if (user == null)
		{
			user = UserById(Str(r.P["user_id"]));
		}
		if (user == null)
		{
			user = NewUser(nextUserId);
		}
		if (!string.IsNullOrEmpty(facebookId) && user.FacebookId == null)
		{
			user.FacebookId = facebookId;
		}
		user.DeviceInfo = r.P["usys_device_info"]?.DeepClone();
		user.InstallToken = Guid.NewGuid().ToString("N");
		r.ReplyHeaders["BINGO-INSTALL-TOKEN"] = user.InstallToken;

		string prefix = "/users/" + user.Id;
		JsonObject networkData = new JsonObject();
		foreach (string[] set in NetworkDataSets)
		{
			networkData[set[0]] = prefix + "/network_data/" + set[1];
		}
		networkData["query_store"] = prefix + "/store";
		networkData["query_free_scratchers"] = prefix + "/free_scratchers";

		JsonObject login = Data("login") as JsonObject ?? new JsonObject();
		return new JsonObject
		{
			["id"] = user.Id,
			["credential_token"] = user.Token,
			["time"] = Unix(),
			["created_at"] = user.CreatedAt,
			["base_bonus"] = (int)Num(Data("daily_bonus")?["base_bonus"], 10),
			["show_interstitials"] = login["show_interstitials"]?.DeepClone() ?? (JsonNode)false,
			["culture_funnel"] = "/culture_funnel",
			["tutorial_state"] = user.TutorialState,
			["inventory_version"] = user.InventoryVersion,
			["alerts"] = NewAlerts(r, user),
			["announcements"] = ActiveAnnouncements(r, user),
			["endpoints"] = new JsonObject
			{
				["acknowledge_announcements"] = prefix + "/announcements/acknowledge",
				["atomic"] = prefix + "/atomic",
				["census_info"] = prefix + "/census_info",
				["claim_daily_bonus"] = prefix + "/daily_bonus/claim",
				["claim_daily_scratcher"] = prefix + "/free_scratchers/claim",
				["iaps"] = "/iaps",
				["inventory"] = prefix + "/inventory",
				["item_catalogue"] = "/item_catalogue",
				["leaderboards"] = prefix + "/leaderboards",
				["payments"] = prefix + "/payments",
				["query_daily_bonus_data"] = prefix + "/daily_bonus",
				["query_for_human_jackpot"] = prefix + "/jackpots/human",
				["report_jackpot_win"] = prefix + "/jackpots/win",
				["seats"] = prefix + "/seats",
				["stage_leaderboards"] = prefix + "/stage_leaderboards",
				["tutorial"] = prefix + "/tutorial",
				["unclaimed_purchases"] = prefix + "/purchases/unclaimed",
				["validate_receipt"] = prefix + "/purchases/validate",
				["log_rewards"] = prefix + "/rewards/log",
				["command_queue"] = new JsonObject { ["query"] = prefix + "/commands", ["acknowledge"] = prefix + "/commands/acknowledge" },
				["gifting"] = new JsonObject { ["received"] = prefix + "/gifts/received", ["sent"] = prefix + "/gifts/sent", ["reward"] = prefix + "/gifts/reward" },
				["network_data"] = networkData
			}
		};
	}

	// The endpoint names of the network data sets and the data file each is served from.
	static readonly string[][] NetworkDataSets =
	{
		new[] { "query_dynamic_offers", "NDDynamicLimitedOffer" },
		new[] { "query_local_modifiers", "NDLocalModifiers" },
		new[] { "query_features", "NDFeatures" },
		new[] { "query_modes", "NDModes" },
		new[] { "query_reward_groups", "NDRewardGroups" },
		new[] { "query_stages", "NDStages" },
		new[] { "query_bot_timing", "NDBotTiming" },
		new[] { "query_level_requirements", "NDLevelRequirements" },
		new[] { "query_level_bonuses", "NDLevelBonuses" },
		new[] { "query_events", "NDEvents" },
		new[] { "query_collections", "NDCollections" },
		new[] { "query_themes", "NDThemes" },
		new[] { "query_facebook_share_images", "NDFacebookShareImages" },
		new[] { "query_decorators", "NDDecorators" },
		new[] { "query_game_settings", "NDGameSettings" },
		new[] { "query_purchase_scales", "NDPurchaseScales" },
		new[] { "query_offline_bot_timing", "NDSimpleBotTimings" },
		new[] { "query_cherry_converter", "NDCherryConverter" },
		new[] { "query_reward_distributors", "NDRewardDistributors" },
		new[] { "query_rigged_games", "NDRiggedGames" },
		new[] { "query_jackpot_events", "NDJackpotEvents" },
		new[] { "query_slot_machines", "NDSlotMachines" },
		new[] { "query_recipes", "NDRecipes" }
	};

	// Alerts of data/alerts.json go to each user once.
	static JsonArray NewAlerts(Req r, User user)
	{
		JsonArray reply = new JsonArray();
		foreach (JsonNode alert in Data("alerts") as JsonArray ?? new JsonArray())
		{
			int id = (int)Num(alert["id"]);
			if (user.DeliveredAlerts.Add(id))
			{
				reply.Add(new JsonObject
				{
					["url"] = BaseUrl(r) + "/images/" + Str(alert["image"]),
					["promo_name"] = alert["promo_name"]?.DeepClone(),
					["promo_items"] = alert["promo_items"]?.DeepClone() ?? new JsonArray()
				});
			}
		}
		return reply;
	}

	// Announcements of data/announcements.json still running; one shown only once stops once acknowledged.
	static JsonArray ActiveAnnouncements(Req r, User user)
	{
		JsonArray reply = new JsonArray();
		foreach (JsonNode announcement in Data("announcements") as JsonArray ?? new JsonArray())
		{
			int id = (int)Num(announcement["id"]);
			bool onlyOnce = announcement["only_once"] != null && announcement["only_once"].GetValue<bool>();
			double end = UnixOf(announcement["end_at"], double.MaxValue);
			if (end <= Unix() || (onlyOnce && user.AckedAnnouncements.Contains(id)))
			{
				continue;
			}
			reply.Add(new JsonObject
			{
				["id"] = id,
				["url"] = BaseUrl(r) + "/images/" + Str(announcement["image"]),
				["min_view_time"] = (int)Num(announcement["min_view_time"]),
				["sort_order"] = (int)Num(announcement["sort_order"]),
				["only_once"] = onlyOnce,
				["end_at"] = Iso(end == double.MaxValue ? Unix() + 365 * 86400 : end)
			});
		}
		return reply;
	}

	static JsonNode AcknowledgeAnnouncements(Req r)
	{
		User user = UserOf(r);
		foreach (JsonNode id in r.P["announcements"] as JsonArray ?? new JsonArray())
		{
			user.AckedAnnouncements.Add((int)Num(id));
		}
		return new JsonObject { ["acknowledged"] = new JsonArray(user.AckedAnnouncements.Select(id => (JsonNode)id).ToArray()) };
	}

	// ---- network data ----

	// A network data set: its data file, with the user's own records where the set has them.
	static JsonNode NetworkData(Req r)
	{
		User user = UserOf(r);
		string name = r.M.Groups[2].Value;
		if (!NetworkDataSets.Any(set => set[1] == name))
		{
			return NotFound(r);
		}
		if (name == "NDJackpotEvents")
		{
			return JackpotData(user);
		}
		JsonNode data = Data(name);
		if (name == "NDFacebookShareImages")
		{
			// Image paths of the data file are on this server.
			foreach (JsonNode image in data["data"] as JsonArray)
			{
				if (Str(image["url"]).StartsWith("/", StringComparison.Ordinal))
				{
					image["url"] = BaseUrl(r) + Str(image["url"]);
				}
			}
		}
		if (name == "NDDynamicLimitedOffer")
		{
			// Each offer runs for its duration from the time the user first got it.
			foreach (JsonNode offer in data["data"] as JsonArray)
			{
				int id = (int)Num(offer["id"]);
				if (!user.OfferStarts.ContainsKey(id))
				{
					user.OfferStarts[id] = Unix();
				}
				double start = user.OfferStarts[id];
				offer["record"] = new JsonObject
				{
					["id"] = user.Id * 1000 + id,
					["start_at"] = Iso(start),
					["end_at"] = Iso(start + Num(offer["duration"], 86400))
				};
			}
		}
		return data;
	}

	// The jackpots of data/NDJackpotEvents.json, each won by a bot at a random moment within its interval
	// unless a player won it since.
	static JsonNode JackpotData(User user)
	{
		JsonObject data = (JsonObject)Data("NDJackpotEvents");
		List<string> names = (data["bot_names"] as JsonArray ?? new JsonArray()).Select(Str).ToList();
		if (names.Count == 0)
		{
			names.Add("Bot");
		}
		data.Remove("bot_names");
		double now = Unix();
		foreach (JsonNode node in data["data"] as JsonArray)
		{
			int id = (int)Num(node["jackpot_event_id"]);
			double min = Num(node["min_bot_win_interval"], 600);
			double max = Math.Max(min, Num(node["max_bot_win_interval"], min));
			if (!jackpots.TryGetValue(id, out Jackpot jackpot))
			{
				jackpot = new Jackpot { LastWinTime = now - min, LastWinName = names[random.Next(names.Count)] };
				jackpot.NextBotWinTime = jackpot.LastWinTime + min + random.NextDouble() * (max - min);
				jackpot.NextBotWinName = names[random.Next(names.Count)];
				jackpots[id] = jackpot;
			}
			while (jackpot.NextBotWinTime <= now)
			{
				jackpot.LastWinTime = jackpot.NextBotWinTime;
				jackpot.LastWinName = jackpot.NextBotWinName;
				jackpot.NextBotWinTime += min + random.NextDouble() * (max - min);
				jackpot.NextBotWinName = names[random.Next(names.Count)];
			}
			node["last_win_time"] = Iso(jackpot.LastWinTime);
			node["last_win_name"] = jackpot.LastWinName;
			node["next_bot_win_time"] = Iso(jackpot.NextBotWinTime);
			node["next_bot_win_name"] = jackpot.NextBotWinName;
		}
		return data;
	}

	// {jackpot_event_id, win_time, facebook_id}: the player won the jackpot; the next bot win is scheduled
	// anew. The reply is the jackpot data set.
	static JsonNode JackpotWin(Req r)
	{
		User user = UserOf(r);
		JackpotData(user);
		int id = (int)Num(r.P["jackpot_event_id"]);
		if (jackpots.TryGetValue(id, out Jackpot jackpot))
		{
			JsonNode config = (Data("NDJackpotEvents")["data"] as JsonArray).First(node => (int)Num(node["jackpot_event_id"]) == id);
			double min = Num(config["min_bot_win_interval"], 600);
			double max = Math.Max(min, Num(config["max_bot_win_interval"], min));
			double winTime = Num(r.P["win_time"], Unix());
			jackpot.LastWinTime = winTime > 0 ? winTime : Unix();
			jackpot.LastWinName = "Guest " + user.Id;
			jackpot.NextBotWinTime = jackpot.LastWinTime + min + random.NextDouble() * (max - min);
		}
		return JackpotData(user);
	}

	static JsonNode FreeScratchers(Req r)
	{
		JsonObject reply = (JsonObject)Data("free_scratchers");
		reply["last_free_scratcher"] = UserOf(r).LastFreeScratcher;
		return reply;
	}

	// {user_id, updated_time}: the player took the free scratchers at that time.
	static JsonNode ClaimFreeScratchers(Req r)
	{
		UserOf(r).LastFreeScratcher = Num(r.P["updated_time"], Unix());
		return FreeScratchers(r);
	}

	static JsonNode DailyBonus(Req r)
	{
		JsonObject reply = (JsonObject)Data("daily_bonus");
		reply["last_claimed"] = UserOf(r).LastDailyBonus;
		return reply;
	}

	static JsonNode ClaimDailyBonus(Req r)
	{
		UserOf(r).LastDailyBonus = Unix();
		return DailyBonus(r);
	}

	// ---- inventory and commands ----

	static JsonNode GetInventory(Req r)
	{
		User user = UserOf(r);
		return new JsonObject
		{
			["version"] = user.InventoryVersion,
			["items"] = new JsonArray(user.Inventory.Values.Select(item => item.DeepClone()).ToArray())
		};
	}

	// {updates: {ref: {quantity, trait: value, ...}}, version}: the items as the client holds them. An update
	// from an inventory older than the server's is refused; the reply's version tells the client so.
	static JsonNode PostInventory(Req r)
	{
		User user = UserOf(r);
		int version = (int)Num(r.P["version"], user.InventoryVersion);
		if (version >= user.InventoryVersion)
		{
			user.InventoryVersion = version;
			foreach (KeyValuePair<string, JsonNode> update in r.P["updates"] as JsonObject ?? new JsonObject())
			{
				if (!user.Inventory.TryGetValue(update.Key, out JsonObject item))
				{
					item = CatalogueItem(update.Key);
					user.Inventory[update.Key] = item;
				}
				foreach (KeyValuePair<string, JsonNode> trait in update.Value as JsonObject ?? new JsonObject())
				{
					item[trait.Key] = trait.Value?.DeepClone();
				}
			}
		}
		return new JsonObject { ["version"] = user.InventoryVersion };
	}

	// {path: parameters, ...}: each request posted on its own; the reply holds each reply under its path.
	static JsonNode Atomic(Req r)
	{
		JsonObject reply = new JsonObject();
		foreach (KeyValuePair<string, JsonNode> entry in r.P.ToList())
		{
			if (entry.Key == "bp_header")
			{
				continue;
			}
			Req inner = new Req { Http = r.Http, Host = r.Host, Method = "POST", Path = NormalizePath(entry.Key), ReplyHeaders = r.ReplyHeaders };
			if (entry.Value is JsonObject parameters)
			{
				inner.P = (JsonObject)parameters.DeepClone();
			}
			Route route = FindRoute("POST", inner.Path, out inner.M);
			reply[entry.Key] = route == null ? NotFound(inner) : route.Handler(inner);
		}
		r.ReplyHeaders.Remove("status");
		return reply;
	}

	static JsonNode Commands(Req r)
	{
		return new JsonArray(UserOf(r).Commands.Select(command => command.DeepClone()).ToArray());
	}

	static JsonNode AcknowledgeCommand(Req r)
	{
		User user = UserOf(r);
		int id = (int)Num(r.P["command_id"]);
		user.Commands.RemoveAll(command => (int)Num(command["id"]) == id);
		user.AckedCommands.Add(id);
		return new JsonObject { ["command_id"] = id };
	}

	// ---- player reports ----

	static JsonNode Tutorial(Req r)
	{
		User user = UserOf(r);
		user.TutorialState = Str(r.P["state"]) ?? user.TutorialState;
		return new JsonObject { ["tutorial_state"] = user.TutorialState };
	}

	static JsonNode Census(Req r)
	{
		User user = UserOf(r);
		foreach (KeyValuePair<string, JsonNode> entry in r.P["info"] as JsonObject ?? new JsonObject())
		{
			user.Census[entry.Key] = entry.Value?.DeepClone();
		}
		return user.Census.DeepClone();
	}

	// The analytics events {events: [...]}.
	static JsonNode Logs(Req r)
	{
		User user = UserOf(r);
		JsonArray events = r.P["events"] as JsonArray ?? new JsonArray();
		user.Events.AddRange(events.Select(e => e?.DeepClone()));
		return new JsonObject { ["received"] = events.Count, ["total"] = user.Events.Count };
	}

	static JsonNode RewardLog(Req r)
	{
		UserOf(r).RewardLogs.Add(r.P.DeepClone());
		return new JsonObject();
	}

	// {question: {text, email, name, category}, user_id}
	static JsonNode Question(Req r)
	{
		JsonObject question = (r.P["question"] as JsonObject)?.DeepClone() as JsonObject ?? new JsonObject();
		question["id"] = questions.Count + 1;
		question["user_id"] = r.P["user_id"]?.DeepClone();
		question["asked_at"] = Iso(Unix());
		questions.Add(question);
		return new JsonObject { ["id"] = questions.Count };
	}

	// {promo_code, user_id}: a code of data/promo_codes.json running now and not yet redeemed by the user
	// grants its items, once.
	static JsonNode PromoCode(Req r)
	{
		User user = UserById(Str(r.P["user_id"]));
		string code = (Str(r.P["promo_code"]) ?? string.Empty).Trim();
		JsonNode promo = (Data("promo_codes") as JsonArray ?? new JsonArray())
			.FirstOrDefault(p => string.Equals(Str(p["code"]), code, StringComparison.OrdinalIgnoreCase));
		string error = null;
		if (promo == null || user == null)
		{
			error = "INVALID_CODE";
		}
		else if (UnixOf(promo["start_at"], 0) > Unix())
		{
			error = "FUTURE_CODE";
		}
		else if (UnixOf(promo["end_at"], double.MaxValue) < Unix())
		{
			error = "EXPIRED_CODE";
		}
		else if (!user.RedeemedCodes.Add(Str(promo["code"]).ToUpperInvariant()))
		{
			error = "ALREADY_REDEEMED";
		}
		if (error != null)
		{
			return new JsonObject { ["success"] = false, ["error"] = error };
		}
		return new JsonObject { ["success"] = true, ["obtainable_operations"] = promo["items"].DeepClone() };
	}

	// ---- A/B tests ----

	// {user_id}: each test of data/ab_tests.json with the user's group, null where the user has not joined it.
	static JsonNode AbTests(Req r)
	{
		User user = UserById(Str(r.P["user_id"]));
		JsonObject reply = new JsonObject();
		foreach (KeyValuePair<string, JsonNode> test in Data("ab_tests") as JsonObject ?? new JsonObject())
		{
			reply[test.Key] = user != null && user.AbGroups.ContainsKey(test.Key) ? user.AbGroups[test.Key] : null;
		}
		return reply;
	}

	// The user joins the test: a group drawn by the groups' weights, the same for every user of a test (so a run does not hang on the order users are made).
	static JsonNode AbJoin(Req r)
	{
		User user = UserById(Str(r.P["user_id"]));
		string name = r.M.Groups[1].Value;
		JsonObject groups = (Data("ab_tests") as JsonObject)?[name] as JsonObject;
		if (user == null || groups == null || groups.Count == 0)
		{
			return NotFound(r);
		}
		if (!user.AbGroups.ContainsKey(name))
		{
			double total = groups.Sum(g => Num(g.Value));
			double pick = new Random(name.Sum(c => c)).NextDouble() * total;
			string chosen = groups.Last().Key;
			foreach (KeyValuePair<string, JsonNode> group in groups)
			{
				pick -= Num(group.Value);
				if (pick < 0)
				{
					chosen = group.Key;
					break;
				}
			}
			user.AbGroups[name] = chosen;
		}
		return new JsonObject { ["test"] = name, ["group"] = user.AbGroups[name] };
	}

	// ---- gifts ----

	static JsonNode ReceivedGifts(Req r)
	{
		User user = UserOf(r);
		return new JsonArray(gifts.Where(g => user.FacebookId != null && Str(g["recipient_facebook_id"]) == user.FacebookId && !g["opened"].GetValue<bool>())
			.Select(g => { JsonObject gift = (JsonObject)g.DeepClone(); gift.Remove("opened"); gift.Remove("recipient_facebook_id"); return (JsonNode)gift; }).ToArray());
	}

	// {gifts: [{gift_id}]}: the player opens these gifts.
	static JsonNode OpenGifts(Req r)
	{
		User user = UserOf(r);
		JsonArray opened = new JsonArray();
		foreach (JsonNode asked in r.P["gifts"] as JsonArray ?? new JsonArray())
		{
			int id = (int)Num(asked["gift_id"]);
			JsonObject gift = gifts.FirstOrDefault(g => (int)Num(g["gift_id"]) == id && Str(g["recipient_facebook_id"]) == user.FacebookId);
			if (gift != null && !gift["opened"].GetValue<bool>())
			{
				gift["opened"] = true;
				opened.Add(id);
			}
		}
		return new JsonObject { ["opened"] = opened };
	}

	static JsonNode SentGifts(Req r)
	{
		User user = UserOf(r);
		return new JsonArray(user.SentGifts.Where(s => s.Value > Unix())
			.Select(s => (JsonNode)new JsonObject { ["recipient_facebook_id"] = s.Key, ["send_again_at"] = s.Value }).ToArray());
	}

	// {recipients: [facebook ids]}: the gift of data/gifting.json goes to each, who may get another from
	// this player once its interval has passed.
	static JsonNode SendGifts(Req r)
	{
		User user = UserOf(r);
		JsonObject config = Data("gifting") as JsonObject ?? new JsonObject();
		double again = Unix() + Num(config["send_again_seconds"], 86400);
		foreach (JsonNode recipient in r.P["recipients"] as JsonArray ?? new JsonArray())
		{
			string facebookId = Str(recipient);
			if (user.SentGifts.TryGetValue(facebookId, out double until) && until > Unix())
			{
				continue;
			}
			JsonObject gift = (config["gift"] as JsonObject)?.DeepClone() as JsonObject ?? new JsonObject();
			gift["gift_id"] = nextGiftId++;
			gift["sender_facebook_id"] = user.FacebookId ?? string.Empty;
			gift["sender_name"] = Str(user.Census["fb_name"]) ?? "Guest " + user.Id;
			gift["recipient_facebook_id"] = facebookId;
			gift["opened"] = false;
			gifts.Add(gift);
			user.SentGifts[facebookId] = again;
		}
		return SentGifts(r);
	}

	static JsonNode RewardGifts(Req r)
	{
		User user = UserOf(r);
		user.RewardedGifts.AddRange((r.P["gifts"] as JsonArray ?? new JsonArray()).Select(g => g?.DeepClone()));
		return new JsonObject { ["rewarded"] = user.RewardedGifts.Count };
	}

	// ---- leaderboards ----

	// The period a board's scores count in, and its end.
	static string Period(string board, out double end)
	{
		DateTime now = DateTime.UtcNow;
		if (board == "daily")
		{
			end = new DateTimeOffset(now.Date.AddDays(1)).ToUnixTimeSeconds();
			return now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}
		if (board == "weekly")
		{
			DateTime monday = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7));
			end = new DateTimeOffset(monday.AddDays(7)).ToUnixTimeSeconds();
			return monday.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}
		end = 0;
		return "all";
	}

	static Dictionary<int, double> Board(string leaderboard, string board, out double end)
	{
		string key = leaderboard + "|" + board + "|" + Period(board, out end);
		if (!scores.TryGetValue(key, out Dictionary<int, double> entries))
		{
			entries = new Dictionary<int, double>();
			scores[key] = entries;
		}
		return entries;
	}

	// {score, leaderboard, stage}: the score adds to the player's entry on each board of the leaderboard
	// (the stage's own when no leaderboard is named).
	static JsonNode PostLeaderboard(Req r)
	{
		User user = UserOf(r);
		string name = Str(r.P["leaderboard"]);
		if (string.IsNullOrEmpty(name) || name == "null")
		{
			name = Str(r.P["stage"]);
		}
		double score = Num(r.P["score"]);
		foreach (string board in new[] { "daily", "weekly", "alltime", "collection_event" })
		{
			Dictionary<int, double> entries = Board(name, board, out double end);
			entries.TryGetValue(user.Id, out double current);
			entries[user.Id] = current + score;
		}
		return new JsonObject { ["leaderboard"] = name, ["score"] = score };
	}

	// {leaderboard, boards, friend_ids, meta_bucket_filter}: each board's leaders from the posted scores, the
	// player's place, and the rewards of data/leaderboards.json.
	static JsonNode GetLeaderboard(Req r)
	{
		User user = UserOf(r);
		string name = Str(r.P["leaderboard"]) ?? string.Empty;
		JsonObject config = Data("leaderboards") as JsonObject ?? new JsonObject();
		HashSet<string> friends = new HashSet<string>((r.P["friend_ids"] as JsonArray ?? new JsonArray()).Select(Str));
		JsonObject boards = new JsonObject();
		foreach (JsonNode boardNode in r.P["boards"] as JsonArray ?? new JsonArray { "daily", "weekly", "alltime" })
		{
			string board = Str(boardNode);
			Dictionary<int, double> entries = Board(name, board, out double end);
			List<KeyValuePair<int, double>> ranked = entries.OrderByDescending(e => e.Value).ThenBy(e => e.Key).ToList();
			Func<int, JsonObject> leader = index => new JsonObject
			{
				["rank"] = index + 1,
				["score"] = ranked[index].Value,
				["facebook_id"] = users.ContainsKey(ranked[index].Key) ? users[ranked[index].Key].FacebookId : null,
				["dauber_image"] = ActiveDauber(ranked[index].Key),
				["unranked"] = false
			};
			int self = ranked.FindIndex(e => e.Key == user.Id);
			JsonObject node = new JsonObject
			{
				["self"] = self >= 0 ? leader(self) : new JsonObject { ["rank"] = 0, ["score"] = 0, ["facebook_id"] = user.FacebookId, ["dauber_image"] = ActiveDauber(user.Id), ["unranked"] = true },
				["last"] = ranked.Count > 0 ? leader(ranked.Count - 1) : null,
				["world"] = new JsonArray(Enumerable.Range(0, Math.Min(20, ranked.Count)).Select(i => (JsonNode)leader(i)).ToArray()),
				["friends"] = new JsonArray(Enumerable.Range(0, ranked.Count)
					.Where(i => ranked[i].Key == user.Id || (users.ContainsKey(ranked[i].Key) && users[ranked[i].Key].FacebookId != null && friends.Contains(users[ranked[i].Key].FacebookId)))
					.Select(i => (JsonNode)leader(i)).ToArray()),
				["rewards"] = (config["rewards"]?[board] as JsonArray)?.DeepClone() ?? new JsonArray()
			};
			if (end > 0)
			{
				node["end_time"] = Iso(end);
			}
			boards[board] = node;
		}
		return new JsonObject { ["quantity_label"] = config["quantity_label"]?.DeepClone() ?? (JsonNode)"Score", ["boards"] = boards };
	}

	static string ActiveDauber(int userId)
	{
		if (!users.TryGetValue(userId, out User user))
		{
			return null;
		}
		JsonObject dauber = user.Inventory.Values.FirstOrDefault(item => string.Equals(Str(item["active_dauber"]), "true", StringComparison.OrdinalIgnoreCase));
		return dauber == null ? null : Str(dauber["ref"]);
	}

	// ---- bingo seats ----

	// {seat: {mode_id, num_cards, stage_id}, use_simplified_bots}: a game of the stage's mode with its call
	// order and the bots' bingo times (from the offline bot timings data set).
	static JsonNode Seat(Req r)
	{
		User user = UserOf(r);
		JsonObject seat = r.P["seat"] as JsonObject ?? new JsonObject();
		int modeId = (int)Num(seat["mode_id"], 1);
		int cards = (int)Num(seat["num_cards"], 1);
		JsonNode mode = (Data("NDModes")["data"] as JsonArray).FirstOrDefault(m => (int)Num(m["id"]) == modeId);
		int totalBalls = (int)Num(mode?["total_balls"], 75);
		List<int> calls = Enumerable.Range(1, totalBalls).OrderBy(n => random.Next()).ToList();

		JsonObject config = Data("seats") as JsonObject ?? new JsonObject();
		JsonNode timing = (Data("NDSimpleBotTimings")["data"] as JsonArray).FirstOrDefault(t => Str(t["bot_type"]) == "default");
		double variance = Num(timing?["variance_timing"]);
		JsonArray bingoTimes = new JsonArray((timing?["timings"] as JsonArray ?? new JsonArray())
			.Select(t => (JsonNode)Math.Round(Num(t) * (1 + (random.NextDouble() * 2 - 1) * variance), 2)).ToArray());

		int id = nextGameId++;
		JsonObject game = new JsonObject
		{
			["game"] = new JsonObject
			{
				["id"] = id,
				["room"] = "room_" + id,
				["players"] = (int)Num(config["players"], 20),
				["start_at"] = Unix(),
				["calls"] = new JsonArray(calls.Select(n => (JsonNode)n).ToArray()),
				["cards"] = cards + (int)Num(config["bot_cards"], 40),
				["max_bingos"] = (int)Num(config["max_bingos"], bingoTimes.Count),
				["state"] = "started",
				["stage_id"] = seat["stage_id"]?.DeepClone(),
				["winners"] = new JsonArray(),
				["bingo_times"] = bingoTimes,
				["player_bingos"] = new JsonArray()
			},
			["endpoints"] = new JsonObject { ["this"] = "/games/" + id + "/seats/" + user.Id, ["bingos"] = "/games/" + id + "/bingos" },
			["card_seeds_dynamic"] = new JsonArray(Enumerable.Range(0, cards).Select(i => (JsonNode)0).ToArray())
		};
		games[id] = game;
		return game.DeepClone();
	}

	// A player called bingo in the game.
	static JsonNode Bingo(Req r)
	{
		int id = Int(r.M.Groups[1].Value);
		if (!games.TryGetValue(id, out JsonObject game))
		{
			return NotFound(r);
		}
		string userId = Str((r.P["bp_header"] as JsonObject)?["user_id"]) ?? Str(r.P["user_id"]);
		JsonArray winners = (JsonArray)game["game"]["winners"];
		winners.Add(new JsonObject { ["user_id"] = userId });
		return new JsonObject { ["winners"] = winners.Count };
	}

	// ---- purchases ----

	// The real-money products of the store.
	static JsonNode Iaps(Req r)
	{
		JsonArray products = Data("store")["products"] as JsonArray ?? new JsonArray();
		return new JsonObject
		{
			["products"] = new JsonArray(products.Where(p => Str(p["vendor_product_id"]) != null && Str(p["currency"]) != "tokens" && Str(p["currency"]) != "cash")
				.Select(p => (JsonNode)Str(p["vendor_product_id"])).ToArray())
		};
	}

	// {product_id, transaction_id, receipt}: valid for a product of the store and a transaction not seen before.
	static JsonNode ValidateReceipt(Req r)
	{
		User user = UserOf(r);
		string product = Str(r.P["product_id"]);
		string transaction = Str(r.P["transaction_id"]);
		JsonArray products = Data("store")["products"] as JsonArray ?? new JsonArray();
		bool valid = !string.IsNullOrEmpty(transaction) && products.Any(p => Str(p["vendor_product_id"]) == product) && usedTransactions.Add(transaction);
		if (valid)
		{
			user.Receipts[transaction] = product;
		}
		return new JsonObject { ["valid"] = valid };
	}

	// The player's validated purchases that the inventory does not list as claimed.
	static JsonNode UnclaimedPurchases(Req r)
	{
		User user = UserOf(r);
		string claimed = user.Inventory.TryGetValue("purchase_meta_data", out JsonObject meta) ? Str(meta["claimed_purchases"]) ?? string.Empty : string.Empty;
		HashSet<string> claimedIds = new HashSet<string>(claimed.Split(',', StringSplitOptions.RemoveEmptyEntries));
		return new JsonObject
		{
			["purchases"] = new JsonArray(user.Receipts.Where(p => !claimedIds.Contains(p.Key))
				.Select(p => (JsonNode)new JsonObject { ["transaction_id"] = p.Key, ["product_id"] = p.Value }).ToArray())
		};
	}
}
