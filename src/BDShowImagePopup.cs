/*
 * Opens an image popup from the configured path, ignoring further clicks until that popup's hide
 * observers report it closed.
 */
using UnityEngine;

public class BDShowImagePopup : ButtonDelegate 
{
	public string imagePath;
	private bool displayed;
	
	public override void OnClick()
	{
		if (displayed) return;
		displayed = true;
		
		ImageWindowView dialog = ImageWindowView.InstantiateImageWindowView(imagePath, ViewDescriptionHelper.GetView("ImageWindowView"));
		dialog.hideObservers += OnPopupClosed;
		dialog.Show();
	}
	
	void OnPopupClosed(DialogView dialog)
	{
		displayed = false;
	}
}
