/*
 * HUD button delegates for gifts, options and the player's profile, built on BDHudItem, whose
 * default click runs the onMouseUp action. The gifts button queries received gifts and opens the
 * gifting window only after the recently sent gifts query completes. The profile button shows a
 * tooltip under the profile picture with the player's name and XP progress.
 */
using System;
using UnityEngine;

public class BDHudGifts : BDHudItem
{
	public override void OnClick()
	{
		VelrilixDebug.Log("Show Gifts");
		BPGifting gifting = Singleton<BingoPop>.Instance.userController.gifting;
		gifting.QueryReceivedGifts();
		// The window is opened from the completion callback, so it appears only after the recently
		// sent gifts query has finished.
		gifting.QueryRecentlySentGifts(() => GiftingWindowController.InstantiateWindowView(Singleton<BingoPop>.Instance.lobbyController.lobbySceneController).Show());
	}
}

public class BDHudItem : ButtonDelegate
{
	System.Action _onMouseUp;

	public System.Action onMouseUp
	{
		get
		{
			return _onMouseUp;
		}

		set
		{
			_onMouseUp = value;
		}
	}

	public override void OnClick()
	{
		// Subclasses override OnClick, so this action runs only for plain BDHudItem instances.
		onMouseUp();
	}
}


public class BDHudOptions : BDHudItem
{
	public override void OnClick()
	{
		VelrilixDebug.Log("Show Options");
		OptionsWindowView.InstantiateWindowView().Show();
	}
}

public class BDHudProfile : BDHudItem
{
	public BPProfilePicture bPProfilePicture;
	public override void OnClick()
	{
		AnalyticsLogger.Create("stage_select", "profile_pressed").Send();

		var tooltip = Tooltip.InstantiateTooltip(new Vector2(180, 80));
		tooltip.direction = Tooltip.Direction.Below;


		var fbData = Singleton<BingoPop>.Instance.userController.facebookUserData;
		string playerName = fbData.fullName;
		// A null Facebook id is shown as the localized guest name instead of fullName.
		if (fbData.id == null)
		{
			playerName = LM.Text("BP#Guest");
		}

		int xp = Singleton<BingoPop>.Instance.userController.Xp;
		int level = Singleton<BingoPop>.Instance.userController.levelRequirements.LevelForXp(xp);
		// Progress is shown against the XP where the next level starts. For example, 250 XP with
		// the next level starting at 400 XP shows "250/400".
		int upTo = Singleton<BingoPop>.Instance.userController.levelRequirements.XpForLevel(level+1);
		tooltip.text = playerName + "\n" + LM.Text("BP#XP") + ": " + xp + "/" + upTo;
		// Positioning comes last, after the text is set, because AdjustPosition sizes the bubble
		// from the text's preferred width.
		tooltip.AdjustPosition(bPProfilePicture.profilePicture.GetRectTransform());
	}
}
