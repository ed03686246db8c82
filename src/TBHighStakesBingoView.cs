/*
 * Sets up the high-stakes bingo top bar. The number of bingos picks a multiplier badge sprite,
 * which is hidden for a single bingo, and the cherry count is shown as the payout text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TBHighStakesBingoView : TopBarView
{
	public Image multipleImage;
	public BPText payoutText;
	public Sprite doubleBingo;
	public Sprite tripleBingo;
	public Sprite megaBingo;

	public TBHighStakesBingoView()
	{
	}

	public void SetupBingo(int numBingos, int numCherries)
	{
		// Counts outside 1 to 4 leave the badge's visibility and sprite as they were.
		switch (numBingos) {
		case 1:
			multipleImage.gameObject.SetActive(false);
			break;
		case 2:
			multipleImage.gameObject.SetActive(true);
			multipleImage.sprite = doubleBingo;
			break;
		case 3:
			multipleImage.gameObject.SetActive(true);
			multipleImage.sprite = tripleBingo;
			break;
		case 4:
			multipleImage.gameObject.SetActive(true);
			multipleImage.sprite = megaBingo;
			break;
		}

		payoutText.SetText(numCherries.ToString());
	}
}
