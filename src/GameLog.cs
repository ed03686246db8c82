// The game's own: what a round records for its summary and analytics; each Log* call sends one event to the analytics logger.
using System.Collections.Generic;

/// <summary>
/// Holds one round's analytics state. The game fills the fields as the round runs, and each Log
/// method reads the fields it needs at the moment it is called, so a value set after a Log call
/// never reaches that event. Every event starts from Create, so the stage fields come before the
/// event's own data.
/// </summary>
public class GameLog
{
	/// <summary>
	/// Passed to AnalyticsLogger.Create as the category of every event this class builds.
	/// </summary>
	private const string Category = "game";

	/// <summary>
	/// Daubs, bad bingos and power-ups used in the round.
	/// </summary>
	public class DaubLog
	{
		public int PowerupsActivated;
		public int MissedDaubs;
		public int BadBingos;
	}

	/// <summary>
	/// The rewards of the latest bonus tiles the player got.
	/// </summary>
	public class RewardsLog
	{
		public int EarnedXp;
		public int EarnedCash;
		public int EarnedTokens;
		public int PuzzlePiece;
	}

	/// <summary>
	/// The round's totals, sent with the game summary.
	/// </summary>
	public class SummaryLog
	{
		public float RoundDuration;
		public int CardsBingoed;
		public bool ThreeMoreCalls;
		public int ExtraCallBingos;
		public int EarnedTokensBingo;
		public int EarnedTokensTiles;
		public int EarnedTokensMedals;
		public int EarnedTokensTotal;
		public int EarnedSlotTokens;
		public int EarnedCash;
		public int EarnedCashBingo;
		public int EarnedCashMedals;
		public int EarnedCashFromHiddenObjects;
		public int EarnedCashTotal;
		public int EarnedXp;
		public int EarnedHiddenItems;
		public int PostcardPiecesDaubed;
	}

	/// <summary>
	/// The power-ups chosen for the round, by slot.
	/// </summary>
	public class PowerupsGeneralLog
	{
		/// <summary>
		/// Sorted by slot, so AddPowerups writes the power_up keys in ascending slot order whatever
		/// order the slots were filled in.
		/// </summary>
		public SortedDictionary<int, string> powerups = new SortedDictionary<int, string>();

		public void AddPowerup(int slot, string powerup)
		{
			// Assigning through the indexer, rather than calling Add, means a second power-up for
			// the same slot replaces the first instead of throwing.
			powerups[slot] = powerup;
		}
	}

	/// <summary>
	/// The high-stakes bet of the round.
	/// </summary>
	public class HighStakesBetsGeneralLog
	{
		public int BetPerCard;
		public int PostcardsPerCard;
	}

	/// <summary>
	/// The bingos of a high-stakes round, by kind (bingo, double, triple, mega).
	/// </summary>
	public class HighStakesGameSummaryLog
	{
		/// <summary>
		/// Holds one count per context. A context that never had a bingo has no entry at all,
		/// rather than an entry of zero.
		/// </summary>
		public Dictionary<RewardConstants.Context, int> bingos = new Dictionary<RewardConstants.Context, int>();

		public void AddBingo(RewardConstants.Context context)
		{
			// TryGetValue leaves count at 0 for a context not yet seen, so the first bingo of a
			// context stores 1 and the second stores 2.
			int count;
			bingos.TryGetValue(context, out count);
			bingos[context] = count + 1;
		}
	}

	/// <summary>
	/// What a gone-fishing round caught.
	/// </summary>
	public class GoneFishingGameSummaryLog
	{
		public string collection;
		public int fishCaught;
		public int starsEarned;
		public int coinsFromFish;
		public string baitType;
	}

	/// <summary>
	/// The map pieces a pirates round found.
	/// </summary>
	public class PiratesGameSummaryLog
	{
		public int mapPieces;
	}

	/// <summary>
	/// These stage fields go into every event through fillStagePersistentData. NumberOfPlayers,
	/// FromGameSummary and WaitTime go only into the start events.
	/// </summary>
	public string StageName;
	public int StageId;
	public string StageType;
	public int GameId;
	public string GameState;
	public int NumberOfCards;
	public int NumberOfPlayers;
	public int cardCost;
	public int SpentTokens;
	public bool TutorialGame;
	public bool FromGameSummary;
	public int WaitTime;

	/// <summary>
	/// Read as they stand when LogGoodBingo, LogGameEnd or LogGameSummary is called. Nothing here
	/// resets them between events.
	/// </summary>
	public int NumberOfBingos;
	public float TimeToBingo;
	public int EarnedBingoTokens;
	public int NumberOfDaubs;
	public int TotalCalled;
	public bool EndedByPlayer;
	public bool firstPlace;
	public bool secondPlace;
	public bool thirdPlace;

	public string LevelUpLevel;
	public int levelUpRewardTokens;
	public int levelUpRewardCoins;

	/// <summary>
	/// These three logs exist from construction, so the Log methods read them without null checks.
	/// The mode logs below start null, and their fields are sent only once the game has set them.
	/// </summary>
	public DaubLog daubLog = new DaubLog();
	public RewardsLog rewards = new RewardsLog();
	public SummaryLog summaryLog = new SummaryLog();
	/// <summary>
	/// While this is null, AddPowerups adds nothing to an event, including no powerup_count.
	/// </summary>
	public PowerupsGeneralLog powerupsGeneralLog;
	/// <summary>
	/// While this is null, AddBets adds nothing, so bet_per_card and postcard_per_card are sent
	/// together or not at all.
	/// </summary>
	public HighStakesBetsGeneralLog highStakesBetsGeneraLog;
	public HighStakesGameSummaryLog highStakesGameSummaryLog;
	public GoneFishingGameSummaryLog goneFishingGameSummaryLog;
	public PiratesGameSummaryLog piratesGameSummaryLog;

	public void setStageType(string modeKey)
	{
		StageType = modeKey;
	}

	/// <summary>
	/// Adds what every event of this stage's round carries: the stage, the game and the cards played.
	/// </summary>
	public void fillStagePersistentData(AnalyticsEventLog log)
	{
		log.EventData("stage", StageName);
		log.EventData("stage_id", StageId);
		log.EventData("stage_type", StageType);
		log.EventData("game_id", GameId);
		log.EventData("game_state", GameState);
		log.EventData("number_of_cards", NumberOfCards);
		log.EventData("card_cost", cardCost);
		log.EventData("spent_tokens", SpentTokens);
		log.EventData("tutorial_game", TutorialGame);
	}

	private AnalyticsEventLog Create(string eventName)
	{
		// Build the event first and then stamp it with the stage fields. Every Log method adds its
		// own data on top of these.
		AnalyticsEventLog log = AnalyticsLogger.Create(Category, eventName);
		fillStagePersistentData(log);
		return log;
	}

	private void AddPowerups(AnalyticsEventLog log)
	{
		if (powerupsGeneralLog == null)
		{
			return;
		}
		foreach (KeyValuePair<int, string> powerup in powerupsGeneralLog.powerups)
		{
			// Slots are zero-based and the keys are one-based. For example, slots {0: "a", 2: "b"}
			// give power_up1 = "a" and power_up3 = "b".
			log.EventData("power_up" + (powerup.Key + 1), powerup.Value);
		}
		// This counts the entries, not the highest slot, so the example above sends powerup_count
		// 2.
		log.EventData("powerup_count", powerupsGeneralLog.powerups.Count);
	}

	private void AddBets(AnalyticsEventLog log)
	{
		if (highStakesBetsGeneraLog == null)
		{
			return;
		}
		log.EventData("bet_per_card", highStakesBetsGeneraLog.BetPerCard);
		log.EventData("postcards_per_card", highStakesBetsGeneraLog.PostcardsPerCard);
	}

	public void LogGameStart()
	{
		AnalyticsEventLog log = Create("game_start");
		// Only the ordinary start event carries wait_time. The high-stakes start sends the bet
		// instead.
		log.EventData("number_of_players", NumberOfPlayers);
		log.EventData("from_game_summary", FromGameSummary);
		log.EventData("wait_time", WaitTime);
		AddPowerups(log);
		log.Send();
	}

	public void LogHighStakesGameStart()
	{
		AnalyticsEventLog log = Create("high_stakes_game_start");
		log.EventData("number_of_players", NumberOfPlayers);
		log.EventData("from_game_summary", FromGameSummary);
		// The bet fields are added before the power-up fields.
		AddBets(log);
		AddPowerups(log);
		log.Send();
	}

	public void LogSwitchToOffline()
	{
		// This event carries only the stage fields that Create adds.
		Create("switch_to_offline").Send();
	}

	public void LogGoodBingo(bool instantBingo)
	{
		AnalyticsEventLog log = Create("good_bingo");
		log.EventData("instant_bingo", instantBingo);
		// These are the round's running totals as they stand when the bingo is logged, not the
		// values for this single bingo.
		log.EventData("number_of_bingos", NumberOfBingos);
		log.EventData("time_to_bingo", TimeToBingo);
		log.EventData("earned_tokens_bingo", EarnedBingoTokens);
		log.EventData("number_of_daubs", NumberOfDaubs);
		log.EventData("total_called", TotalCalled);
		log.Send();
	}

	public void LogBadBingo()
	{
		AnalyticsEventLog log = Create("bad_bingo");
		// The running count of bad bingos from daubLog, which this class never increments itself.
		log.EventData("bad_bingos", daubLog.BadBingos);
		log.Send();
	}

	public void LogGameBonusRewards()
	{
		AnalyticsEventLog log = Create("game_bonus_rewards");
		log.EventData("earned_xp", rewards.EarnedXp);
		log.EventData("earned_cash", rewards.EarnedCash);
		log.EventData("earned_tokens", rewards.EarnedTokens);
		log.EventData("puzzle_piece", rewards.PuzzlePiece);
		log.Send();
	}

	public void LogGameLevelUp()
	{
		AnalyticsEventLog log = Create("game_level_up");
		log.EventData("level", LevelUpLevel);
		log.EventData("reward_tokens", levelUpRewardTokens);
		log.EventData("reward_coins", levelUpRewardCoins);
		log.Send();
	}

	public void LogGameEnd()
	{
		AnalyticsEventLog log = Create("game_end");
		log.EventData("round_duration", summaryLog.RoundDuration);
		log.EventData("total_called", TotalCalled);
		log.EventData("ended_by_player", EndedByPlayer);
		log.EventData("cards_bingoed", summaryLog.CardsBingoed);
		log.EventData("number_of_bingos", NumberOfBingos);
		log.EventData("missed_daubs", daubLog.MissedDaubs);
		log.EventData("bad_bingos", daubLog.BadBingos);
		log.EventData("powerups_activated", daubLog.PowerupsActivated);
		log.Send();
	}

	public void LogShowExtraCalls(int cost)
	{
		// The three extra-call events share LogExtraCalls and differ only in the event name. Each
		// sends the cost it is given.
		LogExtraCalls("extra_calls_show", cost);
	}

	public void LogActivateExtraCalls(int cost)
	{
		LogExtraCalls("extra_calls_activate", cost);
	}

	public void LogSkipExtraCalls(int cost)
	{
		LogExtraCalls("extra_calls_skip", cost);
	}

	private void LogExtraCalls(string eventName, int cost)
	{
		AnalyticsEventLog log = Create(eventName);
		log.EventData("cost", cost);
		log.Send();
	}

	public void LogExtraCallsImpulse()
	{
		Create("extra_calls_impulse").Send();
	}

	public void LogThreeMoreCallsEnd()
	{
		AnalyticsEventLog log = Create("extra_calls_end");
		// Reads ExtraCallBingos from summaryLog, the same value LogGameSummary later sends.
		log.EventData("extra_call_bingos", summaryLog.ExtraCallBingos);
		log.Send();
	}

	public void LogSlotMachineOpen()
	{
		Create("slot_machine_open").Send();
	}

	public void LogHighStakesSpendMoreViewUpdateBetButton(int betPerCardChange, bool updatedBet)
	{
		AnalyticsEventLog log = Create("high_stakes_spend_more");
		log.EventData("updated_bet", updatedBet);
		// Sends the change requested together with the bet as it now stands in
		// highStakesBetsGeneraLog.
		log.EventData("bet_per_card_change", betPerCardChange);
		AddBets(log);
		log.Send();
	}

	public void IncrementBingosForGameSummaryLog(RewardConstants.Context context)
	{
		// A bingo counts only when the high-stakes summary log has been set. Otherwise this call
		// records nothing.
		if (highStakesGameSummaryLog != null)
		{
			highStakesGameSummaryLog.AddBingo(context);
		}
	}

	public void RecordGoneFishingRewards(string collection, int fishCaught, int starsEarned, int coinsFromFish, string baitType)
	{
		// Created on first use, so a round that never calls this sends no fishing fields. A later
		// call overwrites every field rather than adding to it.
		if (goneFishingGameSummaryLog == null)
		{
			goneFishingGameSummaryLog = new GoneFishingGameSummaryLog();
		}
		goneFishingGameSummaryLog.collection = collection;
		goneFishingGameSummaryLog.fishCaught = fishCaught;
		goneFishingGameSummaryLog.starsEarned = starsEarned;
		goneFishingGameSummaryLog.coinsFromFish = coinsFromFish;
		goneFishingGameSummaryLog.baitType = baitType;
	}

	/// <summary>
	/// Sends the round's summary: a solitaire round's earnings when its data is given, else the bingo round's totals.
	/// </summary>
	public void LogGameSummary(KlondikeGameData solitaireData)
	{
		AnalyticsEventLog log = Create("game_round_summary");
		// Bets and power-ups are added before the branch, so solitaire and bingo summaries both
		// carry them.
		AddBets(log);
		AddPowerups(log);

		// A solitaire summary is sent here and returns early. None of the bingo totals, placings
		// or mode logs below are added to it.
		if (solitaireData != null)
		{
			log.EventData("cards_on_foundation", solitaireData.totalCardsOnFoundation);
			log.EventData("earned_tokens_cards", solitaireData.earnedTokensFromCards);
			log.EventData("earned_tokens_tiles", solitaireData.earnedTokensFromRewardTiles);
			log.EventData("earned_tokens_total", solitaireData.earnedToken.value);
			log.EventData("earned_xp", solitaireData.earnedXP.value);
			log.EventData("earned_puzzles", solitaireData.earnedPuzzles.value);
			// Sends how many collectibles were collected, not which ones.
			log.EventData("collectibles", solitaireData.collectedCollectibles.Count);
			log.EventData("powerups_claimed", solitaireData.totalPowerupsClaimed);
			log.Send();
			return;
		}

		log.EventData("round_duration", summaryLog.RoundDuration);
		log.EventData("cards_bingoed", summaryLog.CardsBingoed);
		log.EventData("three_more_calls", summaryLog.ThreeMoreCalls);
		log.EventData("extra_call_bingos", summaryLog.ExtraCallBingos);
		log.EventData("earned_tokens_bingo", summaryLog.EarnedTokensBingo);
		log.EventData("earned_tokens_tiles", summaryLog.EarnedTokensTiles);
		log.EventData("earned_tokens_medals", summaryLog.EarnedTokensMedals);
		log.EventData("earned_tokens_total", summaryLog.EarnedTokensTotal);
		log.EventData("earned_slot_tokens", summaryLog.EarnedSlotTokens);
		log.EventData("earned_cash", summaryLog.EarnedCash);
		log.EventData("earned_cash_bingo", summaryLog.EarnedCashBingo);
		log.EventData("earned_cash_medals", summaryLog.EarnedCashMedals);
		log.EventData("earned_cash_hidden_objects", summaryLog.EarnedCashFromHiddenObjects);
		log.EventData("earned_cash_total", summaryLog.EarnedCashTotal);
		log.EventData("earned_xp", summaryLog.EarnedXp);
		log.EventData("earned_hidden_items", summaryLog.EarnedHiddenItems);
		log.EventData("postcard_pieces_daubed", summaryLog.PostcardPiecesDaubed);
		log.EventData("first_place", firstPlace);
		log.EventData("second_place", secondPlace);
		log.EventData("third_place", thirdPlace);

		if (highStakesGameSummaryLog != null)
		{
			foreach (KeyValuePair<RewardConstants.Context, int> bingo in highStakesGameSummaryLog.bingos)
			{
				// The key is the context's enum name from ToString. Each context that had a bingo
				// becomes its own field holding its count.
				log.EventData(bingo.Key.ToString(), bingo.Value);
			}
		}
		// Any of the mode logs that has been set adds its fields to the same summary event.
		if (goneFishingGameSummaryLog != null)
		{
			log.EventData("collection", goneFishingGameSummaryLog.collection);
			log.EventData("fish_caught", goneFishingGameSummaryLog.fishCaught);
			log.EventData("stars_earned", goneFishingGameSummaryLog.starsEarned);
			log.EventData("coins_from_fish", goneFishingGameSummaryLog.coinsFromFish);
			log.EventData("bait_type", goneFishingGameSummaryLog.baitType);
		}
		if (piratesGameSummaryLog != null)
		{
			log.EventData("map_pieces", piratesGameSummaryLog.mapPieces);
		}
		log.Send();
	}
}
