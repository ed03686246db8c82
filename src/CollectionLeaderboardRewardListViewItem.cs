/*
 * Styles the rank label of one reward band row. A single rank from 1 to 3 gets its place sprite, a
 * metal-coloured outline, a large display font and a localized ordinal. Any other rank, or any
 * range, gets the generic place sprite, a dark red outline and plain digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectionLeaderboardRewardListViewItem : MonoBehaviour
{
	public RectTransform prizeParent;
	public Image rankBackground;
	public Text rankText;

	public void Setup(int lower, int upper)
	{
		string rankString = string.Empty;

		// Only a single-rank band of 1, 2 or 3 takes this branch. A band such as 1-3 goes to the
		// else branch and shows "1-3".
		if(lower == upper && upper <= 3)
		{
			if(upper == 1)
			{
				rankBackground.sprite = Resources.Load<Sprite>(LeaderListViewItem.FirstPlaceBackgroundPath);
				rankBackground.gameObject.SetActive(true);
				SetOutlineColour(BPColor.DarkGold);
				rankText.font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
				rankText.fontSize = 48;
				rankText.lineSpacing = 0.8f;
				rankString = LM.Text("BP#1st");
			}
			else if(upper == 2)
			{
				rankBackground.sprite = Resources.Load<Sprite>(LeaderListViewItem.SecondPlaceBackgroundPath);
				rankBackground.gameObject.SetActive(true);
				SetOutlineColour(BPColor.DarkSilver);
				rankText.font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
				rankText.fontSize = 48;
				rankText.lineSpacing = 0.8f;
				rankString = LM.Text("BP#2nd");
			}
			else if(upper == 3)
			{
				rankBackground.sprite = Resources.Load<Sprite>(LeaderListViewItem.ThirdPlaceBackgroundPath);
				rankBackground.gameObject.SetActive(true);
				SetOutlineColour(BPColor.DarkBronze);
				rankText.font = Resources.Load<Font>("Fonts/HVDComicSerifPro");
				rankText.fontSize = 48;
				rankText.lineSpacing = 0.8f;
				rankString = LM.Text("BP#3rd");
			}
		}
		else
		{
			rankBackground.sprite = Resources.Load<Sprite>(LeaderListViewItem.NthPlaceBackgroundPath);
			SetOutlineColour(BPColor.DarkRed);
			rankText.font = Resources.Load<Font>("Fonts/HammersmithOne");
			rankText.lineSpacing = 1f;
			rankText.fontSize = 32;
			rankString = lower == upper ? lower.ToString() : lower + "-" + upper;
		}
		rankText.text = rankString;

		// This runs after the style is set and overrides its size for long labels: "100-1000" (8
		// characters) gets 18, and "10-100" (6 characters) gets 24.
		if(rankString.Length >= 8)
		{
			rankText.fontSize = 18;
		}
		else if(rankString.Length >= 6)
		{
			rankText.fontSize = 24;
		}
	}

	void SetOutlineColour(Color colour)
	{
		// Fetches or adds the label's Outline component and sets only its effect colour.
		Outline outline = rankText.gameObject.GetOrAddComponent<Outline>();
		outline.effectColor = colour;
	}
}
