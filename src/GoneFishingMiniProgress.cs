/*
 * Drives the small star progress bar on the fishing summary. SetPrize shows progress within the
 * current reward level, and AnimateToTarget sets where the bar should move. The fill coroutine
 * then runs from OnEnable. When the new total crosses into the next level, the bar fills to full,
 * resets to empty, and fills again within the new level's range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GoneFishingMiniProgress : MonoBehaviour
{
	private const string progressString = "{0}/{1}";

	public BPText ProgressText;

	public BPText PrizeText;

	public BPDynamicImage PrizeImage;

	public Image ProgressMeter;

	private int savedTargetValue;

	private int nextTargetValue;

	private StageData stageData;

	private List<int> starsForReward;

	private int StarOffsetValue;

	private float ProgressBarAnimatetarget;

	private Action OnFillComplete;

	private float ValueToAnimateTo;

	private int ActualStarValue;

	public void SetPrize(int _earned)
	{
		stageData = LobbyController.CurrentStage();
		starsForReward = stageData.goneFishinStageData.starsForReward;
		// Progress is measured within a level. For example, with starsForReward [5, 12, 20], 7
		// stars and a returned level of 1, the offset is 5, the target is 12 − 5 = 7, and the bar
		// shows 2/7.
		int rewardLevelForStarCount = GoneFishinStarProgressBar.GetRewardLevelForStarCount(_earned);
		if (rewardLevelForStarCount >= 1)
		{
			StarOffsetValue = starsForReward[rewardLevelForStarCount - 1];
		}
		savedTargetValue = starsForReward[rewardLevelForStarCount] - StarOffsetValue;
		_earned -= StarOffsetValue;
		ProgressMeter.fillAmount = (float)_earned / (float)savedTargetValue;
		ProgressText.SetText(string.Format("{0}/{1}", _earned, savedTargetValue));
		string inventoryItemSpritePath = InventoryHelper.GetInventoryItemSpritePath("dailybonus");
		ResourceHelper.LoadSprite(inventoryItemSpritePath, PrizeImageLoaded);
		PrizeText.SetText(string.Format("+{0}", 1.ToString()));
	}

	private void PrizeImageLoaded(bool success, UnityEngine.Object sprite)
	{
		if (success)
		{
			PrizeImage.SetSprite(sprite as Sprite);
		}
	}

	public bool AnimateToTarget(int _newStarValue)
	{
		ValueToAnimateTo = _newStarValue;
		int rewardLevelForStarCount = GoneFishinStarProgressBar.GetRewardLevelForStarCount(_newStarValue);
		int starOffset = 0;
		if (rewardLevelForStarCount >= 1)
		{
			starOffset = starsForReward[rewardLevelForStarCount - 1];
		}
		// A changed offset means the new total sits in another level. The bar first fills to full,
		// then TriggerAnimateAgain refills it to the fraction within the new level. For example,
		// moving to offset 12 with 14 stars gives a next target of 8 and a refill to 0.25.
		if (StarOffsetValue != starOffset)
		{
			ProgressBarAnimatetarget = 1f;
			OnFillComplete += TriggerAnimateAgain;
			StarOffsetValue = starOffset;
			ValueToAnimateTo -= StarOffsetValue;
			ActualStarValue = (int)ValueToAnimateTo;
			nextTargetValue = starsForReward[rewardLevelForStarCount] - StarOffsetValue;
			ValueToAnimateTo /= (float)nextTargetValue;
			return true;
		}
		_newStarValue -= StarOffsetValue;
		ActualStarValue = _newStarValue;
		// Within the same level the target is the fraction of savedTargetValue, which SetPrize
		// set. This means SetPrize must run first.
		ProgressBarAnimatetarget = (float)_newStarValue / (float)savedTargetValue;
		return false;
	}

	private void TriggerAnimateAgain()
	{
		OnFillComplete -= TriggerAnimateAgain;
		savedTargetValue = nextTargetValue;
		ProgressMeter.fillAmount = 0f;
		StartCoroutine(FillBar(ValueToAnimateTo));
	}

	private void OnEnable()
	{
		// The fill only starts when the object is enabled, so the target has to be set before the
		// bar becomes active.
		if (!(ProgressBarAnimatetarget <= 0f))
		{
			StartCoroutine(FillBar(ProgressBarAnimatetarget));
		}
	}

	private IEnumerator FillBar(float _target)
	{
		float _current = ProgressMeter.fillAmount;
		float TargetTime = 1f;
		float counter = 0f;
		// The bar interpolates over one second of frame time, and the text shows the rounded star
		// count the current fill stands for. At the end it snaps to the target, shows the exact
		// star count, and then runs any chained refill.
		while (counter < TargetTime)
		{
			float timeFactor = counter / TargetTime;
			ProgressMeter.fillAmount = Mathf.Lerp(_current, _target, timeFactor);
			float textValue = ProgressMeter.fillAmount * (float)savedTargetValue;
			ProgressText.SetText(string.Format("{0}/{1}", Mathf.RoundToInt(textValue), savedTargetValue));
			counter += Time.deltaTime;
			yield return null;
		}
		ProgressMeter.fillAmount = _target;
		ProgressText.SetText(string.Format("{0}/{1}", ActualStarValue.ToString(), savedTargetValue));
		if (OnFillComplete != null)
		{
			OnFillComplete();
		}
	}
}
