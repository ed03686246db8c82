/*
 * Turns a server stage list into a store of per-stage configuration records and answers lookups
 * over that store. The base network-data class calls ValidateResponse and then ProcessResponse.
 * ProcessResponse builds a fresh store keyed by stage reference and fills each entry through
 * ParseStageData and its helpers, while GenerateEmptyData supplies a one-stage store instead.
 * Every parsed stage starts from the hard-coded values built by DefaultStageData, so any key
 * absent from the JSON keeps its default. The public queries read the current store through
 * dataAs, and several also use the shared game singleton for inventory, active events or current
 * game data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NDStages : NetworkData
{
	/// <summary>
	/// Fixes the base-class name, the thirty-minute query interval and the store name; only the
	/// tag, URL and maximum query delay vary between instances.
	/// </summary>
	public NDStages (string dataTag, string urlPath, float maxQueryDelay = 0) : 
		base ("NDStages", dataTag, urlPath, QueryInterval.ThirtyMinutes, true, "NDStagesStore", maxQueryDelay)
	{

	}

	/// <summary>
	/// Lets callers keep one field and call this repeatedly. A null field receives a new instance
	/// through the ref parameter, while an existing instance is reconfigured in place, so other
	/// references to it stay valid.
	/// </summary>
	public static void Configure(ref NDStages networkData, string dataTag, string urlPath)
	{
		if(networkData == null)
		{
			networkData = new NDStages(dataTag, urlPath);
		}
		else
		{
			networkData.Configure(dataTag, urlPath);
		}
	}

	/// <summary>
	/// Accepts only a top-level dictionary that has a "data" key. The value's type is not checked
	/// here, and ProcessResponse later casts it to a list of dictionaries.
	/// </summary>
	protected override bool ValidateResponse (ref System.Object response)
	{
		Dictionary<string, object> asDictionary = response as Dictionary<string, object>;
		if (asDictionary == null)
		{
			return false;
		}
		
		if (!asDictionary.ContainsKey("data"))
		{
			return false;
		}		

		return true;
	}

	public override void ProcessResponse (ref System.Object response)
	{
		NDStagesStore dataAsStore;
		// The new store replaces whatever data held before, so a stage missing from this response
		// disappears from all later lookups.
		data = dataAsStore = new NDStagesStore();

		base.ProcessResponse (ref response);

		// Each element of "data" must itself be a dictionary. Only entries whose "mode" is
		// "high_stakes" are parsed; the rest are skipped.
		foreach (Dictionary<string, object> stageJSON in (List<object>)((Dictionary<string, object>)response)["data"]) 
		{
			if (stageJSON.ContainsKeyAndValueNotNull("mode") && stageJSON["mode"].ToString() == "high_stakes")
			{
				StageData parsedData = ParseStageData(stageJSON);
				// Stages are keyed by stageRef, and Dictionary.Add throws on a repeated key. An
				// entry without "reference" keeps the default "stage1", so two such entries in one
				// response would collide.
				if (parsedData != null)
					dataAsStore.stages.Add(parsedData.stageRef, parsedData);
			}
		}
	}

	/// <summary>
	/// Unlike parsed stages, whose bingoRewards and rankRewards start empty, this single stage also
	/// gets the default reward tables: 200 cash, 1 token and 1 slot token per bingo, plus three
	/// rank rewards.
	/// </summary>
	protected override NetworkDataStore GenerateEmptyData() 
	{
		var resultData = new NDStagesStore();

		// Set a default in case we were not able to connect
		StageData stageData = DefaultStageData();
		stageData.bingoRewards = DefaultBingoRewards();
		stageData.rankRewards = DefaultRankRewards();

		// The key matches the default stageRef, so GetStageByKey("stage1") finds this entry.
		resultData.stages.Add("stage1", stageData);

		return resultData;
	}

	/// <summary>
	/// Sums, over every stage in the lobby, the completed postcards the player holds for that
	/// stage, capped at the number of postcard rewards the stage defines. Example: a stage with 5
	/// rewards and 7 completed postcards adds 5, and a second stage with 3 rewards and 1 completed
	/// postcard adds 1, giving 6. Returns 0 when no stage matches.
	/// </summary>
	public int GetPostcardStarCountForLobbyKey(string lobbyKey)
	{
		int result = 0;

		foreach(KeyValuePair<string, StageData> kvp in dataAs<NDStagesStore>().stages)
		{

			// String equality means a null lobbyKey argument matches stages whose lobbyKey is
			// null.
			if(kvp.Value.lobbyKey == lobbyKey)
			{
				// Completed postcards are counted per stage from the player's inventory, using the
				// item ID built from the stage reference.
				int postcardsRedeemed = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(kvp.Value.stageRef));
				// The cap keeps extra copies from counting beyond the number of rewards. A stage
				// with an empty postcardRewards list contributes 0.
				result += Mathf.Min(postcardsRedeemed, kvp.Value.postcardRewards.Count);
			}
		}

		return result;
	}

	/// <summary>
	/// Collects distinct lobby keys across all stages. Stages with a null or empty key, or with the
	/// excluded key, are skipped, and the HashSet drops repeats when several stages share a lobby.
	/// </summary>
	public HashSet<string> GetAllLobbyKeys(string excludedLobbyKey = null)
	{
		HashSet<string> result = new HashSet<string>();

		foreach(KeyValuePair<string, StageData> kvp in dataAs<NDStagesStore>().stages)
		{
			if(!string.IsNullOrEmpty(kvp.Value.lobbyKey)
			   && kvp.Value.lobbyKey != excludedLobbyKey)
			{
				result.Add(kvp.Value.lobbyKey);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first stage in the lobby that is flagged unlocksLobby, in the dictionary's
	/// enumeration order, or null if no stage in the lobby has the flag.
	/// </summary>
	public StageData GetUnlockStageForLobbyKey(string lobbyKey)
	{
		foreach(KeyValuePair<string, StageData> kvp in dataAs<NDStagesStore>().stages)
		{
			if(kvp.Value.lobbyKey == lobbyKey && kvp.Value.unlocksLobby)
			{
				return kvp.Value;
			}
		}

		return null;
	}

	/// <summary>
	/// A missing key logs a warning and returns null, so callers must null-check the result.
	/// </summary>
	public StageData GetStageByKey(string key)
	{
		if (dataAs<NDStagesStore>().stages.ContainsKey(key))
		{
			return dataAs<NDStagesStore>().stages[key];
		}
		else
		{
			VelrilixDebug.LogWarning("Stage key " + key + " does not exist!");

			return null;
		}
	}
	
	/// <summary>
	/// Matches modeKey exactly. The result is a new list, and it is empty rather than null when no
	/// stage has that mode.
	/// </summary>
	public List<StageData> GetStageByMode(string mode)
	{
		var stageList = new List<StageData>();
		foreach (StageData stageData in dataAs<NDStagesStore>().stages.Values)
		{
			if (stageData.modeKey == mode)
				stageList.Add(stageData);
		}
		return stageList;
	}
	
	/// <summary>
	/// Stages without an eventID are always included. Stages tied to an event are included only
	/// while that event is in the active-event list, so the result can change between calls as
	/// events start and end.
	/// </summary>
	public List<StageData> AllStages()
	{
		// Fetched once before the loop, so every stage is checked against the same snapshot of
		// active events.
		var activeEvents = Singleton<BingoPop>.Instance.userController.events.GetActiveEvents();
		var stageList = new List<StageData>();

		foreach (var stage in dataAs<NDStagesStore>().stages.Values)
		{
			if (!stage.eventID.IsNullOrEmpty())
			{
				foreach(var currEvent in activeEvents)
				{
					if (stage.eventID == currEvent.eventID)
					{
						stageList.Add(stage);
						// The break stops at the first matching event, so a stage is added once
						// even if its event ID appears more than once.
						break;
					}
				}
			}
			else
			{
				stageList.Add(stage);
			}
		}
		
		return stageList;
	}
	
	/// <summary>
	/// Uses the same event filtering as AllStages. When lobbyKey is non-empty, only stages in that
	/// lobby are considered; a null or empty lobbyKey skips the lobby filter and behaves like
	/// AllStages.
	/// </summary>
	public List<StageData> AllCarouselStages(string lobbyKey)
	{
		var activeEvents = Singleton<BingoPop>.Instance.userController.events.GetActiveEvents();
		var stageList = new List<StageData>();

		foreach (var stage in dataAs<NDStagesStore>().stages.Values)
		{
			if (!string.IsNullOrEmpty(lobbyKey) && stage.lobbyKey != lobbyKey)
			{
				continue;
			}

			if (!stage.eventID.IsNullOrEmpty())
			{
				foreach(var currEvent in activeEvents)
				{
					if (stage.eventID == currEvent.eventID)
					{
						stageList.Add(stage);
						break;
					}
				}
			}
			else
			{
				stageList.Add(stage);
			}
		}
		
		return stageList;
	}

	/// <summary>
	/// Returns a list with at most one stage. Among stages shown in the event HUD that are unlocked
	/// or flagged to show while locked, it picks the one with the highest id. Example: eligible ids
	/// 4, 9 and 7 yield the stage with id 9, and on equal ids the first one enumerated is kept. The
	/// list is empty when no stage qualifies.
	/// </summary>
	public List<StageData> GetSortedActiveEventHudStages()
	{
		var stages = new List<StageData>();

		StageData headerStage = null;

		foreach(StageData stage in dataAs<NDStagesStore>().stages.Values)
		{
			// Each qualifying stage with a larger id replaces the current header, so after the
			// loop headerStage holds the largest eligible id seen.
			if(stage.showInEventHud
			   && (headerStage == null || headerStage.id < stage.id)
			   && (stage.IsStageUnlocked() || stage.showInEventHudWhenLocked))
			{
				headerStage = stage;
				continue;
			}
		}

		if(headerStage != null) stages.Add(headerStage);

		return stages;
	}

	/// <summary>
	/// Builds one StageData from a stage JSON object. Optional keys are read only when present and
	/// non-null; otherwise the values from DefaultStageData stay. Some later keys overwrite fields
	/// set by earlier ones, so the order of the blocks below matters. Exceptions from Convert calls
	/// and casts are not caught here and pass to the caller.
	/// </summary>
	private StageData ParseStageData(Dictionary<string, object> stageJSON)
	{
		StageData stage = DefaultStageData();

		if (stageJSON.ContainsKeyAndValueNotNull("id"))
			stage.id = Convert.ToInt32(stageJSON["id"]);

		if (stageJSON.ContainsKeyAndValueNotNull("name"))
			stage.name = stageJSON["name"].ToString();

		// The reference becomes this stage's key in the store built by ProcessResponse.
		if (stageJSON.ContainsKeyAndValueNotNull("reference"))
			stage.stageRef = stageJSON["reference"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("leaderboard_category"))
			stage.leaderboardCategory = stageJSON["leaderboard_category"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("show_in_event_hud"))
			stage.showInEventHud = Convert.ToBoolean(stageJSON["show_in_event_hud"]);

		if (stageJSON.ContainsKeyAndValueNotNull("show_in_event_hud_locked"))
			stage.showInEventHudWhenLocked = Convert.ToBoolean(stageJSON["show_in_event_hud_locked"]);

		if (stageJSON.ContainsKeyAndValueNotNull("event_hud_icon"))
			stage.eventHudIcon = stageJSON["event_hud_icon"].ToString();

		// Both HUD texts are reset to empty first so they are never null. "event_hud_text" then
		// fills both, and the unlocked and locked keys below override each one separately.
		// Example: event_hud_text "Go!" with event_hud_text_locked "Soon" gives unlocked "Go!" and
		// locked "Soon".
		stage.eventHudTextUnlocked = string.Empty;
		stage.eventHudTextLocked = string.Empty;
		if (stageJSON.ContainsKeyAndValueNotNull("event_hud_text"))
		{
			stage.eventHudTextUnlocked = stageJSON["event_hud_text"].ToString();
			stage.eventHudTextLocked = stageJSON["event_hud_text"].ToString();
		}
		if (stageJSON.ContainsKeyAndValueNotNull("event_hud_text_unlocked"))
			stage.eventHudTextUnlocked = stageJSON["event_hud_text_unlocked"].ToString();
		if (stageJSON.ContainsKeyAndValueNotNull("event_hud_text_locked"))
			stage.eventHudTextLocked = stageJSON["event_hud_text_locked"].ToString();

		if(stageJSON.ContainsKeyAndValueNotNull("show_card_select_while_locked"))
		   stage.showCardSelectWhileLocked = Convert.ToBoolean(stageJSON["show_card_select_while_locked"]);

		// modeKey selects the mode-specific parsers below and is what GetStageByMode and
		// GetModifiedStageRewardGroup compare against.
		if (stageJSON.ContainsKeyAndValueNotNull("mode"))
			stage.modeKey = stageJSON["mode"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("bingo_patterns"))
			stage.bingoPatterns = stageJSON["bingo_patterns"].ToString();

		if(stageJSON.ContainsKeyAndValueNotNull("bingo_patterns_high_stakes"))
			stage.highStakesBingoPatterns = stageJSON["bingo_patterns_high_stakes"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("max_number_of_cards"))
			stage.maxNumberOfCards = Convert.ToInt32(stageJSON["max_number_of_cards"]);

		if (stageJSON.ContainsKeyAndValueNotNull("card_background_1"))
			stage.cardBackground1 = stageJSON["card_background_1"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("card_background_2"))
			stage.cardBackground2 = stageJSON["card_background_2"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("card_overlay_1"))
			stage.cardOverlay1 = stageJSON["card_overlay_1"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("card_overlay_2"))
			stage.cardOverlay2 = stageJSON["card_overlay_2"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("cost"))
			stage.cost = Convert.ToInt32(stageJSON["cost"]);

		if (stageJSON.ContainsKeyAndValueNotNull("has_leaderboard_rewards"))
			stage.hasLeaderboardRewards = Convert.ToBoolean(stageJSON["has_leaderboard_rewards"]);

		if (stageJSON.ContainsKeyAndValueNotNull("unity_number_text_color"))
		{
			// The main number colour also becomes the alternate colour, so a stage without
			// "unity_number_text_color_alt" uses one colour for both. The alt key below overrides
			// only the alternate.
			stage.style.fontSpecifierCard.color = ColorHelper.HexToRGB(stageJSON["unity_number_text_color"].ToString());
			stage.style.alternateCardFontColor = stage.style.fontSpecifierCard.color;
		}

		if (stageJSON.ContainsKeyAndValueNotNull("unity_number_text_stroke_color"))
		{
			stage.style.fontSpecifierCard.strokeColor = ColorHelper.HexToRGB(stageJSON["unity_number_text_stroke_color"].ToString());
		}

		if (stageJSON.ContainsKeyAndValueNotNull("unity_number_text_color_alt"))
		{
			stage.style.alternateCardFontColor = ColorHelper.HexToRGB(stageJSON["unity_number_text_color_alt"].ToString());
		}

		if (stageJSON.ContainsKeyAndValueNotNull("call_board_number_color"))
			stage.style.callBoard.fontSpecifierNormal.color = ColorHelper.HexToRGB(stageJSON["call_board_number_color"].ToString());

		if (stageJSON.ContainsKeyAndValueNotNull("call_board_number_called_color"))
			stage.style.callBoard.fontSpecifierCalled.color = ColorHelper.HexToRGB(stageJSON["call_board_number_called_color"].ToString());

		if (stageJSON.ContainsKeyAndValueNotNull("call_board_number_last_called_color"))
			stage.style.callBoard.fontSpecifierHighlighted.color = ColorHelper.HexToRGB(stageJSON["call_board_number_last_called_color"].ToString());

		if (stageJSON.ContainsKeyAndValueNotNull("main_frame_color"))
			stage.style.mainFrameColor = ColorHelper.HexToRGB(stageJSON["main_frame_color"].ToString());

		if (stageJSON.ContainsKeyAndValueNotNull("unlock_type"))
			stage.unlockType = stageJSON["unlock_type"].ToString();
		
		if (stageJSON.ContainsKeyAndValueNotNull("unlock_value"))
			stage.unlockValue = stageJSON["unlock_value"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("lobby_key"))
			stage.lobbyKey = stageJSON["lobby_key"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("unlocks_lobby"))
			stage.unlocksLobby = Convert.ToBoolean(stageJSON["unlocks_lobby"]);
		
		if (stageJSON.ContainsKeyAndValueNotNull("sort_order"))
			stage.sortOrder = Convert.ToInt32(stageJSON["sort_order"]);
		
		if (stageJSON.ContainsKeyAndValueNotNull("leaderboard"))
			stage.leaderboard = stageJSON["leaderboard"].ToString();
		
		if (stageJSON.ContainsKeyAndValueNotNull("event_id"))
			stage.eventID = stageJSON["event_id"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("leaderboard_boards"))
		{
			// Each board entry must be a dictionary with a "board_type" key; indexing a missing
			// key throws.
			foreach (Dictionary<string, object> boardInfo in (List<object>)stageJSON["leaderboard_boards"]) 
			{
				stage.leaderboardBoards.Add(boardInfo["board_type"].ToString());
			}
		}

		if (stageJSON.ContainsKeyAndValueNotNull("leaderboard_type"))
			stage.leaderboardType = stageJSON["leaderboard_type"].ToString();
		

		if (stageJSON.ContainsKeyAndValueNotNull("reward_daub_xp"))
			stage.baseDaubXpReward = Convert.ToInt32(stageJSON["reward_daub_xp"]);

		if (stageJSON.ContainsKeyAndValueNotNull("daub_prefab"))
			stage.customDauberPrefab = stageJSON["daub_prefab"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("image_name"))
			stage.style.theme = stageJSON["image_name"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("voice_prefix"))
			stage.voicePrefix = stageJSON["voice_prefix"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("daily_bonus"))
			stage.dailyBonusFromPostcard = Convert.ToInt32(stageJSON["daily_bonus"]);

		if (stageJSON.ContainsKeyAndValueNotNull("bingos_remaining_warning"))
			stage.bingosRemainingWarningCount = Convert.ToInt32(stageJSON["bingos_remaining_warning"]);

		if (stageJSON.ContainsKeyAndValueNotNull("extra_calls_time"))
			stage.extraCallCourtesyTime = Convert.ToInt32(stageJSON["extra_calls_time"]);

		// When its key is present, each list is cleared and refilled rather than appended to, with
		// file extensions trimmed by AddJSONStringArrayToStringList.
		AddJSONStringArrayToStringList(stageJSON, "music_tracks", stage.musicTracks, true);
		AddJSONStringArrayToStringList(stageJSON, "countdownSounds", stage.countdownSounds, true);
		AddJSONStringArrayToStringList(stageJSON, "daubSounds", stage.daubSounds, true);
		AddJSONStringArrayToStringList(stageJSON, "bingoGoodSounds", stage.bingoGoodSounds, true);
		AddJSONStringArrayToStringList(stageJSON, "bingoBadSounds", stage.bingoBadSounds, true);
		AddJSONStringArrayToStringList(stageJSON, "additional_bundles", stage.additonalBundles, true);

		if (stageJSON.ContainsKeyAndValueNotNull("postcard_total_pieces"))
			stage.totalPostcardPieces = Convert.ToInt32(stageJSON["postcard_total_pieces"]);

		if(stageJSON.ContainsKeyAndValueNotNull("postcard_repeat_prize"))
			stage.postcardRepeatPrize = Convert.ToInt32(stageJSON["postcard_repeat_prize"]);

		// A zero amount is treated like an absent key, so no entry of that reward type is added.
		// Parsed stages start with an empty bingoRewards dictionary, so a stage without these keys
		// has no per-bingo rewards.
		if (stageJSON.ContainsKeyAndValueNotNull("reward_bingo_cash") && Convert.ToInt32(stageJSON["reward_bingo_cash"]) != 0)
			stage.bingoRewards.Add(StageData.BingoRewardType.Coins, new ContextualGameRewardDataElement(RewardConstants.Context.Bingo, "inventory", "cash", Convert.ToInt32(stageJSON["reward_bingo_cash"])));

		if (stageJSON.ContainsKeyAndValueNotNull("reward_bingo_tokens") && Convert.ToInt32(stageJSON["reward_bingo_tokens"]) != 0)
			stage.bingoRewards.Add(StageData.BingoRewardType.Cherries, new ContextualGameRewardDataElement(RewardConstants.Context.Bingo, "inventory", "tokens", Convert.ToInt32(stageJSON["reward_bingo_tokens"])));

		if (stageJSON.ContainsKeyAndValueNotNull("reward_bingo_slot_tokens") && Convert.ToInt32(stageJSON["reward_bingo_slot_tokens"]) != 0)
			stage.bingoRewards.Add(StageData.BingoRewardType.Slot_Tokens, new ContextualGameRewardDataElement(RewardConstants.Context.Bingo, "inventory", "slot_tokens", Convert.ToInt32(stageJSON["reward_bingo_slot_tokens"])));

		if (stageJSON.ContainsKeyAndValueNotNull("reward_tile_group_name"))
			stage.rewardTileGroup = stageJSON["reward_tile_group_name"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("puzzle_tier_repeat"))
			stage.puzzleRepeatTier = Convert.ToInt32(stageJSON["puzzle_tier_repeat"]);

		if(stageJSON.ContainsKeyAndValueNotNull("top_bingo_prizes"))
		{
			// Ranks 1 to 3 are read from the keys top_bingo_1 to top_bingo_3. A rank is added only
			// when its entry has a non-null "reward_group", and its title falls back to empty when
			// "title" is absent.
			for(int i = 1; i < 4; i++)
			{
				string key = String.Format("top_bingo_{0}", i);
				var topBingoPrizes = (Dictionary<string,object>)stageJSON["top_bingo_prizes"];
				if(topBingoPrizes.ContainsKeyAndValueNotNull(key))
				{
					string title = string.Empty;
					var data = (Dictionary<string, object>)topBingoPrizes[key];
					if (data.ContainsKey("title")){
						title = data["title"].ToString();
					}
					if (data.ContainsKeyAndValueNotNull("reward_group"))
					{
						stage.rankRewards.Add(i, new TopBingoReward(data["reward_group"].ToString(), title));
					}
				}
			}
		}

		if(stageJSON.ContainsKeyAndValueNotNull("powerup_levels"))
		{
			// Turns per-level step counts into running totals. Each level with a
			// "daub_fill_amount" records the uses counted so far and the fill divided by 100.
			// Example: entries {fill 50, next 3}, {fill 80, next 5}, {fill 100} give (0 uses,
			// 0.5), (3 uses, 0.8) and (8 uses, 1.0).
			int useCount = 0;
			foreach(Dictionary<string, object> json in (List<object>)stageJSON["powerup_levels"])
			{
				if(json.ContainsKeyAndValueNotNull("daub_fill_amount"))
				{
					float fill = Convert.ToSingle(json["daub_fill_amount"]) / 100.0f;
					stage.powerUpLevels.Add(new PowerUpLevelData(){ uses = useCount, fill = fill});
				}
				// The count advances after the level is recorded, so a level's own "uses_to_next"
				// affects only the levels after it. An entry with only "uses_to_next" shifts later
				// thresholds without adding a level.
				if(json.ContainsKeyAndValueNotNull("uses_to_next"))
				{
					useCount += Convert.ToInt32(json["uses_to_next"]);
				}
			}
		}

		if (stageJSON.ContainsKeyAndValueNotNull("unity_disabled_powerups"))
		{
			foreach (object disabledPowerup in (List<object>)stageJSON["unity_disabled_powerups"]) 
			{
				stage.disabledPowerups.Add(disabledPowerup.ToString());
			}
		}

		if(stageJSON.ContainsKeyAndValueNotNull("postcard_total_pieces"))
			stage.totalPostcardPieces = Convert.ToInt32(stageJSON["postcard_total_pieces"]);

		if(stageJSON.ContainsKeyAndValueNotNull("continue_playing_cash_cost"))
			stage.extraCallsCost = Convert.ToInt32(stageJSON["continue_playing_cash_cost"]);

		if(stageJSON.ContainsKeyAndValueNotNull("allow_doub_noth"))
			stage.allowExtraCalls = Convert.ToBoolean(stageJSON["allow_doub_noth"]);

		if (stageJSON.ContainsKeyAndValueNotNull("achievement_id"))
			stage.achievementID = stageJSON["achievement_id"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("collection_group_name"))
			stage.collectionGroupName = stageJSON["collection_group_name"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("notification_icon_prefab"))
			stage.notificationIconPrefabPath = stageJSON["notification_icon_prefab"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("collection_mode"))
			stage.collectionMode = stageJSON["collection_mode"].ToString();

		if (stageJSON.ContainsKeyAndValueNotNull("collection_button_title"))
			stage.collectionButtonTitle = stageJSON["collection_button_title"].ToString();

		// A localized title overrides any plain "collection_button_title" and sets the flag that
		// marks the text as localized.
		if (stageJSON.ContainsKeyAndValueNotNull("collection_button_title_localized"))
		{
			stage.collectionButtonTitle = stageJSON["collection_button_title_localized"].ToString();
			stage.collectionButtonTitleLocalized = true;
		}
	
		if (stageJSON.ContainsKeyAndValueNotNull("collection_button_image"))
			stage.collectionButtonImage = stageJSON["collection_button_image"].ToString();

		// The cost type is set to powerup cards for every stage; no key is read for it.
		stage.powerupCostType = StageData.PowerupCostType.powerupCards;
		if (stageJSON.ContainsKeyAndValueNotNull("powerup_slot_cost"))
			stage.powerupSlotCost = Convert.ToInt32(stageJSON["powerup_slot_cost"]);
		
		if (stageJSON.ContainsKeyAndValueNotNull("number_of_allowable_powerups"))
			stage.numberOfAllowablePowerups = Convert.ToInt32(stageJSON["number_of_allowable_powerups"]);

		if (stageJSON.ContainsKeyAndValueNotNull("powerup_call_interval"))
			stage.powerupCallInterval = Convert.ToInt32(stageJSON["powerup_call_interval"]);

		// Builds a powerup-to-cost map by position. Costs come from
		// available_powerups_cost_based_on_total_cost1, ...2 and so on, read until the first
		// missing or null index. The map is filled only when there are at least as many costs as
		// powerups and otherwise stays empty. Example: powerups [a, b] with cost keys 1 to 3 give
		// a→cost1 and b→cost2, but with only cost1 the map stays empty.
		if (stageJSON.ContainsKeyAndValueNotNull("available_powerups"))
		{
			stage.availablePowerups = new Dictionary<string, string>();
			var powerupJSON = (List<object>)stageJSON["available_powerups"];
			var scaledCostJSON = new List<object>();

			for (int index = 1; stageJSON.ContainsKeyAndValueNotNull("available_powerups_cost_based_on_total_cost" + index); index++)
			{
				string cost = stageJSON["available_powerups_cost_based_on_total_cost" + index].ToString();
				scaledCostJSON.Add(cost);
			}

			if(powerupJSON.Count <= scaledCostJSON.Count)
			{
				for (int i = 0; i < powerupJSON.Count; i++)
				{
					// Add throws if the powerup list repeats an ID.
					stage.availablePowerups.Add(powerupJSON[i].ToString(), scaledCostJSON[i].ToString());
				}
			}
		}


		if (stageJSON.ContainsKeyAndValueNotNull("reward_bingo_cash_multiplier"))
			stage.rewardBingoCoinMultiplier = Convert.ToInt32(stageJSON["reward_bingo_cash_multiplier"]);
		
		// The same key is also read into highStakesStageData by ParseHighStakesStageData for
		// high-stakes stages.
		if (stageJSON.ContainsKeyAndValueNotNull("postcard_per_bet_min"))
			stage.postcardsToSpawn = Convert.ToInt32(stageJSON["postcard_per_bet_min"]);

		// The mode-specific parsers run after modeKey is read above and after id, which
		// ParseHighStakesStageData copies into parentStageId.
		if (stage.modeKey == "high_stakes") 
		{
			ParseHighStakesStageData(stage, stageJSON);
		}
		if(stage.modeKey == "hidden_object_fish")
		{
			ParseGoneFishinStageData(stage, stageJSON);
		}

		if (stageJSON.ContainsKeyAndValueNotNull("bot_type"))
			stage.botType = stageJSON["bot_type"].ToString();

		// When present, this replaces the value read from "max_number_of_cards", because it is
		// applied later.
		if (stageJSON.ContainsKeyAndValueNotNull("card_select_option_2"))
			stage.maxNumberOfCards = Convert.ToInt32(stageJSON["card_select_option_2"]);


		if(stageJSON.ContainsKeyAndValueNotNull("powerup_slots"))
		{
			// Each entry must have powerup_id and all three reel probability keys; a missing one
			// throws. A fresh PowerupSlotData is created, so only this response's entries are
			// kept.
			var slotReelDropTable = (List<object>)stageJSON["powerup_slots"];
			stage.powerupSlotData = new PowerupSlotData();

			foreach(Dictionary<string, object> json in slotReelDropTable)
			{
				var reelData = new PowerupSlotReelData();
				reelData.powerupID =		json["powerup_id"].ToString();
				reelData.reel1Probability =	Convert.ToInt32(json["reel_1_probability"]);
				reelData.reel2Probability =	Convert.ToInt32(json["reel_2_probability"]);
				reelData.reel3Probability =	Convert.ToInt32(json["reel_3_probability"]);
				stage.powerupSlotData.powerupSlotReelData.Add(reelData);
			}

			// These must be sorted in order to use listEquals
			stage.powerupSlotData.powerupSlotReelData.Sort(
				delegate(PowerupSlotReelData x, PowerupSlotReelData y)
				{
					return x.powerupID.CompareTo(y.powerupID);
				}
			);
		}

		// Always replaces powerupCardData, even when the stage JSON has no powerup card keys.
		ParsePowerupCards(stage, stageJSON);

		// Hook for server content to parameterize hidden objects
		if(stageJSON.ContainsKeyAndValueNotNull("hidden_object_reward_group"))
			stage.hiddenObjectRewardGroup = stageJSON["hidden_object_reward_group"].ToString();

		// Hook for server content to parameterize hidden objects
		if(stageJSON.ContainsKeyAndValueNotNull("default_map_reward_group_name"))
			stage.defaultMapRewardGroup = stageJSON["default_map_reward_group_name"].ToString();

		// Hook for server content to parameterize hidden objects
		if(stageJSON.ContainsKeyAndValueNotNull("default_map_size"))
			stage.defaultMapSize = Convert.ToInt32(stageJSON["default_map_size"]);

		// These run last. Postcard reward parsing can register reward groups on the shared user
		// controller as a side effect.
		ParsePostcardRewards(stage, stageJSON);
		ParseHiddenObjectStageData(stage, stageJSON);
		ParseMapRewards(stage, stageJSON);

		return stage;
	}

	/// <summary>
	/// Creates a fresh PowerupCardData for the stage. When "powerup_card_cost_type" is present, the
	/// four other cost keys are required, since indexing a missing key throws. One reel entry is
	/// then added for each SolitaireCardRewardType value except collection and puzzle, in the order
	/// Enum.GetValues returns, each with 10 on all three reels.
	/// </summary>
	private void ParsePowerupCards(StageData stage, Dictionary<string, object> stageJSON)
	{
		stage.powerupCardData = new PowerupCardData();
		
		if (stageJSON.ContainsKeyAndValueNotNull("powerup_card_cost_type"))
		{

		    stage.powerupCardData.costType = stageJSON["powerup_card_cost_type"].ToString();
			stage.powerupCardData.cost = Convert.ToInt32(stageJSON["powerup_card_cost"]);
			stage.powerupCardData.costDynamic = Convert.ToInt32(stageJSON["powerup_card_cost_dynamic"]);
			stage.powerupCardData.costMin = Convert.ToInt32(stageJSON["powerup_card_cost_min"]);
			stage.powerupCardData.costMax = Convert.ToInt32(stageJSON["powerup_card_cost_max"]);

			Array rewardTypes = Enum.GetValues(typeof(SolitaireCardRewardType));
			foreach (SolitaireCardRewardType rewardType in rewardTypes) 
			{
				if (rewardType == SolitaireCardRewardType.collection ||
				    rewardType == SolitaireCardRewardType.puzzle)
				{
					continue;
				}

				var reelData = new PowerupCardReelData ();
				reelData.reel1Probability = 10;
				reelData.reel2Probability = 10;
				reelData.reel3Probability = 10;
				reelData.rewardType = rewardType;
				stage.powerupCardData.powerupCardReelData.Add (reelData);
			}
		}
	}

	/// <summary>
	/// Replaces the default postcardRewards list only when "postcard_prizes" has at least one
	/// entry; an empty array keeps the default empty list. Only entries whose reward_type is
	/// "reward_group" are kept. Each kept entry must carry value, index, number_of_pieces and
	/// unlimited.
	/// </summary>
	private void ParsePostcardRewards(StageData stage, Dictionary<string, object> stageJSON)
	{
		if(stageJSON.ContainsKeyAndValueNotNull("postcard_prizes"))
		{
			var postcardRewardsJSON = (List<object>)stageJSON["postcard_prizes"];
			if(postcardRewardsJSON.Count > 0)
			{
				stage.postcardRewards = new List<PostcardRewardData>();
				foreach(Dictionary<string, object> json in postcardRewardsJSON)
				{
					if(json["reward_type"].ToString() == "reward_group")
					{
						string    rwgName = String.Empty;
						if (json.ContainsKeyAndValueNotNull("reward_group_name"))
						{
							rwgName = json["reward_group_name"].ToString();
						}
						
						// Parse optional reward group data
						if (json.ContainsKeyAndValueNotNull("reward_group_data"))
						{
							// Inline reward group definitions are registered with the shared
							// reward group registry while parsing, before the stage itself is
							// stored.
							Dictionary<string, object> rwgData = json["reward_group_data"] as Dictionary<string, object>;
							Singleton<BingoPop>.Instance.userController.rewardGroups.AddRewardGroup(rwgData);
						}

						// An entry without "unlimited" is logged as an error and skipped, not
						// added.
						if(!json.ContainsKey("unlimited"))
						{
							VelrilixDebug.LogError("YOUR DEFAULT DATA FOR POSTCARDS IS WRONG!");
						}
						else
						{
							var postcardReward = new PostcardRewardData(json["reward_type"].ToString(), 
				                              Convert.ToInt32(json["value"]),
				                              rwgName,
				                              Convert.ToInt32(json["index"]),
		                                      Convert.ToInt32(json["number_of_pieces"]),
		                                      Convert.ToBoolean(json["unlimited"]));
							stage.postcardRewards.Add(postcardReward);
						}
					}
				}

				// These must be sorted in order to use listEquals
				stage.postcardRewards.Sort(
					delegate(PostcardRewardData x, PostcardRewardData y)
					{
						return x.index.CompareTo(y.index);
					}
				);
			}
		}
	}

	/// <summary>
	/// Rebuilds mapTiers only when "map_tiers" is present. Each tier needs "tier" and "size", while
	/// "reward_item" is optional. Tiers keep the JSON order and are not sorted.
	/// </summary>
	private void ParseMapRewards(StageData stage, Dictionary<string, object> stageJSON)
	{
		if(stageJSON.ContainsKeyAndValueNotNull("map_tiers"))
		{
			stage.mapTiers = new List<MapTierData>();

			var mapTiersJSON = (List<object>)stageJSON["map_tiers"];
			foreach(Dictionary<string, object> json in mapTiersJSON)
			{
				MapTierData tierData = new MapTierData();
				tierData.tier = Convert.ToInt32(json["tier"]);
				tierData.numPieces = Convert.ToInt32(json["size"]);

				if(json.ContainsKeyAndValueNotNull("reward_item"))
				{
					tierData.rewardName = json["reward_item"].ToString();
				}

				stage.mapTiers.Add(tierData);
			}
		}
	}

	/// <summary>
	/// Always creates new high-stakes data for the stage. parentStageId copies stage.id, so id must
	/// already be parsed. Sound lists are replaced only when their keys are present.
	/// </summary>
	private void ParseHighStakesStageData(StageData stage, Dictionary<string, object> stageJSON)
	{
		stage.highStakesStageData = new HighStakesStageData();
		stage.highStakesStageData.parentStageId = stage.id;
		
		if (stageJSON.ContainsKeyAndValueNotNull("number_of_calls"))
			stage.highStakesStageData.numberOfCalls = Convert.ToInt32(stageJSON["number_of_calls"]);
		
		if (stageJSON.ContainsKeyAndValueNotNull("bet_per_card_increments"))
			stage.highStakesStageData.betPerCardIncrements = Convert.ToInt32(stageJSON["bet_per_card_increments"]);
		
		if (stageJSON.ContainsKeyAndValueNotNull("bet_per_card_min"))
			stage.highStakesStageData.betPerCardMin = Convert.ToInt32(stageJSON["bet_per_card_min"]);
		
		if (stageJSON.ContainsKeyAndValueNotNull("bet_per_card_increment_value"))
			stage.highStakesStageData.betPerCardIncrementValue = Convert.ToInt32(stageJSON["bet_per_card_increment_value"]);

		if (stageJSON.ContainsKeyAndValueNotNull("single_bingo_multiplier"))
			stage.highStakesStageData.singleBingoMultiplier = Convert.ToInt32(stageJSON["single_bingo_multiplier"]);
		
		if (stageJSON.ContainsKeyAndValueNotNull("double_bingo_multiplier"))
			stage.highStakesStageData.doubleBingoMultiplier = Convert.ToInt32(stageJSON["double_bingo_multiplier"]);
		
		if (stageJSON.ContainsKeyAndValueNotNull("triple_bingo_multiplier"))
			stage.highStakesStageData.tripleBingoMultiplier = Convert.ToInt32(stageJSON["triple_bingo_multiplier"]);
		
		if (stageJSON.ContainsKeyAndValueNotNull("quadruple_bingo_multiplier"))
			stage.highStakesStageData.quadrupleBingoMultiplier = Convert.ToInt32(stageJSON["quadruple_bingo_multiplier"]);

		if (stageJSON.ContainsKeyAndValueNotNull("postcard_per_bet_min"))
			stage.highStakesStageData.postcardPerBetMin = Convert.ToInt32(stageJSON["postcard_per_bet_min"]);

		// Increment values are read as floats, unlike the integer minimums.
		if (stageJSON.ContainsKeyAndValueNotNull("postcard_per_bet_increment_value"))
			stage.highStakesStageData.postcardPerBetIncrementValue = Convert.ToSingle(stageJSON["postcard_per_bet_increment_value"]);

		if (stageJSON.ContainsKeyAndValueNotNull("cherry_per_bet_min"))
			stage.highStakesStageData.cherryPerBetMin = Convert.ToInt32(stageJSON["cherry_per_bet_min"]);

		if (stageJSON.ContainsKeyAndValueNotNull("cherry_per_bet_increment_value"))
			stage.highStakesStageData.cherryPerBetIncrementValue = Convert.ToSingle(stageJSON["cherry_per_bet_increment_value"]);

		if (stageJSON.ContainsKeyAndValueNotNull("quadruple_bingo_unlock_cost"))
			stage.highStakesStageData.quadrupleBingoUnlockCost = Convert.ToInt32(stageJSON["quadruple_bingo_unlock_cost"]);

		// onBackgroundTextColor is stored on the stage itself, not inside highStakesStageData, yet
		// it is read only for high-stakes stages.
		if (stageJSON.ContainsKeyAndValueNotNull("on_background_text_color"))
			stage.onBackgroundTextColor = stageJSON["on_background_text_color"].ToString();
		
		AddJSONStringArrayToStringList(stageJSON, "double_bingo_sounds", stage.highStakesStageData.bingoDoubleSounds, true);
		AddJSONStringArrayToStringList(stageJSON, "triple_bingo_sounds", stage.highStakesStageData.bingoTripleSounds, true);
		AddJSONStringArrayToStringList(stageJSON, "quadruple_bingo_sounds", stage.highStakesStageData.bingoQuadrupleSounds, true);
		AddJSONStringArrayToStringList(stageJSON, "daubTransformSounds", stage.highStakesStageData.daubTransformSounds, true);
	}

	/// <summary>
	/// Creates new fishing-mode data. Each of the three list keys clears its list before filling
	/// it, so the server arrays replace whatever the new object starts with. Star values become
	/// floats, stars for reward become ints and daily bonus rewards become strings, each kept in
	/// array order.
	/// </summary>
	private void ParseGoneFishinStageData(StageData stage, Dictionary<string, object> stageJSON)
	{
		stage.goneFishinStageData = new GoneFishinStageData();

		if(stageJSON.ContainsKeyAndValueNotNull("use_collectible"))
		{
			stage.goneFishinStageData.useCollectible = Convert.ToBoolean(stageJSON["use_collectible"]);
		}

		if(stageJSON.ContainsKeyAndValueNotNull("measurement_type"))
			stage.goneFishinStageData.measurementType = Convert.ToString(stageJSON["measurement_type"]);

		if(stageJSON.ContainsKeyAndValueNotNull("standard_bait_cost"))
			stage.goneFishinStageData.standardBaitCost = Convert.ToInt32(stageJSON["standard_bait_cost"]);
		
		if(stageJSON.ContainsKeyAndValueNotNull("better_bait_cost"))
			stage.goneFishinStageData.betterBaitCost = Convert.ToInt32(stageJSON["better_bait_cost"]);
		
		if(stageJSON.ContainsKeyAndValueNotNull("super_bait_cost"))
			stage.goneFishinStageData.superBaitCost = Convert.ToInt32(stageJSON["super_bait_cost"]);

		if(stageJSON.ContainsKeyAndValueNotNull("star_values"))
		{
			stage.goneFishinStageData.starValues.Clear();

			List<object> starValues = (List<object>)stageJSON["star_values"];

			for(int i = 0; i < starValues.Count; ++i)
			{
				stage.goneFishinStageData.starValues.Add(Convert.ToSingle(starValues[i]));
			}
		}

		if(stageJSON.ContainsKeyAndValueNotNull("stars_for_reward"))
		{
			stage.goneFishinStageData.starsForReward.Clear();

			List<object> starRewards = (List<object>)stageJSON["stars_for_reward"];

			for(int i = 0; i < starRewards.Count; ++i)
			{
				stage.goneFishinStageData.starsForReward.Add(Convert.ToInt32(starRewards[i]));
			}
		}

		if(stageJSON.ContainsKeyAndValueNotNull("stars_daily_bonus_reward"))
		{
			stage.goneFishinStageData.dailyBonusReward.Clear();

			List<object> dailyStarRewards = (List<object>)stageJSON["stars_daily_bonus_reward"];

			for(int i = 0; i < dailyStarRewards.Count; ++i)
			{
				stage.goneFishinStageData.dailyBonusReward.Add(dailyStarRewards[i].ToString());
			}
		}

		if(stageJSON.ContainsKeyAndValueNotNull("standard_reward_tile"))
			stage.goneFishinStageData.standardRewardGroup = stageJSON["standard_reward_tile"].ToString();

		if(stageJSON.ContainsKeyAndValueNotNull("better_reward_tile"))
			stage.goneFishinStageData.betterRewardGroup = stageJSON["better_reward_tile"].ToString();

		if(stageJSON.ContainsKeyAndValueNotNull("super_reward_tile"))
			stage.goneFishinStageData.superRewardGroup = stageJSON["super_reward_tile"].ToString();

		if(stageJSON.ContainsKeyAndValueNotNull("uncaught_text"))
			stage.goneFishinStageData.uncaughtText = stageJSON["uncaught_text"].ToString();

		if(stageJSON.ContainsKeyAndValueNotNull("collection_card_bg"))
			stage.goneFishinStageData.collectionCardBackground = stageJSON["collection_card_bg"].ToString();

		if(stageJSON.ContainsKeyAndValueNotNull("bait_screen_title"))
			stage.goneFishinStageData.baitScreenTitle = stageJSON["bait_screen_title"].ToString();
	}

	/// <summary>
	/// These lists are appended to rather than cleared first, and every element is stored through
	/// ToString. Localized summary-name keys override the plain ones and set the matching localized
	/// flag, as with the collection button title.
	/// </summary>
	private void ParseHiddenObjectStageData(StageData stage, Dictionary<string, object> node)
	{
		if (node.ContainsKeyAndValueNotNull("hidden_object_daub_hit_sounds"))
		{
			foreach (object disabledPowerup in (List<object>)node["hidden_object_daub_hit_sounds"])
			{
				stage.daubSelectHitSoundPaths.Add(disabledPowerup.ToString());
			}
		}

		if (node.ContainsKeyAndValueNotNull("hidden_object_sound_daub_animate"))
		{
			foreach (object disabledPowerup in (List<object>)node["hidden_object_sound_daub_animate"])
			{
				stage.daubSelectAnimateSoundPaths.Add(disabledPowerup.ToString());
			}
		}

		if (node.ContainsKeyAndValueNotNull("hidden_object_sound_cell_cover"))
		{
			foreach (object disabledPowerup in (List<object>)node["hidden_object_sound_cell_cover"])
			{
				stage.cellCoverSoundPaths.Add(disabledPowerup.ToString());
			}
		}

		if (node.ContainsKeyAndValueNotNull("hidden_object_special_sounds"))
		{
			foreach (object disabledPowerup in (List<object>)node["hidden_object_special_sounds"])
			{
				stage.daubSelectSpecialSoundPaths.Add(disabledPowerup.ToString());
			}
		}

		if (node.ContainsKeyAndValueNotNull("hidden_object_daub_miss_sounds"))
		{
			foreach (object disabledPowerup in (List<object>)node["hidden_object_daub_miss_sounds"])
			{
				stage.daubSelectMissSoundPaths.Add(disabledPowerup.ToString());
			}
		}

		if (node.ContainsKeyAndValueNotNull("hidden_object_land_sounds"))
		{
			foreach (object disabledPowerup in (List<object>)node["hidden_object_land_sounds"])
			{
				stage.daubSelectLandSoundPaths.Add(disabledPowerup.ToString());
			}
		}

		if (node.ContainsKeyAndValueNotNull("rules_text"))
		{
			foreach (object disabledPowerup in (List<object>)node["rules_text"])
			{
				stage.rulesText.Add(disabledPowerup.ToString());
			}
		}

		if (node.ContainsKeyAndValueNotNull("rules_prefab"))
		{
			stage.rulesPrefabPath = node["rules_prefab"].ToString();
		}

		if (node.ContainsKeyAndValueNotNull("thief_appear_sounds_path"))
			stage.thiefAppearSoundsPath = node["thief_appear_sounds_path"].ToString();
		
		if (node.ContainsKeyAndValueNotNull("thief_steal_sounds_path"))
			stage.thiefStealSoundsPath = node["thief_steal_sounds_path"].ToString();
		
		if (node.ContainsKeyAndValueNotNull("thief_exit_sounds_path"))
			stage.thiefExitSoundsPath = node["thief_exit_sounds_path"].ToString();

		if (node.ContainsKeyAndValueNotNull("hidden_object_cell_prefab_path"))
			stage.cellPrefabPath = node["hidden_object_cell_prefab_path"].ToString();

		if (node.ContainsKeyAndValueNotNull("hidden_object_sound_cell_reveal"))
			stage.cellRevealSoundPath = node["hidden_object_sound_cell_reveal"].ToString();

		if (node.ContainsKeyAndValueNotNull("hidden_object_reward_prefab_path"))
			stage.rewardPrefabPath = node["hidden_object_reward_prefab_path"].ToString();

		if (node.ContainsKeyAndValueNotNull("hidden_object_cell_cover_hit_prefab_path"))
			stage.cellCoverHitPrefabPath = node["hidden_object_cell_cover_hit_prefab_path"].ToString();
		
		if (node.ContainsKeyAndValueNotNull("hidden_object_cell_cover_miss_prefab_path"))
			stage.cellCoverMissPrefabPath = node["hidden_object_cell_cover_miss_prefab_path"].ToString();

		if (node.ContainsKeyAndValueNotNull("hidden_object_reward_animation_start_delay"))
			stage.rewardAnimationStartDelay = Convert.ToSingle(node["hidden_object_reward_animation_start_delay"]);

		if (node.ContainsKeyAndValueNotNull("hidden_object_reward_animation_show_delay"))
			stage.rewardAnimationShowDelay = Convert.ToSingle(node["hidden_object_reward_animation_show_delay"]);

		if (node.ContainsKeyAndValueNotNull("hidden_object_generic_game_summary_icon"))
			stage.genericGameSummaryIcon = node["hidden_object_generic_game_summary_icon"].ToString();

		if (node.ContainsKeyAndValueNotNull("hidden_object_generic_game_summary_name"))
			stage.genericGameSummaryName = node["hidden_object_generic_game_summary_name"].ToString();

		if (node.ContainsKeyAndValueNotNull("hidden_object_generic_game_summary_name_localized"))
		{
			stage.genericGameSummaryName = node["hidden_object_generic_game_summary_name_localized"].ToString();
			stage.genericGameSummaryNameLocalized = true;
		}

		if (node.ContainsKeyAndValueNotNull("hidden_object_generic_game_summary_name_plural"))
			stage.genericGameSummaryNamePlural = node["hidden_object_generic_game_summary_name_plural"].ToString();

		if (node.ContainsKeyAndValueNotNull("hidden_object_generic_game_summary_name_plural_localized"))
		{
			stage.genericGameSummaryNamePlural = node["hidden_object_generic_game_summary_name_plural_localized"].ToString();
			stage.genericGameSummaryNamePluralLocalized = true;
		}

		if (node.ContainsKeyAndValueNotNull("hidden_object_generic_game_summary_particle"))
			stage.genericGameSummaryParticle = node["hidden_object_generic_game_summary_particle"].ToString();
	}

	/// <summary>
	/// Copies a JSON array into list only when arrayName is present and non-null. When the key is
	/// absent, the list is left untouched even if replaceList is true. Elements are converted with
	/// ToString.
	/// </summary>
	private void AddJSONStringArrayToStringList(Dictionary<string, object> stageJSON, string arrayName, List<string> list, bool replaceList = false)
	{
		if(stageJSON.ContainsKeyAndValueNotNull(arrayName))
		{
			if(replaceList)list.Clear();

			foreach (object list_object in (List<object>)stageJSON[arrayName])
			{
				string stringElement = list_object.ToString();
				// Only the last five characters are inspected, where an extension would sit.
				// Example: "bingo_win.mp3" gives "n.mp3", which contains ".mp3", so the element
				// becomes "bingo_win". Strings shorter than five characters are inspected whole.
				string extension = stringElement.Substring(stringElement.Length - Mathf.Min(5, stringElement.Length));
				// The checks run in order and only the first match is stripped. ".jpeg" reaches
				// its own branch because ".jpg" is not a substring of it.
				if(extension.Contains(".png"))
				{
					// Replace removes every occurrence of the extension in the string, not only
					// the trailing one.
					stringElement = stringElement.Replace(".png", string.Empty);
				}
				else if(extension.Contains(".jpg"))
				{
					stringElement = stringElement.Replace(".jpg", string.Empty);
				}
				else if(extension.Contains(".jpeg"))
				{
					stringElement = stringElement.Replace(".jpeg", string.Empty);
				}
				else if(extension.Contains(".mp3"))
				{
					stringElement = stringElement.Replace(".mp3", string.Empty);
				}
				else if(extension.Contains(".wav"))
				{
					stringElement = stringElement.Replace(".wav", string.Empty);
				}
				
				list.Add(stringElement);
			}
		}
	}

	// Returns a copy of the reward group with its payouts scaled for the given stage.
	public RewardGroupData GetModifiedStageRewardGroup(StageData stage, string rewardGroupName)
	{
		// Null or empty names return null without touching the reward group registry.
		if (string.IsNullOrEmpty (rewardGroupName))
		{
			return null;
		}

		// Copy the result data so that it is stage specific.
		RewardGroupData result = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(rewardGroupName).Clone();

		// Scale payout by stage
		float scalingFactor = stage.cost;
		// High-stakes stages scale by the current bet per card instead of cost, but only when game
		// data exists. That data is then cast to GameDataHighStakes, and the cast throws if it is
		// another type.
		if (stage.modeKey == "high_stakes" && Singleton<BingoPop>.Instance.gameController.data != null)
		{
			scalingFactor = ((GameDataHighStakes)Singleton<BingoPop>.Instance.gameController.data).currentBetPerCard;
		}

		foreach (RewardData reward in result.Rewards)
		{
			// Each reward's range is shifted up by the scaling factor times its weight, rounded
			// up. Example: cost 3 and weight 0.5 give ceil(1.5) = 2, so a 1 to 4 range becomes 3
			// to 6. Both bounds move together, so the width of the range is unchanged.
			int addition = (int)(Mathf.Ceil(scalingFactor * reward.Weight));

			reward.QuantityMax += addition;
			reward.QuantityMin += addition;
		}

		return result;
	}

	/// <summary>
	/// Starting point for every parsed stage and for the fallback stage. Fresh collections are
	/// allocated for the fields listed here so parsing can add to them; bingoRewards and
	/// rankRewards start empty.
	/// </summary>
	private StageData DefaultStageData()
	{
		StageData defaultStageData = new StageData() {
			id = 1,
			stageRef = "stage1",
			modeKey = "classic_1",
			style = DefaultStageStyle(),
			cost = 1,
			bingosRemainingWarningCount = 10,
			extraCallCourtesyTime = 15.0f,
			bingoRewards = new Dictionary<StageData.BingoRewardType, ContextualGameRewardDataElement>(),
			rankRewards = new Dictionary<int, TopBingoReward>(),
			daubSounds = new List<string>(),
			powerUpLevels = new List<PowerUpLevelData>(), 
			baseDaubXpReward = 2,
			disabledPowerups = new List<string>(),
			collectionMode = "collection_mode_postcard",
			notificationIconPrefabPath = "Prefabs/LobbyView/NotificationIconPostcard",
			leaderboardType = "daily",
			postcardRewards = new List<PostcardRewardData>()
		};

		return defaultStageData;
	}

	/// <summary>
	/// Called only by GenerateEmptyData, so parsed stages never receive these amounts.
	/// </summary>
	private Dictionary<StageData.BingoRewardType, ContextualGameRewardDataElement> DefaultBingoRewards()
	{
		Dictionary<StageData.BingoRewardType, ContextualGameRewardDataElement> result = new Dictionary<StageData.BingoRewardType, ContextualGameRewardDataElement>
		{ 
			{ StageData.BingoRewardType.Coins, new ContextualGameRewardDataElement(RewardConstants.Context.Bingo, "inventory", "cash", 200) },
			{ StageData.BingoRewardType.Cherries, new ContextualGameRewardDataElement(RewardConstants.Context.Bingo, "inventory", "tokens", 1) },
			{ StageData.BingoRewardType.Slot_Tokens, new ContextualGameRewardDataElement(RewardConstants.Context.Bingo, "inventory", "slot_tokens", 1) }
		};
		return result;
	}

	/// <summary>
	/// Rank keys 1 to 3 line up with the ranks ParseStageData reads from top_bingo_1 to
	/// top_bingo_3.
	/// </summary>
	private Dictionary<int, TopBingoReward> DefaultRankRewards()
	{
		Dictionary<int, TopBingoReward> result = new Dictionary<int, TopBingoReward>
		{ 
            {1, new TopBingoReward("stage1_top_bingo_reward_rank_1", "1st Place!")},
            {2, new TopBingoReward("stage1_top_bingo_reward_rank_2", "2nd Place!")},
            {3, new TopBingoReward("stage1_top_bingo_reward_rank_3", "3rd Place!")}
		};
		return result;
	}

	/// <summary>
	/// The alternate card colour defaults to the card font colour. DefaultFontSpecifierCard is
	/// called a second time for it, and only its Color value is kept.
	/// </summary>
	private StageStyle DefaultStageStyle()
	{
		StageStyle result = new StageStyle() {
			theme = "stage1",
			callRunway = new CallRunwayStyle(),
			callBoard = DefaultCallBoardStyle(),
			fontSpecifierCard = DefaultFontSpecifierCard(),
			fontSpecifierXpReward = DefaultFontSpecifierXpReward(),
			fontSpecifierCherryReward = DefaultFontSpecifierCherryReward(),
			fontSpecifierCoinReward = DefaultFontSpecifierCoinReward(),
			outlineMaterialName = "Fonts/HammersmithOne_WhiteOutline",
			alternateCardFontColor = DefaultFontSpecifierCard().color
		};
		return result;
	}
	
	/// <summary>
	/// Builds the default call-board fonts: uncalled numbers are white at 0.3 alpha, called numbers
	/// are opaque white, and the highlighted font has a slightly larger character size and its own
	/// colour. Each mini variant repeats the settings of its full-size counterpart.
	/// </summary>
	private CallBoardStyle DefaultCallBoardStyle()
	{
		FontSpecifier font1 = new FontSpecifier() {
			fontName = "HammersmithOne",
			characterSize = 0.09f,
			fontSize = 20,
			anchor = TextAnchor.MiddleCenter,
			color = new Color(1,1,1,0.3f)
		};
		
		FontSpecifier font2 = new FontSpecifier() {
			fontName = "HammersmithOne",
			characterSize = 0.09f,
			fontSize = 20,
			anchor = TextAnchor.MiddleCenter,
			color = new Color(1,1,1,1)
		};
		
		FontSpecifier font3 = new FontSpecifier() {
			fontName = "HammersmithOne",
			characterSize = 0.1f,
			fontSize = 20,
			anchor = TextAnchor.MiddleCenter,
			color = new Color(0.7647059f,1f,0.5019608f,1f)
		};
		
		FontSpecifier font1Mini = new FontSpecifier() {
			fontName = "HammersmithOne",
			characterSize = 0.09f,
			fontSize = 20,
			anchor = TextAnchor.MiddleCenter,
			color = new Color(1,1,1,0.3f)
		};
		
		FontSpecifier font2Mini = new FontSpecifier() {
			fontName = "HammersmithOne",
			characterSize = 0.09f,
			fontSize = 20,
			anchor = TextAnchor.MiddleCenter,
			color = new Color(1,1,1,1)
		};
		
		FontSpecifier font3Mini = new FontSpecifier() {
			fontName = "HammersmithOne",
			characterSize = 0.1f,
			fontSize = 20,
			anchor = TextAnchor.MiddleCenter,
			color = new Color(0.7647059f,1f,0.5019608f,1f)
		};
		
		CallBoardStyle result = new CallBoardStyle() {
			logoOffset = Vector3.zero,
			logoScale = new Vector3 (1, 1, 1),
			fontSpecifierNormal = font1,
			fontSpecifierCalled = font2,
			fontSpecifierHighlighted = font3,
			fontSpecifierNormalMini = font1Mini,
			fontSpecifierCalledMini = font2Mini,
			fontSpecifierHighlightedMini = font3Mini
		};
		
		return result;
	}

	/// <summary>
	/// Reports full progress (100.0) for the stage's achievement through Unity's Social API. This
	/// happens only when the build-platform flag is off, the local user is authenticated and the
	/// stage has an achievement ID. The null callback means the outcome is not checked.
	/// </summary>
	public void HandleStageAchievement(StageData data)
	{
		if (!VelrilixSettings.BuildPlatformAmazon)
		{
			if(Social.localUser.authenticated && !data.achievementID.IsNullOrEmpty())
			{
				Social.ReportProgress(data.achievementID, 100.0, null);
			}
		}
	}

	/// <summary>
	/// Tries the sprite at path first. On failure it substitutes the fallback theme key for key in
	/// the path and tries once more. Example: path "Stages/stage9/bg" with key "stage9" and mode
	/// "high_stakes" retries "Stages/stage17/bg". If the retry also fails, refImage keeps its
	/// current sprite.
	/// </summary>
	public void SetSpriteOfStageImage(string path, string key, string modeKey, Image refImage, string forcedFallbackKey = null)
	{
		ResourceHelper.LoadSprite(path, delegate(bool successA, Sprite spriteA) {
			if(successA)
			{
				refImage.sprite = spriteA;
			}
			else
			{
				// A non-empty forcedFallbackKey takes priority over the mode-based default.
				string fallbackKey = string.IsNullOrEmpty(forcedFallbackKey) ? GetFalbackThemeKey(modeKey) : forcedFallbackKey;
				// Replace swaps every occurrence of key in the path, so a key that also appears in
				// another part of the path changes there too.
				path = path.Replace(key, fallbackKey);
				ResourceHelper.LoadSprite(path, delegate(bool successB, Sprite spriteB) {
					if(successB)
					{
						refImage.sprite = spriteB;
					}
				}, false);
			}

		}, false);
	}

	/// <summary>
	/// "high_stakes" maps to "stage17". Every other mode, including null, maps to "stage1", the
	/// same theme as the default stage style.
	/// </summary>
	public string GetFalbackThemeKey(string modeKey)
	{
		if(modeKey == "high_stakes")
		{
			return "stage17";
		}
		return "stage1";
	}

	/// <summary>
	/// Default card number font. Its colour also seeds alternateCardFontColor, and the stage JSON
	/// colour keys override its colour and stroke colour.
	/// </summary>
	private FontSpecifier DefaultFontSpecifierCard()
	{
		FontSpecifier result = new FontSpecifier() {
			fontName = "HammersmithOne",
			materialName = "HammersmithOne_WhiteOutline",
			characterSize = 0.08f,
			fontSize = 64,
			color = new Color(0.0117647f, 0.1725490f, 0.2352941f, 1.0f),
			strokeColor = new Color(1.0f, 1.0f, 1.0f, 1.0f)
		};
		
		return result;
	}
	
	/// <summary>
	/// The three reward font defaults share every setting except colour.
	/// </summary>
	private FontSpecifier DefaultFontSpecifierXpReward()
	{
		FontSpecifier result = new FontSpecifier() {
			fontName = "HVDComicSerifPro",
			materialName = "HVDComicSerifPro_Outline_Shadow",
			characterSize = 0.08f,
			fontSize = 24,
			anchor = TextAnchor.MiddleCenter,
			color = new Color(0.0980392f,0.5647059f,0.1647059f)
		};
		
		return result;
	}
	
	private FontSpecifier DefaultFontSpecifierCherryReward()
	{
		FontSpecifier result = new FontSpecifier() {
			fontName = "HVDComicSerifPro",
			materialName = "HVDComicSerifPro_Outline_Shadow",
			characterSize = 0.08f,
			fontSize = 24,
			anchor = TextAnchor.MiddleCenter,
			color = new Color(0.8549019f,0.2980392f,0.1019608f)
		};
		
		return result;
	}
	
	private FontSpecifier DefaultFontSpecifierCoinReward()
	{
		FontSpecifier result = new FontSpecifier() {
			fontName = "HVDComicSerifPro",
			materialName = "HVDComicSerifPro_Outline_Shadow",
			characterSize = 0.08f,
			fontSize = 24,
			anchor = TextAnchor.MiddleCenter,
			color = new Color(0.9058824f,0.3333333f,0.1019608f)
		};
		
		return result;
	}
}
