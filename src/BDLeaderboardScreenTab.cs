/*
 * A screen tab button: a click asks the leaderboard window state to switch to this tab's screen.
 * OnScreenChange has the shape of an event handler and restyles the label as selected or
 * unselected.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDLeaderboardScreenTab : ButtonDelegate
{
	public bool initialized = false;
	public Image buttonSprite;
	public BPText titleText;
	public LeaderboardsWindowState leaderboardController;
	public LeaderboardsWindowState.Screen screen;

	public override void OnClick()
	{
		leaderboardController.SetScreen(screen);
	}

	public void OnScreenChange(object sender, LeaderboardsWindowState.Screen newScreenType)
	{
		// The selected tab gets a brown outline, white text and size 28. Every other tab gets a
		// clear outline, brown text and size 24.
		if(newScreenType == screen)
		{
			titleText.SetOutlineColor(BPColor.Brown);
			titleText.SetColor(Color.white);
			titleText.GetTextComponent ().fontSize = 28;
		}
		else
		{
			titleText.SetOutlineColor(Color.clear);
			titleText.SetColor(BPColor.Brown);
			titleText.GetTextComponent ().fontSize = 24;
		}
	}
}
