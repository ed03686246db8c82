/*
 * Animates a progress bar across three reward tiers for the current stage, marks which tier prizes
 * are earned, and fills each prize display from the stage's reward data. It observes the stage's
 * merged and completed postcard items and recomputes everything on any change. The stars are
 * always set to completions minus one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PuzzleMeterView : MonoBehaviour
{
	public Image ProgressBar;

	public PostcardStarsLobby StarController;

	/// <summary>
	/// Indexed by zero-based tier; a display is marked earned when its index is below the
	/// completion count.
	/// </summary>
	public PrizeDisplay[] PuzzlePrizes;

	[Header("Animation Variables")]
	public float AnimationLength;
	public AnimationCurve AnimationEase;

	private string stageKey;
	
	/// <summary>
	/// False until the first update, which also writes the computed progress straight into the fill
	/// amount.
	/// </summary>
	private bool HasInitialized = false;

	private Coroutine meterRoutine;

	/// <summary>
	/// These split the bar into three segments: 0 to 0.27 for the first tier, 0.27 to 0.613 for the
	/// second, and 0.613 to 1 for the third.
	/// </summary>
	private float bronzeMeterValue = 0.27f;
	private float silverMeterValue = 0.613f;
	
	private void Start()
	{
		this.UpdateStageKey(LobbyController.CurrentStage().stageRef);
	}

	private void UpdateStageKey(string stageKey)
	{
		if (this.stageKey != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), this.QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), this.QuantityChanged);
		}

		this.stageKey = stageKey;

		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), this.QuantityChanged, true);
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), this.QuantityChanged, true);

		int completions = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(this.stageKey));

		// With no completions this passes -1.
		this.StarController.SetStars(completions - 1);
	}

	public void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
	{
		this.UpdateValues();
	} 

	private void OnDestroy()
	{
		if (this.stageKey != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), this.QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), this.QuantityChanged);
		}
	}

	private void UpdateValues()
	{
		int merged = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Merged(this.stageKey));
		StageData stage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(this.stageKey);
		int completions = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(this.stageKey));
		float progress = 0f;

		this.StarController.SetStars(completions - 1);

		// Merged counts every piece ever merged, so earlier tiers' piece counts are subtracted and
		// only the remainder fills the current segment. Take 12 pieces per tier. With 0
		// completions and 6 merged, progress is 6/12 × 0.27 = 0.135. With 1 completion and 18
		// merged, it is 0.27 + 6/12 × 0.343 ≈ 0.441. Three or more completions fill the bar.
		switch (completions) {
		case 0:
			progress = 0f;
			progress += (float)merged / (float)stage.CurrentPostcardPieceCount() * bronzeMeterValue;
			break;
		case 1:
			progress = bronzeMeterValue;
			int remaining = merged - stage.GetCurrentPostcardRewardForCompletion(0).numPieces;
			progress += (float)remaining / (float)stage.CurrentPostcardPieceCount() * (silverMeterValue - bronzeMeterValue);
			break;
		case 2:
			progress = silverMeterValue;
			int silverAmount = merged - stage.GetCurrentPostcardRewardForCompletion(1).numPieces - stage.GetCurrentPostcardRewardForCompletion(0).numPieces;
			progress += (float)silverAmount / (float)stage.CurrentPostcardPieceCount() * (1-silverMeterValue);
			break;
		default:
			progress = 1f;
			break;
		}

		if (this.meterRoutine != null)
		{
			this.StopCoroutine(this.meterRoutine);
			this.meterRoutine = null;
		}
		// Animates from whatever fill the bar shows now to the new progress over AnimationLength.
		if (HasInitialized)
		{
			this.meterRoutine = this.StartCoroutine(MeterAnimator(this.ProgressBar.fillAmount,progress));
		}

		if (!HasInitialized)
		{
			this.ProgressBar.fillAmount = progress;
			HasInitialized = true;
		}
		else
		{
			this.StarController.SetStars(completions - 1);
		}

		for (int tier = 0; tier < this.PuzzlePrizes.Length; tier++)
		{
			if (tier < completions)
			{
				this.PuzzlePrizes[tier].SetPrizeEarned(true);
			}
			else
			{
				this.PuzzlePrizes[tier].SetPrizeEarned(false);
			}

			PostcardRewardData reward = stage.GetCurrentPostcardRewardForCompletion(tier);
			// A tier without reward data is logged and skipped after its earned flag is set,
			// leaving its icon and text unchanged.
			if (reward == null)
			{
				VelrilixDebug.LogError("PuzzleMeterView:UpdateValues - invalid completion tier [Value=" + tier + "]");
				continue;
			}

			RewardGroupData groupData = reward.GetRewards();
			int totalRewards = 0;
			bool hasDailyBonus = false;
			string iconPath = string.Empty;
			string secondaryText = string.Empty;
			// Quantities of all rewards in the tier are summed into one number, and the icon comes
			// from the last reward processed.
			foreach (RewardData rewardData in groupData.Rewards)
			{
				// Items whose name contains "puzzle_reward" stand for a daily-bonus increase.
				// Their quantity is the sum over the reward group named by the catalogue item, and
				// the display gets the daily-bonus icon and label.
				if (rewardData.ItemName.Contains("puzzle_reward"))
				{
					hasDailyBonus = true;

					Item dailyBonusItem = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(rewardData.ItemName);
					if (dailyBonusItem.ContainsKeyAndValueNotNull("reward_group"))
					{
						RewardGroupData dailyBonusGroup = Singleton<BingoPop>.Instance.userController.rewardGroups.GetRewardGroup(dailyBonusItem["reward_group"].ToString());
						if (dailyBonusGroup != null)
						{
							foreach (RewardData dailyBonusRewardData in dailyBonusGroup.Rewards)
							{
								totalRewards += dailyBonusRewardData.GetQuantity();
							}
						}
					}
					iconPath = InventoryHelper.GetInventoryItemSpritePath("dailybonus");
					secondaryText = "Daily Bonus";
				}
				else
				{
					totalRewards += rewardData.GetQuantity();
					iconPath = InventoryHelper.GetInventoryItemSpritePath(rewardData.ItemName);
				}
			}

			string prizeString;
			// Daily-bonus values get a leading "+", e.g. "+5"; plain rewards show the bare number.
			if (hasDailyBonus == true)
			{
				prizeString = "+" + totalRewards;
			}
			else
			{
				prizeString = totalRewards.ToString();
			}

			this.PuzzlePrizes[tier].SetPrizeState(iconPath, prizeString, secondaryText);
		}
	}

	#region --- Update ---

	/// <summary>
	/// Feeds normalised time from 0 toward 1 through the ease curve and writes the interpolated
	/// fill each frame until AnimationLength seconds have passed.
	/// </summary>
	private IEnumerator MeterAnimator(float _meterStart,float _meterFinal)
	{
		float _duration = 0.0f;

		while (_duration < this.AnimationLength)
		{
			float _lerp = _duration/this.AnimationLength;

			this.ProgressBar.fillAmount = Mathf.Lerp(_meterStart,_meterFinal,this.AnimationEase.Evaluate(_lerp));
			_duration+= Time.deltaTime;

			yield return null;
		}

		this.ProgressBar.fillAmount = Mathf.Lerp(_meterStart,_meterFinal,this.AnimationEase.Evaluate(1f));
	}
	#endregion
}
