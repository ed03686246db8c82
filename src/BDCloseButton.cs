/*
 * Closes a dialog when clicked, or on the escape input while this object is in front of all
 * overlays. Closing runs the completion callback, then hides a DialogController found under
 * content, or else hides dialogView directly.
 */
using UnityEngine;
using System;

public class BDCloseButton : ButtonDelegate
{
	public GameObject content;
	public DialogView dialogView;
	
	public Action completion;

	public bool closeOnExitPressed = true;
	
	void Update()
	{
		if(!closeOnExitPressed){
			return;
		}
		if(InputHelper.isEscapedPressed()){
			var controller = content != null ? content.GetComponentInChildren<WindowStateController>() : null;
			var storeController = content != null ? content.GetComponentInChildren<StoreView>() : null;
			// Only the frontmost overlay reacts, so one escape press closes just the topmost
			// dialog.
			if(Singleton<BingoPop>.Instance.overlayManager.IsObjectInFrontOfAllOverlays(gameObject)){
				// On the escape path the completion callback is cleared and not run, and it stays
				// cleared for any later click.
				this.completion = null;
				CloseDialogView();
			}
		}
	}

	public override void OnClick()
	{
		CloseDialogView();
		Singleton<BingoPop>.Instance.audioManager.PlaySound("Audio/Menu/buttonPress1", "sound_effects", null);
	}
	
	void CloseDialogView()
	{
		if (completion != null)
		{
			completion();
		}
		
		if (content != null)
		{
			var dialogController = content.GetComponentInChildren<DialogController>();
			if (dialogController != null)
			{
				dialogController.Hide();
				// Returning here keeps dialogView from also being hidden once a DialogController
				// has handled the close.
				return;
			}
		}
		
		if (dialogView != null)
		{
			dialogView.Hide(DialogView.Animation.None, 0f, null, 0.3f, 0, string.Empty);
		}
	}
}
