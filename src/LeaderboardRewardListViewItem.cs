/*
 * One reward row: a rank badge and label for the reward's rank range, and an amount line that
 * names what is won. Everything is built in Start from the RewardInfo held in data, so data must
 * be set before Start runs. The styling matches the collection reward row, but here the background
 * paths are instance fields that default to LeaderListViewItem's shared sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardRewardListViewItem : ListViewItem
{
	public BPText amountText;
	public BPText rankText;
	public BPDynamicImage colouredRankBackground;

	/// <summary>
	/// These are public fields, so a prefab can override each path in the inspector.
	/// </summary>
	public string firstPlaceBackgroundPath = LeaderListViewItem.FirstPlaceBackgroundPath;
	public string secondPlaceBackgroundPath = LeaderListViewItem.SecondPlaceBackgroundPath;
	public string thirdPlaceBackgroundPath = LeaderListViewItem.ThirdPlaceBackgroundPath;
	public string nthPlaceBackgroundPath = LeaderListViewItem.NthPlaceBackgroundPath;

	LeaderboardData.RewardInfo info { get { return data as LeaderboardData.RewardInfo; } }

	void Start()
	{
		string rankString = string.Empty;

		// A single rank of 1, 2 or 3 gets a badge, a metal outline and a localized ordinal. A
		// range or any lower rank shows digits such as "4-10".
		if(info.rangeUpper == info.rangeLower && info.rangeUpper <= 3)
		{
			if(info.rangeUpper == 1)
			{
				colouredRankBackground.image.sprite = Resources.Load<Sprite>(firstPlaceBackgroundPath);
				colouredRankBackground.gameObject.SetActive(true);
				rankText.SetOutlineColor(BPColor.DarkGold);
				rankText.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
				rankText.GetTextComponent().fontSize = 48;
				rankText.GetTextComponent().lineSpacing = 0.8f;
				rankString = LM.Text("BP#1st");
			}
			else if(info.rangeUpper == 2)
			{
				colouredRankBackground.image.sprite = Resources.Load<Sprite>(secondPlaceBackgroundPath);
				colouredRankBackground.gameObject.SetActive(true);
				rankText.SetOutlineColor(BPColor.DarkSilver);
				rankText.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
				rankText.GetTextComponent().fontSize = 48;
				rankText.GetTextComponent().lineSpacing = 0.8f;
				rankString = LM.Text("BP#2nd");
			}
			else if(info.rangeUpper == 3)
			{
				colouredRankBackground.image.sprite = Resources.Load<Sprite>(thirdPlaceBackgroundPath);
				colouredRankBackground.gameObject.SetActive(true);
				rankText.SetOutlineColor(BPColor.DarkBronze);
				rankText.GetTextComponent().font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
				rankText.GetTextComponent().fontSize = 48;
				rankText.GetTextComponent().lineSpacing = 0.8f;
				rankString = LM.Text("BP#3rd");
			}
		}
		else
		{
			colouredRankBackground.image.sprite = Resources.Load<Sprite>(nthPlaceBackgroundPath);
			rankText.SetOutlineColor(BPColor.DarkRed);
			rankText.GetTextComponent().font = Resources.Load<Font>("Fonts/HammersmithOne");
			rankText.GetTextComponent().lineSpacing = 1f;
			rankText.GetTextComponent().fontSize = 32;
			rankString = info.rangeLower == info.rangeUpper ? info.rangeLower.ToString() : info.rangeLower + "-" + info.rangeUpper;
		}
		rankText.SetText(rankString);
		
		// Long labels shrink: "1001-5000" is 9 characters and gets 18, and "11-100" is 6
		// characters and gets 24.
		if(rankString.Length >= 8)
		{
			rankText.GetTextComponent().fontSize = 18;
		}
		else if(rankString.Length >= 6)
		{
			rankText.GetTextComponent().fontSize = 24;
		}

		// A reward with no item uses the BP#Cherries key when the amount is above 1 and the
		// BP#Cherry key otherwise, so both 0 and 1 take the singular key.
		if(info.reward == null)
		{
			int amount = info.amount;
			amountText.SetText(amount + " " + (amount > 1 ? LM.Text("BP#Cherries") : LM.Text("BP#Cherry")));
		}
		else
		{
			// An item reward shows its scaled amount rounded by Mathf.RoundToInt, which rounds
			// halves to even: 2.6 gives 3 and 2.5 gives 2. The name lookup gets that same rounded
			// count.
			float amount = info.GetScaledAmount();
			int roundedAmount = Mathf.RoundToInt(amount);
			amountText.SetText(roundedAmount + " " + InventoryHelper.GetInventoryNameFromObtainableName(info.reward.ItemName, roundedAmount));
		}
	}

	/// <summary>
	/// Reports sizeDelta, which equals the drawn size only when the anchors don't stretch.
	/// </summary>
	public override Vector2 GetSize()
	{
		return this.GetRectTransform().sizeDelta;
	}
}
