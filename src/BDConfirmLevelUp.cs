// The game's level-up confirm button (missing from the first commit): closes the level-up message and lets
// the level-up animation go on.
using UnityEngine;

public class BDConfirmLevelUp : ButtonDelegate
{
	public LevelUpAnimation levelUpAnimation;
	public DialogView dialogView;

	public override void OnClick()
	{
		if (dialogView != null)
		{
			dialogView.Hide();
		}
		if (levelUpAnimation != null)
		{
			levelUpAnimation.ConfirmLevelUp();
		}
	}
}
