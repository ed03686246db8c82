// The game's loading tips (missing from the first commit): each tip is an image with an optional label and
// the categories it belongs to; TipsInCategories gives the tips of the categories a stage's mode names.
using System.Collections.Generic;

public class TipData
{
	public string spritePath;
	public string label = string.Empty;
	public List<string> categories = new List<string>();

	private static readonly TipData[] AllTips = new TipData[]
	{
		new TipData("Sprites/GameView/Tips/tip2", "Tutorial", "PowerUp"),
		new TipData("Sprites/GameView/Tips/tip1", "Tutorial", "Standard"),
		new TipData("Sprites/GameView/Tips/tip3", "PowerUp-InstantBingo"),
		new TipData("Sprites/GameView/Tips/tip4", "BingoPattern"),
		new TipData("Sprites/GameView/Tips/tip5", "Slots"),
		new TipData("Sprites/GameView/Tips/tip6", "Inks"),
		new TipData("Sprites/GameView/Tips/tip7", "Standard"),
	};

	private TipData(string spritePath, params string[] categories)
	{
		this.spritePath = spritePath;
		this.categories.AddRange(categories);
	}

	// A new list each call, so callers can take tips out of it; each tip once, in the table's order.
	public static List<TipData> TipsInCategories(List<string> categories)
	{
		List<TipData> tips = new List<TipData>();
		foreach (TipData tip in AllTips)
		{
			if (tip.categories.Exists(category => categories.Contains(category)))
			{
				tips.Add(tip);
			}
		}
		return tips;
	}
}
