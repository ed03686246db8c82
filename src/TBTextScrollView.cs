/*
 * Sets the ticker speed and writes the single, double, triple and mega amounts into their labels
 * as plain integers. The ticker's own text is not changed here.
 */
using UnityEngine;

public class TBTextScrollView : TopBarView 
{
	public TickerText scrollingText;
	public BPText singleText;
	public BPText doubleText;
	public BPText tripleText;
	public BPText megaText;
	
	public TBTextScrollView()
	{
	}
	
	public void UpdateText(int singleAmount, int doubleAmount, int tripleAmount, int megaAmount)
	{
		// Scrolling Text
		scrollingText.tickerSpeed = 60f;

		// Info Bar Text
		singleText.SetText(singleAmount.ToString());
		doubleText.SetText(doubleAmount.ToString());
		tripleText.SetText(tripleAmount.ToString());
		megaText.SetText(megaAmount.ToString());
	}
}
