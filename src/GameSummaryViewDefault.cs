/*
 * Builds the generic game summary window and gives it a total-earned bar that matches the stage
 * mode. The window must be made through InstantiateWindowView, which calls Initialize before
 * handing it back.
 */
using UnityEngine;

public class GameSummaryViewDefault : GameSummaryView
{
	public static string GameSummaryViewDefaultPrefab = "Prefabs/LobbyView/GameSummaryViewDefault";
	public static GameSummaryViewDefault InstantiateWindowView()
	{
		GameSummaryViewDefault item = (GameSummaryViewDefault)WindowController.InstantiateWindowView(GameSummaryViewDefaultPrefab, ViewDescriptionHelper.GetView("GameSummaryViewDefault"), -1, WindowView.WindowTheme.Unset);
		item.Initialize();
		return item;
	}
	public override void InstantiateThemedTotalEarnedBar()
	{
		// In high_stakes mode the theme is set to HighStakes first, so that branch always loads
		// the high-stakes bar. In any other mode the choice rests on the theme the view already
		// holds: HighStakes loads the default bar, and any other value loads the puzzle bar.
		switch (stage.Mode().key)
		{
		case "high_stakes":
			theme = "HighStakes";
			totalEarnedBar = ((theme == "HighStakes") ? Object.Instantiate(Resources.Load<GameObject>(GameSummaryView.totalEarnedBarHighStakesPrefabPath)).GetComponent<GameSummaryTotalEarnedBar>() : Object.Instantiate(Resources.Load<GameObject>(GameSummaryView.totalEarnedBarPuzzlePrefabPath)).GetComponent<GameSummaryTotalEarnedBar>());
			break;
		default:
			totalEarnedBar = ((theme == "HighStakes") ? Object.Instantiate(Resources.Load<GameObject>(GameSummaryView.totalEarnedBarDefaultPrefabPath)).GetComponent<GameSummaryTotalEarnedBar>() : Object.Instantiate(Resources.Load<GameObject>(GameSummaryView.totalEarnedBarPuzzlePrefabPath)).GetComponent<GameSummaryTotalEarnedBar>());
			break;
		}
		// Passing false to SetParent keeps local values, so the bar is then stretched to fill the
		// container exactly and centred in it.
		totalEarnedBar.transform.SetParent(totalEarnedBarContainer, false);
		totalEarnedBar.GetRectTransform().sizeDelta = new Vector2(totalEarnedBarContainer.rect.width, totalEarnedBarContainer.rect.height);
		totalEarnedBar.transform.localPosition = Vector2.zero;
	}
}
