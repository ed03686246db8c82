/*
 * Game data that adds a bait type and cost, takes GoneFishinStarProgressBar's star count when
 * constructed, and holds a map of previous fish quantities.
 */
using System.Collections.Generic;

public class GameDataGoneFishing : GameData
{
	public class BaitType{
		public static string standard = "standard";
		public static string better = "better";
		public static string super = "super";
	}
	public string baitType = BaitType.standard;
	public int baitCost;
	public int previousStarCount;
	public Dictionary<string, float> previousFishQuantities = new Dictionary<string, float>();

  public GameDataGoneFishing() : base() {
    previousStarCount = GoneFishinStarProgressBar.GetStarCount();
  }

	/// <summary>
	/// The bait cost is added on top of the base cherry cost, e.g. base 40 plus bait 10 gives 50.
	/// </summary>
	public override int TotalCherryCost(StageData stageData) {
		return base.TotalCherryCost(stageData) + baitCost;
	}
}
