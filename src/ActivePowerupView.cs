/*
 * Shows the selected power-up icon and flashes a glow when the power-up meter reaches full or
 * empty. BounceIcon starts a glow fade-in, and when that fade-in completes it calls ColorBack.
 * While this transition is running, SelectedPowerUpChanged stores the new sprite in targetImage,
 * or marks the view to hide, instead of applying it at once. ColorBack then either hides the
 * object or fades the glow out and applies the stored sprite, and clears the transition flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivePowerupView : MonoBehaviour
{

	public BPDynamicImage _image;
	public Image glowSprite;

	private bool PowerupTransition;
	private string targetImage;
	private bool HideAfterSwitch;
	private Color whiteClear = new Color (1f, 1f, 1f, 0f);

	void Start()
	{		
		GameController.KV().AddValueObserver (GameData.KV.SelectedPowerUp, SelectedPowerUpChanged, true);
		GameController.KV().AddValueObserver (GameData.KV.PowerUpMeterLevel, BounceIcon, true);
		glowSprite.color = Color.clear;
	}

	void OnDestroy ()
	{
		if (Singleton<BingoPop>.Instance != null) {
			GameController.KV().RemoveValueObserver(GameData.KV.SelectedPowerUp, SelectedPowerUpChanged);
			GameController.KV().RemoveValueObserver(GameData.KV.PowerUpMeterLevel, BounceIcon);
		}
	}
	

	public void BounceIcon(object sender, object key, float _powerLevel, float _oldLevel)
	{
		// Exactly 0 or 1 means the meter has just emptied or filled; any level in between only
		// jiggles the icon.
		if(_powerLevel == 1 || _powerLevel == 0)
		{
			PowerupTransition = true;
			Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor( glowSprite, Color.white, 0.5f, ColorBack);
		}
		else
		{
			Animated2D.PopAndJiggle( _image.gameObject, 0.3f, 0, null );
		}
	}
	
	public void SelectedPowerUpChanged(object sender, object key, PowerUpData _data, PowerUpData _oldData)
	{
		if(_data != null)
		{
			HideAfterSwitch = false;
			gameObject.SetActive(true);
			if(PowerupTransition)
			{
				// The sprite swap waits until ColorBack runs at the end of the glow fade-in.
				targetImage = _data.Image();
			}
			else
			{
				_image.SetBaseSprite(_data.Image());
			}

		}
		else
		{
			HideAfterSwitch = true;
		}
	}

	private void ColorBack()
	{
		// A null selection during the transition wins: the view hides and any stored sprite is
		// dropped.
		if (HideAfterSwitch) {
			gameObject.SetActive (false);
			glowSprite.color = Color.clear;
			PowerupTransition = false;
			targetImage = null;
		} else {
			Singleton<BingoPop>.Instance.velrilixAnim.ChangeColor( glowSprite, whiteClear, 1f);
			if(!StringExtensions.IsNullOrEmpty(targetImage))
			{
				_image.SetBaseSprite(targetImage);
				targetImage = null;
			}
			PowerupTransition = false;
		}
	}
}
