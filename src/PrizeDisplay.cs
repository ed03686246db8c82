/*
 * Shows one reward tier: an icon loaded asynchronously, a value, secondary text, and a check mark
 * once the tier is earned.
 */
using System;
using UnityEngine;

public class PrizeDisplay : MonoBehaviour {

	public BPDynamicImage PrizeImage;
	public BPText PrizeValueText;
	public BPText PrizeSecondaryText;
	public GameObject PrizeCollectedCheckMark;
	
	public void SetPrizeState(string _image, string _value, string _secondaryText)
	{
		ResourceHelper.LoadSprite(_image, this.PrizeImageLoaded, false);
		PrizeValueText.SetText(_value);
		PrizeSecondaryText.SetText(_secondaryText);
	}

	public void SetPrizeEarned(bool _earned)
	{
		PrizeCollectedCheckMark.SetActive(_earned) ;
	}

	private void PrizeImageLoaded(bool success, UnityEngine.Object sprite)
	{
		// A failed load keeps the image's previous sprite.
		if (success)
		{
			PrizeImage.SetSprite(sprite as Sprite);
		}
	}


	
}
