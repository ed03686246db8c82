/*
 * A prize cell that shows a reward's scaled amount at once and sets its inventory icon when
 * ResourceHelper's sprite load calls back.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPrizeComponentView : MonoBehaviour
{
	public Image icon;
	public Text text;

	public void Setup(LeaderboardData.RewardInfo rewardInfo)
	{
		string iconPath = InventoryHelper.GetInventoryItemSpritePath(rewardInfo.reward.ItemName);
		ResourceHelper.LoadSprite(iconPath, OnIconLoaded);
		text.text = rewardInfo.GetScaledAmount().ToString();
	}

	void OnIconLoaded(bool success, UnityEngine.Object sprite)
	{
		icon.sprite = sprite as Sprite;
	}
}
