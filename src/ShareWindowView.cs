/*
 * Generic window variant that shows a message with an optional icon, postcard framing and a
 * shifted message label. The factory forwards most options to InstantiateGenericWindowView, then
 * stores the postcard and text-shift settings that Start applies. It also hooks HideComplete, so a
 * window flagged inGameFlow advances the game flow when it hides.
 */
using UnityEngine;

public class ShareWindowView : GenericWindowView
{
	public bool inGameFlow;
	public static ShareWindowView InstantiateShareWindowView(
		string message, 
		string iconName = null, 
		bool isAnimation = false, 
		bool showStarburst = false,
		string confirmButtonText = "BP#Ok", 
		string confirmButtonImageName = null, 
		string rejectButtonText = null, 
		string rejectButtonImageName = null, 
		string windowPrefab = "Prefabs/Dialogs/ShareWindowView", 
		bool postcard = false, 
		bool shiftImageUp = false, 
		float shiftTextBy = 0f, 
		Sprite iconSprite = null)
	{
		var window = (ShareWindowView)InstantiateGenericWindowView(
			message, 
			ViewDescriptionHelper.GetView("ShareWindowView"), 
			iconName, 
			isAnimation, 
			showStarburst, 
			confirmButtonText, 
			confirmButtonImageName, 
			rejectButtonText, 
			rejectButtonImageName, 
			windowPrefab,
			shiftImageUp,
			iconSprite);
		// These are set right after creation and only read in Start, so they take effect if set
		// before the window's first frame.
		window.postcard = postcard;
		window.shiftTextBy = shiftTextBy;
		window.hideObservers += window.HideComplete;
		return window;
	}

	public override void Start()
	{
		base.Start();
		if (view.background != null) {
			view.background.GetComponent<Animator> ().speed = 0.5f;
		}
		// Postcard mode halves the icon and places the pixel frame behind it, sized to the sprite
		// plus imageBoarderSize on each side. A 200 by 100 sprite with a border of 10 gives a 220
		// by 120 frame, which is then also halved.
		if (postcard) {
			iconImage.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			pixel.SetActive(true);
			BPDynamicImage iconImageDynamic = iconImage.GetComponent<BPDynamicImage>();
			Vector3 spriteSize = iconImageDynamic.image.rectTransform.rect.size;
			pixel.transform.localPosition = iconImage.transform.localPosition;
			Vector3 pixelTemp = pixel.GetComponent<RectTransform>().sizeDelta;
			pixelTemp.x = spriteSize.x + imageBoarderSize*2;
			pixelTemp.y = spriteSize.y + imageBoarderSize*2;
			pixel.GetRectTransform ().sizeDelta = pixelTemp;
			pixel.transform.localScale = new Vector3 (0.5f, 0.5f, 0.5f);
		}
		// Only a positive shift moves the label up; zero or negative values leave it in place.
		if (shiftTextBy > 0f)
			messageLabel.transform.localPosition += new Vector3 (0, shiftTextBy, 0);
	}

	#region Events

	public void pulseConfirmButton()
	{
		// Pulses the confirm button up to 115% in x and y to draw attention to it.
		Animated2D.Pulse(confirmButton.transform, 2, new Vector3(1.15f, 1.15f, 1.0f)).play();
	}

	public void HideComplete(DialogView dialog) 
	{
		if (inGameFlow) 
		{
			Singleton<BingoPop>.Instance.gameFlowController.GoToNextStep();
		}
	}

	#endregion
}
