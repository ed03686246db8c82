// The game's dialog manager: what dialogs are open, the highest dialog layer, and where the player is (for analytics).
using System.Collections.Generic;
using UnityEngine;

public class DialogManager : BaseController
{
	// The highest dialog layer among the open dialogs (0 when none is open).
	public float highestLayer
	{
		get
		{
			float highest = 0f;
			foreach (DialogView dialog in OpenDialogs())
			{
				highest = Mathf.Max(highest, dialog.dialogLayer);
			}
			return highest;
		}
	}

	public int DialogCount()
	{
		return OpenDialogs().Count;
	}

	// The content name of the top open dialog, else the scene the player is in.
	public string GetCurrentLocation()
	{
		DialogView top = null;
		foreach (DialogView dialog in OpenDialogs())
		{
			if (top == null || dialog.dialogLayer >= top.dialogLayer)
			{
				top = dialog;
			}
		}
		if (top != null && !string.IsNullOrEmpty(top.GetDialogContentName()))
		{
			return top.GetDialogContentName();
		}
		return Singleton<BingoPop>.Instance.userController.CurrentScene.ToString();
	}

	private List<DialogView> OpenDialogs()
	{
		return new List<DialogView>(Object.FindObjectsOfType<DialogView>());
	}
}
