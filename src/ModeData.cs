/*
 * Holds one game mode's rules as plain fields and answers questions about them for the rest of the
 * game: which column and letter a ball number falls under, how a ball is styled, which tips and
 * rules screen to show, and whether a finder item applies to a hidden object. Ball columns are
 * fixed blocks of columnStartBallOffset numbers, and both the titles and the ball colours index
 * five-entry arrays by column. Several answers read global state through the BingoPop singleton,
 * such as tutorial progress and the user's inventory.
 */
using System.Collections.Generic;
using UnityEngine;

public class ModeData
{
	/// <summary>
	/// Size of each column's block of ball numbers, which ColumnForNumber steps through.
	/// </summary>
	public int columnStartBallOffset = 15;
	
	// Raw data
	public int id;
	public string key;
	public float callInterval;
	public float badBingoDuration;
	public float powerUpCooldownDuration;
	public float gameSummaryAnimationDelay;
	public int numberOfRows;
	public int numberOfColumns;
	public int totalBalls;
	public int roundOverCountdown;
	public bool freeCenterDaub;
	public bool allowIncorrectDaubs;
	public bool allowUndaubing;
	public bool showBingoButton;
	public bool showDaubs;
	public string ruleSet;
	public List<string> rulesText;
	public List<string> rulesIcons;
	public string rulesPrefabPath;
	public string cardPrefabFormatString;
	public string gameSummaryMessageColour;
	public string gameSummaryMessageOutlineColour;
	public List<string> tipCategories;
    public List<string> collectibleRewardGroups;

    public int hiddenObjectsRequired;
    public int hiddenObjectsPerCard;
    public List<ModeHiddenObjectData> hiddenObjects;

	public int thievesPerCard;

	public int NumberOfBallsForColumn(int column)
	{
		// Every column gets the same integer share, e.g. 75 balls over 5 columns gives 15 for any
		// column passed in.
		return totalBalls / numberOfColumns;
	}

	public int ColumnForNumber(int number)
	{
		// Counts whole blocks until the running total reaches the number. With an offset of 15,
		// number 15 gives column 0, 16 gives 1 and 75 gives 4, and any number of 15 or less,
		// including 0 or negatives, lands in column 0.
		int column = 0;
		int count = columnStartBallOffset;

		while (count < number)
		{
			column++;
			count += columnStartBallOffset;
			if (columnStartBallOffset == 0)
			{
				VelrilixDebug.LogError("ERROR: ModeData->ColumnForNumber infinite loop");
			}
		}

		return column;
	}

	public string TitleForColumn(int column)
	{
		// Only five titles exist, so a column outside 0 to 4 throws.
		string[] titles = new string[]{"B", "I", "N", "G", "O"};
		return titles[column];
	}

	public bool HasPowerups()
	{
		return key != "no_powerups";
	}

	public BallStyle GetBallStyle(BallData ball)
	{
		FontSpecifier specifierTitle = new FontSpecifier();
        FontSpecifier specifierLabel = new FontSpecifier();
		
		string prefab = "Prefabs/Balls/ball";

		// Colours follow column order, so ball.column must be 0 to 4 or the indexing throws.
		BallStyle.BallColor[] colors = new BallStyle.BallColor[] {
			BallStyle.BallColor.Red,
			BallStyle.BallColor.Yellow,
			BallStyle.BallColor.Purple,
			BallStyle.BallColor.Green,
			BallStyle.BallColor.Blue,
		};

		return new BallStyle {
			prefab = prefab,
			fontSpecifierTitle = specifierTitle,
			fontSpecifierLabel = specifierLabel,
			titleOffset = Vector3.zero,
			labelOffset = Vector3.zero,
			color = colors[ball.column],
			hasTitle = true,
		};
	}

	public List<string> TipCategories()
	{
		// Until the tutorial tips step is complete, only the Tutorial category is offered,
		// whatever tipCategories holds.
		if (Singleton<BingoPop>.Instance.tutorialController.GetIsTutorialStepComplete(TutorialController.TutorialStep.SawTutorialTips) == true)
		{
			return tipCategories;
		}
		else
		{
			return new List<string>{ "Tutorial" };
		}
	}

    public bool IsDynamicStage()
    {
        if (key == "dynamic_pattern")
        {
            return true;
        }
        return false;
    }

	public string ReadableName()
	{
		switch(key)
		{
		case "no_powerups":
			return LM.Text("BP#No Powerups");
		case "standard":
		case "slower_bots":
		case "first_game":
        case "classic_1":    
			return LM.Text("BP#Classic Bingo");
		default:
			return LM.Text("BP#Rules");
		}
	}
	
	public GameObject RulesScreenPrefab()
	{
		// A mode without its own rules prefab path falls back to the shared game rules screen.
		if(!rulesPrefabPath.IsNullOrEmpty())
		{
			return Resources.Load<GameObject>(rulesPrefabPath);
		}
		return Resources.Load<GameObject>("Prefabs/LobbyView/Rules/GameRulesState");
	}

    /// <summary>
    /// Determines if the user has a valid finder for the hidden object
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public bool HasFinderForHiddenObject(string item)
    {
        // Returns true at the first entry of the given type whose finder item is owned and has
        // ExpiresIn above zero. An owned but expired finder does not count, and hiddenObjects must
        // not be null.
        foreach (ModeHiddenObjectData theType in this.hiddenObjects)
        {
            if (theType.type == item && !string.IsNullOrEmpty(theType.finderItem) && Singleton<BingoPop>.Instance.userController.Inventory.HasItem(theType.finderItem))
            {
                InventoryItem finderItem = Singleton<BingoPop>.Instance.userController.Inventory.GetItem(theType.finderItem);
                if (finderItem.ExpiresIn > 0)
                {
                    return true;
                }
            }
        }

        return false;
    }

	public override string ToString()
	{
		return "Mode: id " + id + ", key " + key;
	}
}
