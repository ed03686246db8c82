/*
 * A prize cell that sets its icon from a path and shows the quantity as plain digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPrizeItemView : MonoBehaviour 
{
	public BPDynamicImage icon;
	public Text amount;

	public void Configure(string iconPath, int quantity)
	{
		icon.SetBaseSprite(iconPath);
		amount.text = quantity.ToString();
	}
}
