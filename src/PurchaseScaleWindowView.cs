/*
 * Window that announces the player's purchase bonus tier. It shows the current tier's percent
 * bonus, and the next tier's bonus and level when there is one. Layout and button behaviour depend
 * on the player's group in the BP_purchase_scaling_redirect test. The open_shop_on_button group
 * gets a fixed image, left-aligned text and a button that opens the cherry store. The
 * open_shop_after_dismiss group opens the store when the window hides, and other groups use the
 * tier's own image and badge anchor. Opening the window sets a PlayerPrefs flag that
 * AddUserToPurchaseScaleABGroup checks before assigning the group.
 */
using UnityEngine;

public class PurchaseScaleWindowView : WindowController
{
	#region Members

	private const string prefab = "Prefabs/LobbyView/PurchaseScaleWindowView";

	public UnityEngine.UI.Image contentImage;
	public BPText badgeText;
	public BPText bonusText;
	public BPText nextTierText;
	public RectTransform centerBadgeAnchor;
	public RectTransform offCenterBadgeAnchor;
	public RectTransform rightBadgeAnchor;

	#endregion

	public static PurchaseScaleWindowView InstantiateWindowView()
	{
		// set the SB ab group preemptively, so we don't respawn this window every time they earn cherries
		PlayerPrefs.SetInt("should_be_in_BP_purchase_scaling_redirect", 1);

		return (PurchaseScaleWindowView)InstantiateWindowView(prefab, ViewDescriptionHelper.GetView("PurchaseScaleWindowView"));
	}

	public static void AddUserToPurchaseScaleABGroup()
	{
		// Only users whose flag is 1, set when this window was opened, are placed in the test; the
		// InGroup result is not used here.
		if(PlayerPrefs.GetInt("should_be_in_BP_purchase_scaling_redirect", 0) == 1) {
			// assign user to SB ab test
			VelrilixAb.InGroup("BP_purchase_scaling_redirect", "default");
		}
	}


	#region lifetime events
	public override void Start()
	{
		base.Start();

		// currentScale is used below without a null check, so a current tier must exist; nextScale
		// may be null, and is checked before use.
		var currentScale = Singleton<BingoPop>.Instance.userController.purchaseScales.GetCurrentPurchaseScale();
		var nextScale = Singleton<BingoPop>.Instance.userController.purchaseScales.GetNextPurchaseScale();
		string imagePath = string.Empty;

		if(VelrilixAb.InGroup("BP_purchase_scaling_redirect", "open_shop_on_button"))
		{
			// set content image 
			imagePath = "Assets/Bundles/Auto/Sprites/PurchaseScale/storescale9.png";

			// set badge alignment
			badgeText.transform.SetParent(offCenterBadgeAnchor, false);

			// set bonus alignment
			bonusText.SetAlignment(TextAnchor.MiddleLeft);
			// The left-aligned text is widened to 565 and moved to x = -100, keeping its height,
			// to sit beside the off-centre badge.
			bonusText.GetRectTransform().sizeDelta = new Vector2(565, 100);
			bonusText.GetRectTransform().localPosition = new Vector3(-100, bonusText.GetRectTransform().localPosition.y);

			// set next tier text if there's another tier to go
			if(nextScale != null)
			{
				nextTierText.SetAlignment(TextAnchor.MiddleLeft);
				nextTierText.GetRectTransform().sizeDelta = new Vector2(565, 60);
				nextTierText.GetRectTransform().localPosition = new Vector3(-100, nextTierText.GetRectTransform().localPosition.y);
			}
		}
		else
		{
			// set content image
			imagePath = "Assets/Bundles/Auto/Sprites/PurchaseScale/" + currentScale.imagePath + ".png";

			// set badge alignment
			RectTransform badgeAnchor;
			// A missing or unknown alignment value falls back to the right anchor, the same as
			// "right".
			switch(currentScale.badgeAlignment)
			{
				case "right": badgeAnchor = rightBadgeAnchor; break;
				case "center": badgeAnchor = centerBadgeAnchor; break;
				case "offcenter": badgeAnchor = offCenterBadgeAnchor; break;
				default: badgeAnchor = rightBadgeAnchor; break;
			}
			badgeText.transform.SetParent(badgeAnchor, false);
		}

		// The sprite arrives through a callback; OnContentLoaded leaves the image unchanged if
		// loading fails.
		ResourceHelper.LoadSprite(imagePath, OnContentLoaded, false);
		// Centres the badge on whichever anchor it was parented to above.
		badgeText.transform.localPosition = Vector3.zero;

		// set text
		int percentMod = Mathf.RoundToInt((currentScale.cherryMultiplier - 1) * 100);
		badgeText.SetText("+" + percentMod + "%", false);
		bonusText.SetText("Enjoy +" + percentMod + "% Coins & Cherries with <color=white>any</color> purchase!", false);
		if(nextScale != null)
		{
			int nextPercentMod = Mathf.RoundToInt((nextScale.cherryMultiplier - 1) * 100);
			nextTierText.SetText("Unlock +" + nextPercentMod + "% at Level " + nextScale.minLevel, false);
		}
	}

	public override void Hide(float delay = 0)
	{
		base.Hide(delay);

		// The store opens after base.Hide has started hiding this window.
		if(VelrilixAb.InGroup("BP_purchase_scaling_redirect", "open_shop_after_dismiss"))
		{
			Singleton<BingoPop>.Instance.lobbyController.ShowCherryStore();
		}
	}

	#endregion

	#region Events
	public void OnClick()
	{
		if(VelrilixAb.InGroup("BP_purchase_scaling_redirect", "open_shop_on_button")) {
				// HideView is handed to the store as its callback and hides this window when
				// called with the store dialog.
				Singleton<BingoPop>.Instance.lobbyController.ShowCherryStore(HideView);
		}
	}

	private void HideView(DialogView dialog)
	{
		Hide(0f);
	}

	private void OnContentLoaded(bool success, Sprite sprite)
	{
		if(success)
		{
			contentImage.sprite = sprite;
		}
	}

	#endregion
}
