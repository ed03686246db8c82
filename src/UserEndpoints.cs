/*
 * The server paths this player's requests go to, read from the "endpoints" object of the login reply.
 * Keys are the snake_case names of the members below; "command_queue", "network_data" and "gifting"
 * are objects of their own. A path the reply lacks stays null, which the callers read as "not offered".
 */
using System.Collections.Generic;

/// <summary>
/// ParseEndpoints assigns every field on each call, so a later reply that lacks a key sets that
/// field back to null.
/// </summary>
public class UserEndpoints
{
	/// <summary>
	/// Filled from the "command_queue" object: Query from "query" and Acknowledge from
	/// "acknowledge".
	/// </summary>
	public class CommandQueueEndpoints
	{
		public string Query;
		public string Acknowledge;
	}

	/// <summary>
	/// Filled from the "gifting" object: Received from "received", Sent from "sent" and Reward from
	/// "reward".
	/// </summary>
	public class GiftingEndpoints
	{
		public string Received;
		public string Sent;
		public string Reward;
	}

	/// <summary>
	/// Each member is read from the "network_data" object; for example, QueryFacebookShareImages
	/// comes from "query_facebook_share_images".
	/// </summary>
	public class NetworkDataEndpoints
	{
		public string QueryDynamicOffers;
		public string QueryLocalModifiers;
		public string QueryFeatures;
		public string QueryModes;
		public string QueryRewardGroups;
		public string QueryStages;
		public string QueryBotTiming;
		public string QueryLevelRequirements;
		public string QueryLevelBonuses;
		public string QueryEvents;
		public string QueryCollections;
		public string QueryThemes;
		public string QueryFacebookShareImages;
		public string QueryDecorators;
		public string QueryGameSettings;
		public string QueryPurchaseScales;
		public string QueryOfflineBotTiming;
		public string QueryCherryConverter;
		public string QueryRewardDistributors;
		public string QueryRiggedGames;
		public string QueryJackpotEvents;
		public string QuerySlotMachines;
		public string QueryRecipes;
		public string QueryStore;
		public string QueryFreeScratchers;
	}

	public string AcknowledgeAnnouncements;
	public string Atomic;
	public string CensusInfo;
	public string ClaimDailyBonus;
	public string ClaimDailyScratcher;
	public string IAPs;
	public string Inventory;
	public string ItemCatalogue;
	public string Leaderboards;
	public string Payments;
	public string QueryDailyBonusData;
	public string QueryForHumanJackpot;
	public string ReportJackpotWin;
	public string Seats;
	public string StageLeaderboards;
	public string Tutorial;
	public string UnclaimedPurchases;
	public string ValidateReceipt;
	/// <summary>
	/// This member starts lower case, but its key follows the same rule: "log_rewards".
	/// </summary>
	public string logRewards;

	/// <summary>
	/// The three group objects are created with the instance, and ParseEndpoints fills them in
	/// place rather than replacing them. Callers can therefore read CommandQueue.Query even when
	/// the reply had no "command_queue".
	/// </summary>
	public CommandQueueEndpoints CommandQueue = new CommandQueueEndpoints();
	public GiftingEndpoints Gifting = new GiftingEndpoints();
	public NetworkDataEndpoints NetworkData = new NetworkDataEndpoints();

	public void ParseEndpoints(Dictionary<string, object> node)
	{
		AcknowledgeAnnouncements = Path(node, "acknowledge_announcements");
		Atomic = Path(node, "atomic");
		CensusInfo = Path(node, "census_info");
		ClaimDailyBonus = Path(node, "claim_daily_bonus");
		ClaimDailyScratcher = Path(node, "claim_daily_scratcher");
		// The key is "iaps", all in one word, not a snake_case split of the member name.
		IAPs = Path(node, "iaps");
		Inventory = Path(node, "inventory");
		ItemCatalogue = Path(node, "item_catalogue");
		Leaderboards = Path(node, "leaderboards");
		Payments = Path(node, "payments");
		QueryDailyBonusData = Path(node, "query_daily_bonus_data");
		QueryForHumanJackpot = Path(node, "query_for_human_jackpot");
		ReportJackpotWin = Path(node, "report_jackpot_win");
		Seats = Path(node, "seats");
		StageLeaderboards = Path(node, "stage_leaderboards");
		Tutorial = Path(node, "tutorial");
		UnclaimedPurchases = Path(node, "unclaimed_purchases");
		ValidateReceipt = Path(node, "validate_receipt");
		logRewards = Path(node, "log_rewards");

		// Each group is looked up once, and its fields are then read from that inner dictionary.
		Dictionary<string, object> commandQueue = Group(node, "command_queue");
		CommandQueue.Query = Path(commandQueue, "query");
		CommandQueue.Acknowledge = Path(commandQueue, "acknowledge");

		Dictionary<string, object> gifting = Group(node, "gifting");
		Gifting.Received = Path(gifting, "received");
		Gifting.Sent = Path(gifting, "sent");
		Gifting.Reward = Path(gifting, "reward");

		Dictionary<string, object> networkData = Group(node, "network_data");
		NetworkData.QueryDynamicOffers = Path(networkData, "query_dynamic_offers");
		NetworkData.QueryLocalModifiers = Path(networkData, "query_local_modifiers");
		NetworkData.QueryFeatures = Path(networkData, "query_features");
		NetworkData.QueryModes = Path(networkData, "query_modes");
		NetworkData.QueryRewardGroups = Path(networkData, "query_reward_groups");
		NetworkData.QueryStages = Path(networkData, "query_stages");
		NetworkData.QueryBotTiming = Path(networkData, "query_bot_timing");
		NetworkData.QueryLevelRequirements = Path(networkData, "query_level_requirements");
		NetworkData.QueryLevelBonuses = Path(networkData, "query_level_bonuses");
		NetworkData.QueryEvents = Path(networkData, "query_events");
		NetworkData.QueryCollections = Path(networkData, "query_collections");
		NetworkData.QueryThemes = Path(networkData, "query_themes");
		NetworkData.QueryFacebookShareImages = Path(networkData, "query_facebook_share_images");
		NetworkData.QueryDecorators = Path(networkData, "query_decorators");
		NetworkData.QueryGameSettings = Path(networkData, "query_game_settings");
		NetworkData.QueryPurchaseScales = Path(networkData, "query_purchase_scales");
		NetworkData.QueryOfflineBotTiming = Path(networkData, "query_offline_bot_timing");
		NetworkData.QueryCherryConverter = Path(networkData, "query_cherry_converter");
		NetworkData.QueryRewardDistributors = Path(networkData, "query_reward_distributors");
		NetworkData.QueryRiggedGames = Path(networkData, "query_rigged_games");
		NetworkData.QueryJackpotEvents = Path(networkData, "query_jackpot_events");
		NetworkData.QuerySlotMachines = Path(networkData, "query_slot_machines");
		NetworkData.QueryRecipes = Path(networkData, "query_recipes");
		NetworkData.QueryStore = Path(networkData, "query_store");
		NetworkData.QueryFreeScratchers = Path(networkData, "query_free_scratchers");
	}

	private static string Path(Dictionary<string, object> node, string key)
	{
		// Any value present is turned into text with ToString, so a number 5 in the reply becomes
		// "5". A key that is missing or holds null gives null.
		return node.ContainsKeyAndValueNotNull(key) ? node[key].ToString() : null;
	}

	private static Dictionary<string, object> Group(Dictionary<string, object> node, string key)
	{
		// "as" gives null when the value is there but is not a Dictionary<string, object>, such as
		// a string or a list.
		return node.ContainsKeyAndValueNotNull(key) ? node[key] as Dictionary<string, object> : null;
	}
}
