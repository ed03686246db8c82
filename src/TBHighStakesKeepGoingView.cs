/*
 * Fills the keep-going top bar with the badge sprite for the next bingo multiple (2, 3 or 4) and
 * with the cherry count. Any other count leaves the current sprite as it is, and the badge's
 * visibility is never touched.
 */
using UnityEngine;
using UnityEngine.UI;

public class TBHighStakesKeepGoingView : TopBarView 
{
	public Image multipleImage;
	public BPText cherryText;
	public Sprite doubleBingo;
	public Sprite tripleBingo;
	public Sprite megaBingo;
	
	public TBHighStakesKeepGoingView()
	{
	}

	public void SetupView(int nextNumBingos, int numCherries)
	{
		switch (nextNumBingos) {
		case 2:
			multipleImage.sprite = doubleBingo;
			break;
		case 3:
			multipleImage.sprite = tripleBingo;
			break;
		case 4:
			multipleImage.sprite = megaBingo;
			break;
		}
		cherryText.SetText(numCherries.ToString());
	}
}
