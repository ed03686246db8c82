/*
 * Shared reward identifiers: string names for reward types and a numbered context enum.
 */
using System;

public class RewardConstants
{
	public RewardConstants () {}

    public class Type
	{
        public const string Empty = "empty";
        public const string Bundle = "bundle";
        public const string Inventory = "inventory";
        public const string Game = "game";
    }

    /// <summary>
    /// Each member has an explicit value, so adding a member does not change the numbers of the
    /// others.
    /// </summary>
    public enum Context
	{
		None = 0,
        Daub = 1,
        RewardTile = 2,
        Collectible = 3,
        HiddenObject = 4,
        HiddenObjectThief = 5,
        NoHiddenObject = 6,
        Bingo = 7,
        DoubleBingo = 8,
        TripleBingo = 9,
        MegaBingo = 10,
        BingoMedal = 11,
        SlotMachine = 12,
        Recipe = 13,
        HiddenObjectPerk = 14,
        Jackpot = 15,
        FoundationCards = 16,
	}
}
