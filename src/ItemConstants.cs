/*
 * Shared string keys and sentinel numbers for inventory, catalogue types, categories and traits.
 * It also holds builders that compose per-stage and per-group inventory keys from a prefix or
 * suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemConstants {
	/// <summary>
	/// InventoryItem returns this for absent or unparseable ExpiresAt and ActivatedAt values.
	/// </summary>
	public static readonly double DateUnset = -1.0;

	/// <summary>
	/// InitialServerInventoryVersion and BadInventoryVersion hold the same value, -1.
	/// </summary>
	public const int InitialServerInventoryVersion = -1;
	public const int InitialClientInventoryVersion = 1;
	public const int BadInventoryVersion = -1;

	//Inventory key
	public const string Cherries = "tokens";
	/// <summary>
	/// Aliases resolve to the same keys: Cherries and Tokens are both "tokens", and Coins and Cash
	/// are both "cash", matching the switch cases in InventoryHelper.
	/// </summary>
	public const string Tokens = "tokens";
	public const string Coins = "cash";
	public const string Cash = "cash";
	public const string Xp = "xp";
	
	//Slot tokens between 2.21.1 -> 2.21.3
	public const string SlotTokens = "slot_tokens";
	
	//Quests 
	public const string CompletedGame = "played_game";
	public const string DiamondFinder = "diamond_finder";
	
	//Inventory key && Coerce api
	public const string BingoScratcherFree = "bingo_scratcher_free";
	
	//Inventory key
	public const string BingoScratcher = "bingo_scratcher";
	
	//For daily bonuses
	public const string DailyBonusMetadata = "daily_bonus";
	
	
	//For in-app purchases
	public const string PurchaseCredit = "purchase_credit";
	public const string PurchaseCreditMax = "purchase_credit_max";
	public const string PurchaseMetaData = "purchase_meta_data";
	public const string ClaimedPurchases = "claimed_purchases";
	public const string AddPendingCreditReturn = "add_pending_credit_return";
	public const string RemovePendingCreditReturn = "remove_pending_credit_return";

	//Current version for inventory defaults. This is an invitationto 
	//the developer to update the defaults when required.
	public const int InventoryDefaultsVersion = 1;
	

	public class PowerUp {
		public const string XpTile = "bonus_xp_tile";
		public const string CoinTile = "bonus_coin_tile";
		public const string CherryTile = "bonus_cherry_tile";
		public const string ExtraDaub = "extra_daub";
		public const string InstantBingo = "instant_bingo";
		public const string DoubleDaub = "double_daub";
		public const string BonusTile = "bonus_tile";
	}

	public class Types{
		/// <summary>
		/// Type names are capitalized ("Powerup") while Category uses lowercase ("powerup"), so
		/// each must be used with its own catalogue index.
		/// </summary>
		public const string Powerup = "Powerup";
		public const string PowerUp = "Powerup";
		public const string CollectibleInfo = "CollectibleInfo";
		public const string CollectionItem = "CollectionItem";
		public const string InventoryItem = "InventoryItem";
		public const string DailyBonusItem = "DailyBonusItem";
	}

	public class Category{
		public const string Dauber = "dauber";
		public const string CardBack = "cardback";
		public const string Cardback = "cardback";
		public const string Ink = "ink";
		public const string Powerup = "powerup";
		public const string PowerUp = "powerup";
	}

	public class Postcard{
		/// <summary>
		/// For stage key "beach" these give "puzzle_beach_unmerged", "puzzle_beach_merged" and
		/// "puzzle_beach_complete".
		/// </summary>
		public static string Unmerged(string stageKey){ return "puzzle_"+stageKey+"_unmerged"; }
		public static string Merged(string stageKey){ return "puzzle_"+stageKey+"_merged"; }
		public static string Complete(string stageKey){ return "puzzle_"+stageKey+"_complete"; }
	}

	public class TreasureMap{
		/// <summary>
		/// Suffix form, so stage key "beach" gives "beach_map_unmerged" and so on.
		/// </summary>
		public static string Unmerged(string stageKey){ return stageKey+"_map_unmerged"; }
		public static string Merged(string stageKey){ return stageKey+"_map_merged"; }
		public static string Complete(string stageKey){ return stageKey+"_map_complete"; }
	}

	public class Collection{
		/// <summary>
		/// Group "alpine" gives "alpine_mountain".
		/// </summary>
		public static string Mountain(string group){ return group +"_mountain"; }
	}

	public class Traits{
		public const string ActiveDauber = "active_dauber";
		public const string ActivatedAt = "activated_at";
		public const string ExpiresAt = "expires_at";
		public const string Quantity = "quantity";
		public const string LastClaimed = "last_claimed";

		//Collectionable Traits
		public const string CollectionIterationKey = "collection_iteration";

		/// <summary>
		/// Collects the six trait keys above; a new trait constant is not in All unless it is added
		/// to this array.
		/// </summary>
		public static readonly string[] All = { ActiveDauber, ActivatedAt, ExpiresAt, Quantity, LastClaimed, CollectionIterationKey };
	}
}
