/*
 * Shows the reward for redeeming one completed puzzle of a stage, then applies the redemption. The
 * static factory builds the window from its prefab and calls Configure, which records the stage, a
 * logger and the current completion count. Start runs after that, resolves the reward tier for
 * that count and fills in the texts and icon. RedeemPostcard either flies coins to the reward
 * wallet first or goes straight to TriggerRedeem. TriggerRedeem logs, builds and applies a single
 * inventory transaction, then OnPostCardRedeemComplete opens the share window and hides this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PostcardRedeemWindowView : WindowController
{
	public Image image;
	public GameObject pulseContainer;
	public GameObject spinner;
	public GameObject confirmButton;
	/// <summary>
	/// Copied onto the share window that opens after redemption.
	/// </summary>
	public bool inGameFlow;
	public BPText rewardTitle;
	public BPText rewardText;
	public BPText labelBonusReward;
	public BPText labelRewardNumber;

	private const string PrefabPath = "Prefabs/LobbyView/PostcardRedeemWindowView";

	/// <summary>
	/// Tier for the redemption in progress; set in Start, or lazily when the transaction is built.
	/// </summary>
	private PostcardRewardData postcardReward;
	/// <summary>
	/// Limits the inventory transaction to one application per window instance, even if
	/// TriggerRedeem runs again.
	/// </summary>
	private bool hasBeenRedeemed;

	public string stageKey;
	private PostcardLogger postcardLogger;
	/// <summary>
	/// Completed postcards owned at Configure time, which is also the zero-based tier being
	/// redeemed now: a player with 1 completion redeems tier 1, and the log records 2.
	/// </summary>
	private int completions;
	/// <summary>
	/// Reset to zero in Configure; only the legacy bulk path assigns it.
	/// </summary>
	private int earnedTokens;

	/// <summary>
	/// Configure runs here, before the window's Start, so stageKey and completions are already set
	/// when Start looks up the reward.
	/// </summary>
	public static PostcardRedeemWindowView InstantiateWindowView(string stageKey, bool useGameFlow = false)
	{
		ViewDescription viewDescription = ViewDescriptionHelper.GetView("PostcardRedeemView");
		PostcardRedeemWindowView windowView = (PostcardRedeemWindowView)WindowController.InstantiateWindowView(PostcardRedeemWindowView.PrefabPath, viewDescription, -1, WindowView.WindowTheme.Unset);
		
		windowView.Configure(stageKey);
		windowView.inGameFlow = useGameFlow;
		return windowView;
	}

	public override void Start()
	{
		base.Start();

		StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);

		this.postcardReward = stage.GetCurrentPostcardRewardForCompletion(this.completions);
		// A missing tier means the completion count is outside the stage's configured rewards; the
		// window closes at once without filling any text.
		if (this.postcardReward == null)
		{
			VelrilixDebug.LogError("PostcardRedeemWindow: Error Invalid postcard redemption tier [Value=" + this.completions + "]");
			this.Hide(0.0f);
			return;
		}

		// Non-legacy rewards take one of two forms. A daily-bonus increase is counted by the daily
		// bonus token quantity; a plain coin grant is read from the "tokens" reward amount.
		if (this.postcardReward.IsLegacyData() == false)
		{
			int totalReward = 0;

			if (this.postcardReward.IsDailyBonus() == true)
			{
				totalReward = this.postcardReward.GetDailyBonusTokenQuantity();
				string cherryBonus = "+" + totalReward;
				string cherryTypeText = "CHERRIES";
				// The singular label is used only for exactly one: 1 shows "+1" with "CHERRY",
				// while 4 shows "+4" with "CHERRIES".
				if (totalReward == 1)
				{
					cherryTypeText = "CHERRY";
				}
				this.rewardText.SetText(string.Format(LM.Text("BP#You've redeemed a puzzle! Collect your awesome bonus of {0} {1}!",string.Empty), totalReward, cherryTypeText));
				this.labelBonusReward.SetText("Every 4hrs", true, false);
				this.labelRewardNumber.SetText(cherryBonus);
				this.rewardTitle.SetText("Cherry Bonus Increased!!", true, false);

				PostcardRedeemWindowView windowViewReference = this;
				// The icon loads asynchronously, so the sprite may appear after Start has
				// returned.
				ResourceHelper.LoadSprite(InventoryHelper.GetInventoryItemSpritePath("dailybonus"), (bool success, Sprite sprite) => {
					windowViewReference.image.sprite = sprite;
				}, false);
			}
			else
			{
				totalReward = postcardReward.GetRewardAmount("tokens");
				string cherryTypeText = "CHERRIES";

				this.rewardText.SetText(
					string.Format(LM.Text(
					"BP#You've redeemed a puzzle! Collect your awesome bonus of {0} {1}!",
					string.Empty), totalReward, cherryTypeText));
				this.labelBonusReward.SetText("BP#BONUS REWARD", true, false);
				this.labelRewardNumber.SetText(string.Format("{0}", totalReward));
				this.rewardTitle.SetText(LM.Text("BP#Great Job!", string.Empty), true, false);

				PostcardRedeemWindowView windowViewReference = this;
				ResourceHelper.LoadSprite(InventoryHelper.GetInventoryItemSpritePath("tokens"), (bool success, Sprite sprite) => {
					windowViewReference.image.sprite = sprite;
				}, false);
			}
		}
		else
		{
			// Legacy data carries a single value and a reward type string instead of a reward
			// group.
			int totalReward = postcardReward.value;

			if (this.postcardReward.rewardType == "daily_bonus")
			{
				// Daily bonus is always cherries
				string cherryBonus = "+" + totalReward;
				this.rewardText.SetText(string.Format("You've redeemed a postcard! Your 4 hour bonus will permanently increase by {0} cherries!", totalReward));
				this.labelBonusReward.SetText("CHERRY BONUS", true, false);
				this.labelRewardNumber.SetText(cherryBonus);
			}
			else
			{
				this.rewardText.SetText(string.Format(LM.Text(
					"BP#You've redeemed a postcard! Collect your awesome bonus of {0} cherries!",
					string.Empty), totalReward));
				this.labelBonusReward.SetText("BP#BONUS REWARD", true, false);
				this.labelRewardNumber.SetText(string.Format("{0}", totalReward));
				this.rewardTitle.SetText(LM.Text("BP#Great Job!", string.Empty), true, false);
			}
		}

		Animated2D.Pulse(image.transform, 1f, new Vector3(0.60852f, 0.60852f, 1f));
		Animated2D.Pulse(pulseContainer.transform, 1f, new Vector3(1.1f, 1.1f, 1f));

	}

	public void Configure(string stageKey)
	{
		this.stageKey = stageKey;

		StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(this.stageKey);
		this.postcardLogger = new PostcardLogger(stage);

		this.completions = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(this.stageKey));
		this.earnedTokens = 0;
	}

	private Dictionary<string, int> GetPostcardRedemptionTransaction()
	{
		StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(this.stageKey);
		Dictionary<string, int> transaction = new Dictionary<string, int>();

		// Lets the transaction be built even if Start has not resolved the tier yet.
		if (this.postcardReward == null)
		{
			this.postcardReward = stage.GetCurrentPostcardRewardForCompletion(this.completions);
		}

		if (this.postcardReward == null)	
		{
			VelrilixDebug.LogError("PostcardRedeemWindowView:GetPostcardRedemptionTransaction - invalid completion tier [Value=" + this.completions + "]");
			// An invalid tier yields an empty transaction, so nothing is added or removed, not
			// even the completed postcard.
			return transaction;
		}
		

		// Set one complete postcard.
		transaction[ItemConstants.Postcard.Complete(this.stageKey)] = 1;

		// Handle reward data.
		if (this.postcardReward.IsLegacyData() == false)
		{
			RewardGroupData rewards = this.postcardReward.GetRewards();
			if (this.postcardReward.IsDailyBonus() == true)
			{
				// Daily bonus may have multiple reward types.
				Dictionary<string, int> dailyTransactions = InventoryHelper.GetDailyBonusTransactionsForRewards(rewards);
				// Amounts are added rather than assigned, so a key already in the transaction,
				// such as the completed-postcard item, is summed instead of overwritten.
				foreach (string itemKey in dailyTransactions.Keys)
				{
					if (transaction.ContainsKey(itemKey) == false)
					{
						transaction.Add(itemKey, 0);
					}
					transaction[itemKey] += dailyTransactions[itemKey];
				}
			}
			else
			{
				// Normal postcards are cherries only.
				transaction["tokens"] = this.postcardReward.GetRewardAmount("tokens");
			}
		}
		else
		{
			// Bulk coins are granted only when the value is positive; other legacy types add no
			// coins here.
			if (this.postcardReward.rewardType == "bulk" && this.postcardReward.value > 0)
			{
				transaction["tokens"] = this.postcardReward.value;
				this.earnedTokens = this.postcardReward.value;
			}

			// Remove unmerged pieces.
			for (int i = 1; i <= stage.totalPostcardPieces; ++i)
			{
				// Piece numbers run from 1 to totalPostcardPieces inclusive: a stage with 9 pieces
				// gets keys for pieces 1 through 9, each taking away one.
				transaction[string.Format("postcard_{0}_{1}", stageKey, i)] = -1;
			}
		}
		return transaction;
	}

	public void RedeemPostcard()
	{
		// The spinner replaces the confirm button so it cannot be pressed again while the
		// redemption is pending.
		this.spinner.SetActive(true);
		this.confirmButton.SetActive(false);
		// Only non-legacy coin rewards animate. The coins fly from the pulsing container to the
		// wallet, and TriggerRedeem runs as the completion callback; daily bonuses and legacy
		// rewards redeem at once.
		if (this.postcardReward.IsLegacyData() == false && this.postcardReward.IsDailyBonus() == false)
		{
			Singleton<BingoPop>.Instance.rewardWalletController.AnimateToRewardWallet("tokens", this.postcardReward.GetRewardAmount("tokens"), this.pulseContainer.transform.position, false, new Action(this.TriggerRedeem));
		}
		else
		{
			this.TriggerRedeem();
		}
	}

	private void TriggerRedeem()
	{
		int merged = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Merged(this.stageKey));
		// Logged with the completion count after this redemption and the merged piece count read
		// before the transaction is applied.
		this.postcardLogger.LogRedeem(merged, this.completions + 1, this.earnedTokens);
		
		Dictionary<string, int> transaction = this.GetPostcardRedemptionTransaction();
		
		if (this.hasBeenRedeemed == false)
		{
			this.hasBeenRedeemed = true;
			// Tagged with "postcard" and the stage key as the transaction's source.
			Singleton<BingoPop>.Instance.userController.Inventory.Transaction(transaction, "postcard", this.stageKey);
		}

		this.OnPostCardRedeemComplete(true);
	}

	private void OnPostCardRedeemComplete(bool success)
	{
		if (success)
		{
			// A daily-bonus reward changes the bonus, so its timing is refreshed; a null reward
			// also takes this path.
			if (this.postcardReward == null || this.postcardReward.IsDailyBonus() == true)
			{
				// If the reward was the daily bonus, update the timing.
				Singleton<BingoPop>.Instance.userController.RefreshDailyBonus();
			}

			// Activates the stage's merged-piece item after the transaction has been applied.
			Singleton<BingoPop>.Instance.userController.Inventory.ActivateItem(ItemConstants.Postcard.Merged(this.stageKey));

			StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(this.stageKey);

			// The share window shows the postcard sprite from the stage's theme folder. Share
			// confirms and No rejects, and both close it.
			ShareWindowView shareWindow = ShareWindowView.InstantiateShareWindowView("BP#Share your achievement!", "Sprites/Stages/Themes/" + stage.stageRef + "/postcard", false, true, "BP#Share!", null, "BP#No", null, "Prefabs/Dialogs/ShareWindowView", true);
			shareWindow.localizedMessage = true;
			shareWindow.showCloseButton = DialogController.ConditionalBool.False;
			BDShare shareButton = shareWindow.AddConfirmButtonComponent<BDShare>();
			shareButton.shareWindowView = shareWindow;
			// The share text names the stage and attaches the image URL the user controller maps
			// for the stage reference plus "_postcard".
			shareButton.SetShareInfo("Postcard from Solitaire Wild!", string.Format("I collected a Postcard from {0} and wanted to share it. Join me in the stylish and exciting Solitaire Wild!", stage.name), Singleton<BingoPop>.Instance.userController.facebookShareImages.UrlForReference(stage.stageRef + "_postcard"));
			shareWindow.SetAutoCloseOnConfirm(true);
			shareWindow.SetAutoCloseOnReject(true);
			shareWindow.pulseConfirmButton();

			shareWindow.inGameFlow = this.inGameFlow;

			shareWindow.Show();
		}
		else
		{
			PostcardRedeemWindowView.ShowErrorMessage();
		}

		// The redeem window hides in both outcomes, leaving the share window or the error dialog
		// on screen.
		this.Hide(0f);
	}

	/// <summary>
	/// Static so other callers can show the same error dialog; it closes itself on Ok and is
	/// returned already shown.
	/// </summary>
	public static GenericWindowView ShowErrorMessage()
	{
		GenericWindowView genericWindowView = GenericWindowView.InstantiateGenericWindowView(
			"BP#Sorry, something went wrong,\\nplease try again.",
			ViewDescriptionHelper.GetView("ErrorView"), 
			"Sprites/Dialogs/Modals/somethingWentWrong",
			false,
			false,
			"BP#Ok");
		genericWindowView.SetAutoCloseOnConfirm(true);
		genericWindowView.Show();
		return genericWindowView;
	}
}
