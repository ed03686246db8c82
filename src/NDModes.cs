/*
 * Downloads the game mode list, checks that the reply is an object holding a "data" list, and
 * turns each entry into a ModeData stored by its key in a fresh NDModesStore. Every mode starts
 * from the classic defaults, and only the fields the server sends overwrite them, so a partial
 * entry still yields a complete mode. When no data has arrived, the empty store already holds the
 * default "classic_1" mode, so lookups by that key work before the first download.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NDModes : NetworkData
{
    /// <summary>
    /// Passes the thirty-minute query interval and the name of the store type this loader fills to
    /// the base loader.
    /// </summary>
    public NDModes(string dataTag, string urlPath) : base("NDModes", dataTag, urlPath, QueryInterval.ThirtyMinutes, true, "NDModesStore")
    { }

    /// <summary>
    /// Creates the loader on first use and otherwise reconfigures the existing instance, so callers
    /// keep one object and pass their field by ref to receive it.
    /// </summary>
    public static void Configure(ref NDModes networkData, string dataTag, string urlPath)
    {
        if (networkData == null)
        {
            networkData = new NDModes(dataTag, urlPath);
        }
        else
        {
            networkData.Configure(dataTag, urlPath);
        }
    }

    /// <summary>
    /// Checks only the outer shape; the contents of "data" are not inspected here, so
    /// ProcessResponse still assumes it is a list of objects.
    /// </summary>
    protected override bool ValidateResponse(ref object response)
    {
        Dictionary<string, object> inKeys = response as Dictionary<string, object>;
        if (inKeys == null) // Something went wrong, we were expecting a JSON object not a list
        {
            return false;
        }

        if (!inKeys.ContainsKey("data")) // Something went wrong, we expected these values from this endpoint
        {
            return false;
        }

        return true;
    }

    public override void ProcessResponse(ref object response)
    {
        // A new store replaces any previous one before parsing, so modes from an earlier download
        // never carry over, including the "classic_1" default unless the server sends that name.
        data = new NDModesStore();
        NDModesStore store = data as NDModesStore;

        base.ProcessResponse(ref response);

        Dictionary<string, object> config = response as Dictionary<string, object>;
        List<object> modeList = config["data"] as List<object>;

        // Keys come from each mode's "name", so two entries with the same name, or two without one
        // (both fall back to "classic_1"), make Dictionary.Add throw.
        foreach (Dictionary<string, object> mode in modeList)
        {
            ModeData modeData = ParseModeData(mode);

            if (modeData != null)
            {
                store.modes.Add(modeData.key, modeData);
            }
        }
    }

    protected override NetworkDataStore GenerateEmptyData()
    {
        NDModesStore store = new NDModesStore();

        // Seeds the store with the full default mode so GetModeByKey("classic_1") has an answer
        // before any download.
        store.modes.Add("classic_1", DefaultModeData());
        return store;
    }

    #region API Get Methods
    /// <summary>
    /// Indexes the dictionary directly, so an unknown key throws KeyNotFoundException rather than
    /// returning null.
    /// </summary>
    public ModeData GetModeByKey(string key)
    {
        NDModesStore store = data as NDModesStore;

        return store.modes[key];
    }
    #endregion

    #region Parser Methods
    /// <summary>
    /// Starts from DefaultModeData and overwrites one field for each key the node carries, so
    /// absent keys keep their defaults. Values go through Convert, so a number sent as text such as
    /// "7" still parses, while text that is not a number throws FormatException.
    /// </summary>
    private ModeData ParseModeData(Dictionary<string, object> node)
    {
        ModeData modeData = DefaultModeData();

        if (node.ContainsKeyAndValueNotNull("id"))
        {
            modeData.id = Convert.ToInt32(node["id"]);
        }

        if (node.ContainsKeyAndValueNotNull("name"))
        {
            modeData.key = node["name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("call_interval"))
        {
            modeData.callInterval = Convert.ToSingle(node["call_interval"]);
        }

        if (node.ContainsKeyAndValueNotNull("bad_bingo_duration"))
        {
            modeData.badBingoDuration = Convert.ToSingle(node["bad_bingo_duration"]);
        }

        if (node.ContainsKeyAndValueNotNull("powerup_cooldown"))
        {
            modeData.powerUpCooldownDuration = Convert.ToSingle(node["powerup_cooldown"]);
        }

        if (node.ContainsKeyAndValueNotNull("game_summary_delay"))
        {
            modeData.gameSummaryAnimationDelay = Convert.ToSingle(node["game_summary_delay"]);
        }

        if (node.ContainsKeyAndValueNotNull("row_count"))
        {
            modeData.numberOfRows = Convert.ToInt32(node["row_count"]);
        }

        if (node.ContainsKeyAndValueNotNull("column_count"))
        {
            modeData.numberOfColumns = Convert.ToInt32(node["column_count"]);
        }

        if (node.ContainsKeyAndValueNotNull("column_start_ball_offset"))
        {
            modeData.columnStartBallOffset = Convert.ToInt32(node["column_start_ball_offset"]);
        }

        if (node.ContainsKeyAndValueNotNull("total_balls"))
        {
            modeData.totalBalls = Convert.ToInt32(node["total_balls"]);
        }

        if (node.ContainsKeyAndValueNotNull("free_center_daub"))
        {
            modeData.freeCenterDaub = Convert.ToBoolean(node["free_center_daub"]);
        }

        if (node.ContainsKeyAndValueNotNull("rule_set"))
        {
            modeData.ruleSet = (node["rule_set"].ToString());
        }

        // Server rules are appended to the empty list from the defaults, so the result holds
        // exactly the server's entries in their order; icons below follow the same rule.
        if (node.ContainsKeyAndValueNotNull("rules_text"))
        {
            List<object> rulesToAdd = (List<object>)node["rules_text"];
            foreach (object rule in rulesToAdd)
            {
                modeData.rulesText.Add(rule.ToString());
            }
        }

        if (node.ContainsKeyAndValueNotNull("rules_icon"))
        {
            List<object> iconsToAdd = (List<object>)node["rules_icon"];
            foreach (object icon in iconsToAdd)
            {
                modeData.rulesIcons.Add(icon.ToString());
            }
        }

        if (node.ContainsKeyAndValueNotNull("rules_prefab"))
        {
            modeData.rulesPrefabPath = node["rules_prefab"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("allow_incorrect_daubs"))
        {
            modeData.allowIncorrectDaubs = Convert.ToBoolean(node["allow_incorrect_daubs"]);
        }

        if (node.ContainsKeyAndValueNotNull("allow_undaubing"))
        {
            modeData.allowUndaubing = Convert.ToBoolean(node["allow_undaubing"]);
        }

        if (node.ContainsKeyAndValueNotNull("collectibles_required"))
        {
            modeData.hiddenObjectsRequired = Convert.ToInt32(node["collectibles_required"]);
        }

        if (node.ContainsKeyAndValueNotNull("collectibles_per_card"))
        {
            modeData.hiddenObjectsPerCard = Convert.ToInt32(node["collectibles_per_card"]);
        }

        // Each collectible is parsed and then kept only when "not_collectible" is absent or false.
        // Example: {name: "key", not_collectible: true} is dropped, while {name: "key"} is added.
        if (node.ContainsKeyAndValueNotNull("collectibles"))
        {
            List<object> hiddenObjects = (List<object>)node["collectibles"];
            foreach (Dictionary<string, object> hiddenObject in hiddenObjects)
            {
                ModeHiddenObjectData newCollectibleData = ParseModeHiddenObjectData(hiddenObject);
                if (newCollectibleData != null)
                {
                    if (!hiddenObject.ContainsKeyAndValueNotNull("not_collectible") ||
                        (hiddenObject.ContainsKeyAndValueNotNull("not_collectible") && !Convert.ToBoolean(hiddenObject["not_collectible"])))
                    {
                        modeData.hiddenObjects.Add(newCollectibleData);
                    }
                }
            }
        }

        // Reward group names are kept as plain strings in server order, appended to the empty
        // default list.
        if (node.ContainsKeyAndValueNotNull("collectible_reward_groups"))
        {
            List<object> collectibleRewardGroups = (List<object>)node["collectible_reward_groups"];
            foreach (object collectibleRewardGroup in collectibleRewardGroups)
            {
                modeData.collectibleRewardGroups.Add(collectibleRewardGroup.ToString());
            }
        }

        if (node.ContainsKeyAndValueNotNull("ghosts_per_card"))
        {
            modeData.thievesPerCard = Convert.ToInt32(node["ghosts_per_card"]);
        }

        if (node.ContainsKeyAndValueNotNull("card_prefab_format_string"))
        {
            modeData.cardPrefabFormatString = node["card_prefab_format_string"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("show_daubs"))
        {
            modeData.showDaubs = Convert.ToBoolean(node["show_daubs"]);
        }

        // Unlike the rules lists, the default tip categories are not empty, so they are cleared
        // first; a server list replaces the six defaults instead of extending them, and an empty
        // server list leaves none.
        if (node.ContainsKeyAndValueNotNull("tip_categories"))
        {
            modeData.tipCategories.Clear();
            List<object> tipCategories = (List<object>)node["tip_categories"];

            foreach (object category in tipCategories)
            {
                modeData.tipCategories.Add(category.ToString());
            }
        }

        if (node.ContainsKeyAndValueNotNull("show_bingo_button"))
        {
            modeData.showBingoButton = Convert.ToBoolean(node["show_bingo_button"]);
        }

        if (node.ContainsKeyAndValueNotNull("round_over_countdown"))
        {
            modeData.roundOverCountdown = Convert.ToInt32(node["round_over_countdown"]);
        }

        if (node.ContainsKeyAndValueNotNull("game_summary_message_colour"))
        {
            modeData.gameSummaryMessageColour = node["game_summary_message_colour"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("game_summary_message_outline_colour"))
        {
            modeData.gameSummaryMessageOutlineColour = node["game_summary_message_outline_colour"].ToString();
        }

        return modeData;
    }

    /// <summary>
    /// Starts from a bare ModeHiddenObjectData with no defaults of its own, so any key not sent
    /// keeps the type's initial value.
    /// </summary>
    private ModeHiddenObjectData ParseModeHiddenObjectData(Dictionary<string, object> node)
    {
        ModeHiddenObjectData modeHiddenObjectData = new ModeHiddenObjectData();

        if (node.ContainsKeyAndValueNotNull("name"))
        {
            modeHiddenObjectData.name = node["name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("type"))
        {
            modeHiddenObjectData.type = node["type"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("rarity"))
        {
            modeHiddenObjectData.rarity = Convert.ToSingle(node["rarity"]);
        }

        if (node.ContainsKeyAndValueNotNull("image"))
        {
            modeHiddenObjectData.imageName = node["image"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("tile_exclusive"))
        {
            modeHiddenObjectData.cellExclusive = Convert.ToBoolean(node["tile_exclusive"]);
        }

        if (node.ContainsKeyAndValueNotNull("display_name"))
        {
            modeHiddenObjectData.displayName = node["display_name"].ToString();
        }

        if (node.ContainsKeyAndValueNotNull("chance_per_card"))
        {
            modeHiddenObjectData.chancePerCard = Convert.ToSingle(node["chance_per_card"]);
        }

        if (node.ContainsKeyAndValueNotNull("chance_per_card_with_finder"))
        {
            modeHiddenObjectData.chancePerCardWithFinder = Convert.ToSingle(node["chance_per_card_with_finder"]);
        }

        if (node.ContainsKeyAndValueNotNull("finder_item"))
        {
            modeHiddenObjectData.finderItem = Convert.ToString(node["finder_item"]);
        }

        return modeHiddenObjectData;
    }

    /// <summary>
    /// Builds new list instances on every call, so modes never share lists and editing one mode's
    /// lists leaves the others alone. cardPrefabFormatString is a string.Format pattern with two
    /// placeholders, and collectibleRewardGroups starts as an empty list.
    /// </summary>
    private ModeData DefaultModeData()
    {
        List<string> defaultRulesPrefabPath = new List<string>();
        List<string> tipCategories = new List<string>() { "Standard", "PowerUp", "PowerUp-InstantBingo", "BingoPattern", "Slots", "Inks" };
        ModeData d = new ModeData()
        {
            id = 1,
            key = "classic_1",
            callInterval = 5f,
            badBingoDuration = 5f,
            powerUpCooldownDuration = 15f,
            gameSummaryAnimationDelay = 2f,
            numberOfRows = 5,
            numberOfColumns = 5,
            columnStartBallOffset = 15,
            totalBalls = 75,
            roundOverCountdown = 20,
            freeCenterDaub = true,
            allowIncorrectDaubs = false,
            allowUndaubing = false,
            ruleSet = "default",
            rulesIcons = new List<string>(),
            rulesText = new List<string>(),
            cardPrefabFormatString = "Prefabs/GameView/bingoCard{0}x{1}",
            showBingoButton = true,
            showDaubs = true,
            tipCategories = tipCategories,
            collectibleRewardGroups = defaultRulesPrefabPath,
            hiddenObjects = new List<ModeHiddenObjectData>(),
            gameSummaryMessageColour = "#3D3759",
            gameSummaryMessageOutlineColour = "#FFFFFF80",
        };
        return d;
    }
    #endregion
}
