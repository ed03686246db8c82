/*
 * Describes one bingo stage as serialized configuration and answers questions about it at run
 * time. Cost, sort order, extra-call cost, daub XP, unlock value and bingo reward quantities are
 * read through getters. Each getter first asks the user controller's local modifier for a value
 * under the key "Stage" plus id and falls back to the stored field. Other helpers work out unlock
 * state, postcard and treasure-map progress, reward tiles, sound and music paths, and how ready
 * the stage's asset bundles are. Caller voice playback runs as a chain of load callbacks that
 * share the activeBall field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StageData
{
	public bool showInEventHud;
	public bool showInEventHudWhenLocked;
	public string eventHudIcon;
	public string eventHudTextLocked;
	public string eventHudTextUnlocked;
	public int id;
	public string eventID;
	public string stageRef;
	public string modeKey;

	/// <summary>
	/// Default music path for stages without a match, and also one of the two options for stages 1
	/// and 5; the caller voice constant below is the default voice tried in every caller fallback.
	/// </summary>
	public const string fallbackMusicTrack = "Assets/Resources/Audio/Music/RoundBG3";
	public const string fallbackCallerVoice = "Audio/Voices/Localized/en/default/default";

	/// <summary>
	/// Count returned by NumberOfExtraCalls whenever extraCallsCost, after modifiers, is above
	/// zero.
	/// </summary>
	public const int numberOfExtraCalls = 3;

	/// <summary>
	/// Backing fields for the modifiable properties below; they hold the configured value, which a
	/// live stage modifier can shadow on every read.
	/// </summary>
	private int _cost;

	private int _sortOrder;

	private int _extraCallsCost;

	private int _baseDaubXpReward;

	private string _unlockValue;

	public string bingoPatterns;

	public string highStakesBingoPatterns;

	public int rewardBingoCoinMultiplier;

	public int postcardsToSpawn;

	public int dailyBonusFromPostcard;

	public int bingosRemainingWarningCount;

	public bool showCardSelectWhileLocked = true;

	public int maxNumberOfCards = 4;

	public bool allowExtraCalls;

	public bool hasLeaderboardRewards;

	public string leaderboard;

	public string achievementID;

	public string name;

	public int postcardRepeatPrize;

	public int totalPostcardPieces;

	public StageStyle style;

	/// <summary>
	/// Keyed by reward type; when empty, migrateNewBingoRewards fills it from legacyBingoRewards
	/// the first time rewards are read.
	/// </summary>
	public Dictionary<BingoRewardType, ContextualGameRewardDataElement> bingoRewards;

	public List<ContextualGameRewardDataElement> legacyBingoRewards;

	public string rewardTileGroup;

	public List<AssetBundleData> bundleDatas = new List<AssetBundleData>();

	// Images
	public string cardBackground1 = "Assets/Bundles/Auto/Sprites/Stages/Themes/ThemeKey/bingoCard1Background.png";
	public string cardBackground2 = "Assets/Bundles/Auto/Sprites/Stages/Themes/ThemeKey/bingoCard2Background.png";
	public string cardOverlay1 = "Assets/Bundles/Auto/Sprites/Stages/Themes/default/bingoCard1Overlay.png";
	public string cardOverlay2 = "Assets/Bundles/Auto/Sprites/Stages/Themes/default/bingoCard2Overlay.png";

	public List<PowerUpLevelData> powerUpLevels;

	public List<PostcardRewardData> postcardRewards;

	public List<MapTierData> mapTiers;

	public int defaultMapSize;

	public string defaultMapRewardGroup;

	public List<string> disabledPowerups;

	public string notificationIconPrefabPath;

	public string collectionGroupName;

	public string collectionMode;

	public string collectionButtonTitle;

	public bool collectionButtonTitleLocalized;

	public string collectionButtonImage;

	public string voicePrefix = "default";

	public List<string> musicTracks = new List<string>();

	public List<string> countdownSounds = new List<string>
	{
		"default/roundBeginsCountdown"
	};

	public List<string> daubSounds = new List<string>();

	public List<string> bingoGoodSounds = new List<string>
	{
		"bingoGood1",
		"bingoGood2"
	};

	public List<string> bingoBadSounds = new List<string>
	{
		"bingoBad1",
		"bingoBad2"
	};

	public List<string> additonalBundles = new List<string>();

	public string botType = "default";

	public string leaderboardCategory;

	public Dictionary<string, string> availablePowerups = new Dictionary<string, string>
	{
		{ "extra_daub", "(x:8)+1" },
		{ "double_daub", "((x:8)+1)*2" }
	};

	public int puzzleRepeatTier = -1;

	public string rulesPrefabPath;

	public Dictionary<int, TopBingoReward> rankRewards = new Dictionary<int, TopBingoReward>();

	public List<string> leaderboardBoards = new List<string>();

	public string leaderboardType = LeaderboardBoard.daily;

	public string thiefAppearSoundsPath;

	public string thiefStealSoundsPath;

	public string thiefExitSoundsPath;

	public List<string> cellCoverSoundPaths = new List<string>();

	public string cellPrefabPath;

	public string cellRevealSoundPath;

	public List<string> daubSelectHitSoundPaths = new List<string>();

	public List<string> daubSelectAnimateSoundPaths = new List<string>();

	public List<string> daubSelectSpecialSoundPaths = new List<string>();

	public List<string> daubSelectMissSoundPaths = new List<string>();

	public List<string> daubSelectLandSoundPaths = new List<string>();

	public string customDauberPrefab;

	public string rewardPrefabPath;

	public string cellCoverHitPrefabPath;

	public string cellCoverMissPrefabPath;

	public float rewardAnimationStartDelay;

	public float rewardAnimationShowDelay;

	public float extraCallCourtesyTime;

	public string genericGameSummaryIcon;

	public string genericGameSummaryName;

	public bool genericGameSummaryNameLocalized;

	public string genericGameSummaryNamePlural;

	public bool genericGameSummaryNamePluralLocalized;

	public string genericGameSummaryParticle;

	public string onBackgroundTextColor;

	public string hiddenObjectRewardGroup;

	/// <summary>
	/// Prefix of every modifier lookup key, so a stage with id 12 is looked up as "Stage12".
	/// </summary>
	public static string ResourceType = "Stage";

	public string unlockType;

	public string lobbyKey;

	public bool unlocksLobby;

	public string powerupCostType = PowerupCostType.powerupCards;

	public int powerupSlotCost = 500;

	public int numberOfAllowablePowerups = 2;

	public int powerupCallInterval = 10;

	public List<string> rulesText = new List<string>();

	public int cost
	{
		get
		{
			return getCost();
		}
		set
		{
			_cost = value;
		}
	}

	/// <summary>
	/// Read-only and only meaningful for level unlocks, since every other unlock type yields 999.
	/// </summary>
	public int unlockLevel
	{
		get
		{
			return getUnlockLevel();
		}
	}

	public int sortOrder
	{
		get
		{
			return getSortOrder();
		}
		set
		{
			_sortOrder = value;
		}
	}

	public int extraCallsCost
	{
		get
		{
			return getExtraCallsCost();
		}
		set
		{
			_extraCallsCost = value;
		}
	}

	public int baseDaubXpReward
	{
		get
		{
			return getBaseDaubXpReward();
		}
		set
		{
			_baseDaubXpReward = value;
		}
	}

	public string unlockValue
	{
		get
		{
			return getUnlockValue();
		}
		set
		{
			_unlockValue = value;
		}
	}

	[Serializable]
	public class LobbyKey
	{
		public const string CommonLobby = "default";
		public const string HighRollerLobby = "high_roller";
	}

	[Serializable]
	public class UnlockType
	{
		public const string Level = "level";
		public const string PostcardStarCount = "postcard_star_count";
		public const string StageUnlocked = "stage_unlocked";
	}

	[Serializable]
	public class CollectionMode
	{
		public const string None = "collection_mode_none";
		public const string Postcard = "collection_mode_postcard";
		public const string Event = "collection_mode_event";
		public const string TreasureTemple = "collection_mode_treasure_temple";
	}

	[Serializable]
	public class PostcardReward
	{
		public const string Bulk = "bulk";
		public const string DailyBonus = "daily_bonus";
		public const string RewardGroup = "reward_group";
	}

	[Serializable]
	public class LeaderboardCategory
	{
		public const string BingoCherryWinnings = "bingo_cherry_winnings";
		public const string TotalCoinWinnings = "total_coin_winnings";
	}

	[Serializable]
	public class LeaderboardBoard
	{
		public const string daily = "daily";
		public const string weekly = "weekly";
		public const string alltime = "alltime";
		public const string collection = "collection_event";
	}

	[Serializable]
	public class PowerupCostType
	{
		public static string dynamicCherries = "dynamic_cherries";
		public static string dynamicCoins = "dynamic_coins";
		public static string staticCoins = "static_coins";
		public static string powerupSlots = "powerup_slots";
		public static string powerupCards = "powerup_cards";
	}

	public enum BingoRewardType
	{
		Coins,
		Cherries,
		Slot_Tokens,
		Count
	}

	public PowerupSlotData powerupSlotData;

	public PowerupCardData powerupCardData;

	public HighStakesStageData highStakesStageData;

	public GoneFishinStageData goneFishinStageData;

	/// <summary>
	/// Any non-null modifier string wins and is parsed with Convert.ToInt32, which throws on
	/// non-numeric text. The same pattern repeats in the sort order, daub XP and extra-call cost
	/// getters, each under its own modifier name.
	/// </summary>
	private int getCost()
	{
		string key = ResourceType + id;
		string stageModifiers = Singleton<BingoPop>.Instance.userController.localModifier.getStageModifiers(key, "cost");
		if (stageModifiers != null)
		{
			return Convert.ToInt32(stageModifiers);
		}
		return _cost;
	}

	private int getSortOrder()
	{
		string key = ResourceType + id;
		string stageModifiers = Singleton<BingoPop>.Instance.userController.localModifier.getStageModifiers(key, "sort_order");
		if (stageModifiers != null)
		{
			return Convert.ToInt32(stageModifiers);
		}
		return _sortOrder;
	}

	private int getBaseDaubXpReward()
	{
		string key = ResourceType + id;
		string stageModifiers = Singleton<BingoPop>.Instance.userController.localModifier.getStageModifiers(key, "reward_daub_xp");
		if (stageModifiers != null)
		{
			return Convert.ToInt32(stageModifiers);
		}
		return _baseDaubXpReward;
	}

	private int getExtraCallsCost()
	{
		string key = ResourceType + id;
		string stageModifiers = Singleton<BingoPop>.Instance.userController.localModifier.getStageModifiers(key, "continue_playing_cash_cost");
		if (stageModifiers != null)
		{
			return Convert.ToInt32(stageModifiers);
		}
		return _extraCallsCost;
	}

	/// <summary>
	/// The modifier is consulted only for level unlocks; for star-count or stage unlocks the stored
	/// value is returned unchanged.
	/// </summary>
	private string getUnlockValue()
	{
		if (unlockType == "level")
		{
			string key = ResourceType + id;
			string stageModifiers = Singleton<BingoPop>.Instance.userController.localModifier.getStageModifiers(key, "unlock_value");
			if (stageModifiers != null)
			{
				return stageModifiers;
			}
		}
		return _unlockValue;
	}

	/// <summary>
	/// Parses the possibly modified unlock value, unlike getTrueUnlockLevel, which parses the
	/// stored one.
	/// </summary>
	private int getUnlockLevel()
	{
		if (unlockType == "level")
		{
			return Convert.ToInt32(getUnlockValue());
		}
		return 999;
	}

	/// <summary>
	/// Postcards show for any non-level unlock, and for level unlocks once the player's level
	/// reaches the unmodified unlock level.
	/// </summary>
	public bool ShouldShowPostcards()
	{
		if (unlockType != "level" || Singleton<BingoPop>.Instance.userController.Level >= getTrueUnlockLevel())
		{
			return true;
		}
		return false;
	}

	public int getTrueUnlockLevel()
	{
		if (unlockType == "level")
		{
			return Convert.ToInt32(_unlockValue);
		}
		return 999;
	}

	/// <summary>
	/// Migrates legacy data first so that the lookup sees it. Slot token rewards are always
	/// answered with null, as are types absent from the dictionary.
	/// </summary>
	public ContextualGameRewardDataElement GetRewards(BingoRewardType type)
	{
		migrateNewBingoRewards();

		if (!bingoRewards.ContainsKey(type))
		{
			return null;
		}
		if (type == BingoRewardType.Slot_Tokens)
		{
			return null;
		}

		ContextualGameRewardDataElement contextualGameRewardDataElement = bingoRewards[type];

		// The modifier overwrites quantity on the shared element itself, so the first override
		// stashes the configured quantity in baseRewardQuantities. Once the modifier disappears,
		// the stash is written back and removed. Example: configured 5 with modifier "8" stores 5
		// and returns 8; a later call with no modifier restores 5.
		string key = ResourceType + id;
		string stageModifiers = Singleton<BingoPop>.Instance.userController.localModifier.getStageModifiers(key, "reward_bingo_" + type.ToString().ToLower());
		if (stageModifiers != null)
		{
			if (!baseRewardQuantities.ContainsKey(type))
			{
				baseRewardQuantities[type] = contextualGameRewardDataElement.quantity;
			}
			contextualGameRewardDataElement.quantity = Convert.ToInt32(stageModifiers);
		}
		else if (baseRewardQuantities.ContainsKey(type))
		{
			contextualGameRewardDataElement.quantity = baseRewardQuantities[type];
			baseRewardQuantities.Remove(type);
		}

		return contextualGameRewardDataElement;
	}

	/// <summary>
	/// Configured quantities of reward elements currently overwritten by a modifier, kept so
	/// GetRewards can restore them.
	/// </summary>
	private Dictionary<BingoRewardType, int> baseRewardQuantities = new Dictionary<BingoRewardType, int>();

	/// <summary>
	/// Picks the postcard reward tier that matches how many postcards are already complete and uses
	/// its piece count. Falls back to totalPostcardPieces when there is no tier or its numPieces is
	/// zero or less.
	/// </summary>
	public int CurrentPostcardPieceCount()
	{
		int completed = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageRef));
		PostcardRewardData currentPostcardRewardForCompletion = GetCurrentPostcardRewardForCompletion(completed);

		int pieceCount = totalPostcardPieces;
		if (currentPostcardRewardForCompletion != null && currentPostcardRewardForCompletion.numPieces > 0)
		{
			pieceCount = currentPostcardRewardForCompletion.numPieces;
		}

		return pieceCount;
	}

	/// <summary>
	/// True when the mode has a hidden object of this type whose chance per card is above zero; the
	/// first such match ends the search.
	/// </summary>
	public bool IsSpecialObject(string itemName)
	{
		foreach (ModeHiddenObjectData hiddenObject in Mode().hiddenObjects)
		{
			if (!(itemName != hiddenObject.type) && hiddenObject.chancePerCard > 0f)
			{
				return true;
			}
		}

		return false;
	}

	public ModeData Mode()
	{
		return Singleton<BingoPop>.Instance.userController.modes.GetModeByKey(modeKey);
	}

	/// <summary>
	/// A stage-level rules prefab path takes precedence over the mode's.
	/// </summary>
	public GameObject RulesScreenPrefab()
	{
		if (!string.IsNullOrEmpty(rulesPrefabPath))
		{
			return Resources.Load<GameObject>(rulesPrefabPath);
		}
		else
		{
			return Mode().RulesScreenPrefab();
		}
	}

	public float CellHeight(int row, int column)
	{
		return (style.CardWidth() / Mode().numberOfRows);
	}

	/// <summary>
	/// Even indexes use the first background and odd ones the second, so cards alternate; the
	/// overlay method below follows the same rule.
	/// </summary>
	public string CardBackground(int cardIndex)
	{
		if (cardIndex % 2 == 0)
		{
			return cardBackground1;
		}
		return cardBackground2;
	}

	public string CardOverlayBackground(int cardIndex)
	{
		if (cardIndex % 2 == 0)
		{
			return cardOverlay1;
		}
		return cardOverlay2;
	}

	/// <summary>
	/// Fills placeholder {0} of the mode's format string with its row count and {1} with its column
	/// count.
	/// </summary>
	public string CardPrefab()
	{
		return string.Format(Mode().cardPrefabFormatString, Mode().numberOfRows, Mode().numberOfColumns);
	}

	/// <summary>
	/// Uses the cost property, so a live cost modifier applies: a cost of 50 and 3 cards give 150.
	/// </summary>
	public int CostForGame(int numberOfCards)
	{
		return cost * numberOfCards;
	}

	public int CherryRewardForBingo()
	{
		migrateNewBingoRewards();

		ContextualGameRewardDataElement rewards = GetRewards(BingoRewardType.Cherries);

		if (rewards != null)
		{
			return rewards.quantity;
		}

		return 0;
	}

	/// <summary>
	/// Runs only while bingoRewards is empty, mapping the legacy items "tokens", "cash" and
	/// "slot_tokens" to Cherries, Coins and Slot_Tokens. Other items are skipped, and each of the
	/// three may appear only once because Add throws on a repeated key.
	/// </summary>
	public void migrateNewBingoRewards()
	{
		if (bingoRewards.Count == 0)
		{
			foreach (ContextualGameRewardDataElement legacyBingoReward in legacyBingoRewards)
			{
				if (legacyBingoReward.item == "tokens")
				{
					bingoRewards.Add(BingoRewardType.Cherries, legacyBingoReward);
				}
				else if (legacyBingoReward.item == "cash")
				{
					bingoRewards.Add(BingoRewardType.Coins, legacyBingoReward);
				}
				else if (legacyBingoReward.item == "slot_tokens")
				{
					bingoRewards.Add(BingoRewardType.Slot_Tokens, legacyBingoReward);
				}
			}
		}
	}

	/// <summary>
	/// Level unlocks compare the inventory level against the possibly modified unlock value.
	/// Star-count unlocks compare the postcard stars earned in this stage's lobby. Stage unlocks
	/// defer to the named stage's own check and count as locked if that stage isn't found.
	/// </summary>
	public bool IsStageUnlocked()
	{
		if (unlockType == "level")
		{
			return Singleton<BingoPop>.Instance.userController.Inventory.Level >= Convert.ToInt32(unlockValue);
		}
		if (unlockType == "postcard_star_count")
		{
			int postcardStarCountForLobbyKey = Singleton<BingoPop>.Instance.userController.stages.GetPostcardStarCountForLobbyKey(lobbyKey);
			return postcardStarCountForLobbyKey >= Convert.ToInt32(unlockValue);
		}
		if (unlockType == "stage_unlocked")
		{
			StageData stageByKey = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(unlockValue);
			if (stageByKey != null)
			{
				return stageByKey.IsStageUnlocked();
			}
			return false;
		}
		// Any other unlock type, null included, is logged and treated as locked.
		VelrilixDebug.LogError("Warning: invalid unlockType of " + unlockType + " on " + stageRef);
		return false;
	}

	/// <summary>
	/// Searches the reward tile group, as adjusted for this stage by the stages controller, and
	/// wraps the first reward whose item name matches; returns null when none does.
	/// </summary>
	public ContextualGameRewardData RewardTileForItem(string item)
	{
		RewardGroupData modifiedStageRewardGroup = Singleton<BingoPop>.Instance.userController.stages.GetModifiedStageRewardGroup(this, rewardTileGroup);
		foreach (RewardData reward in modifiedStageRewardGroup.Rewards)
		{
			if (item == reward.ItemName)
			{
				return ContextualGameRewardData.BuildAContextualGameRewardData(this, reward, RewardConstants.Context.RewardTile, "inventory");
			}
		}
		return null;
	}

	public SlotMachineData SlotMachineInfo()
	{
		return Singleton<BingoPop>.Instance.userController.slotMachines.GetSlotMachineDataForStage(id);
	}

	/// <summary>
	/// The column comes from the mode's number ranges, and the title shown with the ball is that
	/// column's title; the label is the number as text.
	/// </summary>
	public BallData GetBallData(int number)
	{
		int column = Mode().ColumnForNumber(number);
		return new BallData
		{
			number = number,
			column = column,
			title = Mode().TitleForColumn(column),
			label = string.Format("{0}", number)
		};
	}

	public DauberStyle GetDauberStyle()
	{
		return Singleton<BingoPop>.Instance.userController.GetDauberStyle();
	}

	/// <summary>
	/// Tiers without a configured entry get a synthesized one with defaultMapSize pieces, so
	/// callers never receive null.
	/// </summary>
	public MapTierData GetMapTierData(int tier)
	{
		foreach (MapTierData mapTier in mapTiers)
		{
			if (mapTier.tier == tier)
			{
				return mapTier;
			}
		}

		return new MapTierData
		{
			tier = tier,
			numPieces = defaultMapSize
		};
	}

	/// <summary>
	/// A configured tier with a reward name grants that item once. A configured tier without one,
	/// or a tier missing from mapTiers, draws a random reward from defaultMapRewardGroup. The
	/// dictionary stays empty if the draw returns null.
	/// </summary>
	public Dictionary<string, int> GetMapRewardTransaction(int tier)
	{
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		RewardGroupData rewardGroup = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(defaultMapRewardGroup);
		foreach (MapTierData mapTier in mapTiers)
		{
			if (mapTier.tier == tier)
			{
				if (string.IsNullOrEmpty(mapTier.rewardName))
				{
					RewardData randomReward = rewardGroup.GetRandomReward();
					if (randomReward != null)
					{
						dictionary.Add(randomReward.ItemName, randomReward.GetQuantity());
					}
				}
				else
				{
					dictionary.Add(mapTier.rewardName, 1);
				}
				return dictionary;
			}
		}

		RewardData randomReward2 = rewardGroup.GetRandomReward();
		if (randomReward2 != null)
		{
			dictionary.Add(randomReward2.ItemName, randomReward2.GetQuantity());
		}
		return dictionary;
	}

	/// <summary>
	/// Counts the pieces still to collect on the current map: the sum of piece counts for every
	/// tier from 0 through the completed count, minus the merged pieces. Example: 1 map complete,
	/// tiers of 4 and 6 pieces and 7 merged give 10 − 7 = 3.
	/// </summary>
	public int GetCurrentMapProgress()
	{
		int completed = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Complete(stageRef));
		int merged = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.TreasureMap.Merged(stageRef));
		int totalPieces = 0;
		for (int i = 0; i <= completed; i++)
		{
			MapTierData mapTierData = GetMapTierData(i);
			totalPieces += mapTierData.numPieces;
		}
		return totalPieces - merged;
	}

	/// <summary>
	/// Order of preference: a random stage daub sound, then the player's chosen daub sound unless
	/// its path contains "/Default", then a random asset from the default daubers folder.
	/// </summary>
	public string GetDaubSound()
	{
		if (daubSounds.Count > 0)
		{
			return "Audio/Game/Daubers/" + daubSounds[UnityEngine.Random.Range(0, daubSounds.Count)];
		}
		string daubSoundPath = Singleton<BingoPop>.Instance.userController.GetDaubSoundPath();
		if (daubSoundPath != null && !daubSoundPath.Contains("/Default"))
		{
			return daubSoundPath;
		}
		List<string> assetPathsMatching = ResourceHelper.GetAssetPathsMatching("Audio/Game/Daubers/Default/");
		return assetPathsMatching[UnityEngine.Random.Range(0, assetPathsMatching.Count)];
	}

	public string GetDaubTransformSoundPath()
	{
		// Only high-stakes stages carry transform sounds; other stages get an empty string.
		if (highStakesStageData != null && highStakesStageData.daubTransformSounds.Count > 0)
		{
			return highStakesStageData.daubTransformSounds[UnityEngine.Random.Range(0, highStakesStageData.daubTransformSounds.Count)];
		}
		return string.Empty;
	}

	public string GetCountDownSoundPath()
	{
		return "Audio/Game/Countdown/" + countdownSounds[UnityEngine.Random.Range(0, countdownSounds.Count)];
	}

	public string GetRoundStartSound()
	{
		return "Audio/Game/Stages/Themes/" + Singleton<BingoPop>.Instance.gameController.stageKey + "/onEnterGame";
	}

	public string GetGoodBingoSoundPath(int cardIndex)
	{
		return "Audio/Game/BingoGood/" + bingoGoodSounds[UnityEngine.Random.Range(0, bingoGoodSounds.Count)];
	}

	public string GetBadBingoSoundPath(int cardIndex)
	{
		return "Audio/Game/BingoBad/" + bingoBadSounds[UnityEngine.Random.Range(0, bingoBadSounds.Count)];
	}

	/// <summary>
	/// Builds the path from voicePrefix twice, once as the folder and once as the file stem, for
	/// example "Audio/Voices/Localized/en/default/default".
	/// </summary>
	public string VoicePrefix(BallData ball = null)
	{
		return "Audio/Voices/Localized/en/" + voicePrefix + "/" + voicePrefix;
	}

	public float VoiceFlavourProbability(BallData ball = null)
	{
		return 0.05f;
	}

	/// <summary>
	/// Ball being called, kept for the load callbacks because they receive only the outcome and the
	/// clip; each new call replaces it.
	/// </summary>
	private BallData activeBall;

	/// <summary>
	/// Starts a four-step fallback chain: the culture-specific stage voice, then the
	/// culture-specific default voice, then the stage voice without culture, then a synchronous
	/// load of the default voice. Each step runs only if the one before it failed. File names are
	/// the prefix, a dash, the column title and the number.
	/// </summary>
	public void PlayCallerSoundForBall(BallData ball)
	{
		activeBall = ball;
		string voicePathPrefix = VoicePrefix(ball);
		string fileName = string.Format("{0}-{1}{2}.mp3", voicePathPrefix, ball.title, ball.number);
		string path = Singleton<BingoPop>.Instance.localizationManager.BuildPathWithCulture(fileName, "caller");
		ResourceHelper.LoadAudioClip(path, OnLocalizedCallSoundLoaded);
	}

	private void OnLocalizedCallSoundLoaded(bool success, AudioClip clip)
	{
		if (success)
		{
			PlayBingoCallerSound(success, clip);
		}
		else
		{
			string path = string.Format("{0}-{1}{2}", fallbackCallerVoice, activeBall.title, activeBall.number);
			string localizedFallbackPath = Singleton<BingoPop>.Instance.localizationManager.BuildPathWithCulture(path, "caller");
			ResourceHelper.LoadAudioClip(localizedFallbackPath, OnLocalizedFallbackSoundLoaded);
		}
	}

	/// <summary>
	/// Third step: the unlocalized stage voice, loaded asynchronously.
	/// </summary>
	private void OnLocalizedFallbackSoundLoaded(bool success, AudioClip clip)
	{
		if (success)
		{
			PlayBingoCallerSound(success, clip);
		}
		else
		{
			string voicePathPrefix = VoicePrefix(activeBall);
			string fileName = string.Format("{0}-{1}{2}.mp3", voicePathPrefix, activeBall.title, activeBall.number);
			ResourceHelper.LoadAudioClip(fileName, OnCallSoundLoaded);
		}
	}

	/// <summary>
	/// Last step: loads the default voice directly from Resources and only logs a warning if that
	/// clip is missing too.
	/// </summary>
	private void OnCallSoundLoaded(bool success, AudioClip clip)
	{
		if (success)
		{
			PlayBingoCallerSound(success, clip);
			return;
		}
		string path = string.Format("{0}-{1}{2}", fallbackCallerVoice, activeBall.title, activeBall.number);
		AudioClip audioClip = Resources.Load<AudioClip>(path);
		if (audioClip != null)
		{
			PlayBingoCallerSound(true, audioClip);
		}
		else
		{
			VelrilixDebug.LogWarning("PlayCallerSoundForBall: AudioClip not found!");
		}
	}

	/// <summary>
	/// Uses the same four-way preference as the ball calls, but checks each candidate for existence
	/// first, so only one load is started.
	/// </summary>
	public void PlayTenBingosLeftSound()
	{
		string voicePathPrefix = VoicePrefix();
		string voicePath = string.Format("{0}-tenBingosLeft", voicePathPrefix);
		string path = string.Format("{0}-tenBingosLeft", fallbackCallerVoice);
		string localizedVoicePath = Singleton<BingoPop>.Instance.localizationManager.BuildPathWithCulture(voicePath, "caller");
		if (ResourceHelper.Exists<AudioClip>(localizedVoicePath))
		{
			ResourceHelper.LoadAudioClip(localizedVoicePath, PlayBingoCallerSound);
		}
		else
		{
			string localizedFallbackPath = Singleton<BingoPop>.Instance.localizationManager.BuildPathWithCulture(path, "caller");
			if (ResourceHelper.Exists<AudioClip>(localizedFallbackPath))
			{
				ResourceHelper.LoadAudioClip(localizedFallbackPath, PlayBingoCallerSound);
			}
			else
			{
				// With no culture-specific clip, the unlocalized stage voice is tried before the
				// unlocalized default voice.
				if (ResourceHelper.Exists<AudioClip>(voicePath))
				{
					ResourceHelper.LoadAudioClip(voicePath, PlayBingoCallerSound);
				}
				else if (ResourceHelper.Exists<AudioClip>(path))
				{
					ResourceHelper.LoadAudioClip(path, PlayBingoCallerSound);
				}
				else
				{
					VelrilixDebug.LogWarning("PlayTenBingosLeftSound: AudioClip not found!");
				}
			}
		}
	}

	/// <summary>
	/// Shared callback for every caller clip; failed loads are ignored, and successful ones play
	/// under the "bingo_caller" key.
	/// </summary>
	private void PlayBingoCallerSound(bool success, AudioClip clip)
	{
		if (success)
		{
			Singleton<BingoPop>.Instance.audioManager.PlaySound(clip, "bingo_caller");
		}
	}

	/// <summary>
	/// Explicit musicTracks win, with their extensions removed. Otherwise stages 1 to 6 are paired
	/// onto two tracks each, and any other stage gets the fallback track.
	/// </summary>
	public string GetBackgroundMusicPath()
	{
		// Range(0, 100) yields 0 to 99, so this is true for 51 through 99, 49 times in 100; it is
		// drawn even when musicTracks decides the result.
		bool useFirstTrack = UnityEngine.Random.Range(0, 100) > 50;
		if (musicTracks.Count > 0)
		{
			return "Assets/Resources/Audio/Music/" + FileHelper.RemoveExtension(musicTracks[UnityEngine.Random.Range(0, musicTracks.Count)]);
		}
		if (stageRef == "stage1" || stageRef == "stage5")
		{
			if (useFirstTrack)
			{
				return fallbackMusicTrack;
			}
			return "Assets/Resources/Audio/Music/RoundBG4";
		}
		if (stageRef == "stage2" || stageRef == "stage6")
		{
			if (useFirstTrack)
			{
				return "Assets/Resources/Audio/Music/RoundBG2";
			}
			return "Assets/Resources/Audio/Music/RoundBG5";
		}
		if (stageRef == "stage3" || stageRef == "stage4")
		{
			if (useFirstTrack)
			{
				return "Assets/Resources/Audio/Music/RoundBG1";
			}
			return "Assets/Resources/Audio/Music/RoundBG6";
		}
		return fallbackMusicTrack;
	}

	/// <summary>
	/// Sums the piece counts of the tiers below completionIndex, stopping at the end of
	/// postcardRewards. Example: tiers of 3, 5 and 8 pieces give 8 for index 2 and 16 for index 10.
	/// </summary>
	public int GetTotalPieceCountAtTier(int completionIndex)
	{
		int totalPieces = 0;
		for (int i = 0; i < completionIndex && i < postcardRewards.Count; i++)
		{
			PostcardRewardData currentPostcardRewardForCompletion = GetCurrentPostcardRewardForCompletion(i);
			totalPieces += currentPostcardRewardForCompletion.numPieces;
		}
		return totalPieces;
	}

	/// <summary>
	/// Indexes past the configured list return the first tier flagged unlimited, or null if there
	/// is none.
	/// </summary>
	public PostcardRewardData GetCurrentPostcardRewardForCompletion(int completionIndex)
	{
		if (completionIndex > postcardRewards.Count - 1)
		{
			PostcardRewardData result = null;
			foreach (PostcardRewardData postcardReward in postcardRewards)
			{
				if (postcardReward.unlimited)
				{
					result = postcardReward;
					break;
				}
			}
			return result;
		}
		return postcardRewards[completionIndex];
	}

	public int NumberOfExtraCalls()
	{
		if (extraCallsCost > 0)
		{
			return numberOfExtraCalls;
		}
		return 0;
	}

	public string ExtraCallsTopBarIcon()
	{
		return "Sprites/Icons/TopBar/iconTopBar3More";
	}

	/// <summary>
	/// A stage without a stageRef needs no bundle and counts as ready.
	/// </summary>
	public bool IsPackageReady()
	{
		if (string.IsNullOrEmpty(stageRef))
		{
			return true;
		}
		return Singleton<BingoPop>.Instance.assetController.IsBundleDownloaded(stageRef);
	}

	public GameObject NotificationIconPrefab()
	{
		return Resources.Load<GameObject>(notificationIconPrefabPath);
	}

	/// <summary>
	/// Logs and returns false at the first null entry; an empty list counts as valid.
	/// </summary>
	public bool AreAllBundleDatasValid()
	{
		foreach (AssetBundleData bundleData in bundleDatas)
		{
			if (bundleData == null)
			{
				VelrilixDebug.LogError("Invalid stage bundle for stage " + stageRef);
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Stops at the first bundle the asset controller hasn't downloaded; an empty list counts as
	/// downloaded.
	/// </summary>
	public bool AreAllBundleDatasDownloaded()
	{
		foreach (AssetBundleData bundleData in bundleDatas)
		{
			if (!Singleton<BingoPop>.Instance.assetController.IsBundleDownloaded(bundleData))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Folds the bundle states into one. A null entry gives Error, and Error or None returns at
	/// once. Downloading or queued states replace the running result, with the last one seen
	/// winning. Otherwise, including for an empty list, the result is Downloaded.
	/// </summary>
	public AssetBundleData.Status GetAggregateBundleDatasStatus()
	{
		AssetBundleData.Status result = AssetBundleData.Status.Downloaded;

		foreach (AssetBundleData bundleData in bundleDatas)
		{
			if (bundleData == null)
			{
				return AssetBundleData.Status.Error;
			}

			//this is more important, override
			if (
				bundleData.status == AssetBundleData.Status.DownloadingFromServer ||
				bundleData.status == AssetBundleData.Status.DownloadingFromStreamingAssets ||
				bundleData.status == AssetBundleData.Status.Queued)
			{
				result = bundleData.status;
			}
			else if (bundleData.status == AssetBundleData.Status.Error || bundleData.status == AssetBundleData.Status.None)
			{
				return bundleData.status;
			}
		}

		return result;
	}

	/// <summary>
	/// Averages downloadProgress over the non-null bundles; a null or empty list reports 1, meaning
	/// fully done.
	/// </summary>
	public float GetBundleDatasProgress()
	{
		if (bundleDatas == null || bundleDatas.Count <= 0)
		{
			return 1f;
		}

		float bundleCount = 0f;
		float totalProgress = 0f;
		foreach (AssetBundleData bundleData in bundleDatas)
		{
			if (bundleData != null)
			{
				bundleCount += 1f;
				totalProgress += bundleData.downloadProgress;
			}
		}
		return totalProgress / bundleCount;
	}
}
