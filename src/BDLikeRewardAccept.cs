/*
 * Sets the cherry HUD counter to cherryCount, then closes the dialog. It hides a DialogController
 * found under content if there is one, and otherwise hides dialogView.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDLikeRewardAccept : ButtonDelegate
{
	public GameObject content;
	public DialogView dialogView; // if using a dialog view rather than enclosed controller
	public int cherryCount;
	public HudItemView cherryHud;
	public override void OnClick()
	{

		AnimateLikeReward();
		
		if (this.content != null)
		{
			var dialogController = content.GetComponentInChildren<DialogController>();
			if (dialogController != null)
			{
				dialogController.Hide();
				// Returning here leaves dialogView alone once the enclosed controller has handled
				// the hide.
				return;
			}
		}

		this.dialogView.Hide();
	}

	private void AnimateLikeReward()
	{
		if (cherryHud != null)
		{
			var cherryCounter = cherryHud.bottomTextMesh.gameObject.GetComponent<AnimatedCountingLabel>();
			if (cherryCounter != null)
			{
				cherryCounter.SetCount(cherryCount, true);
			}
		}
	}
}
