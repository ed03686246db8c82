/*
 * Shows a card reward's icon and optional corner background, and fades them out with particles
 * once the card reaches a foundation. Initialize picks sprites by reward type. OnAddToFoundation
 * records a start time and sets awarded, and Update starts the animation animationDelay seconds
 * later. OnUndo fades the images back in and cancels a pending start, but only when the undone
 * move had not claimed the reward. The awarded flag keeps repeated foundation calls from
 * restarting the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class SolitaireCardRewardView : MonoBehaviour
{
	public GameObject particlesPrefab;

	public Image rewardImage1;
	public Image rewardBackground;

	bool awarded = false;

	/// <summary>
	/// A value of -1 means no animation is pending; Update treats any value above zero as a
	/// request.
	/// </summary>
	float addedTime = -1;
	float animationDelay = 0.5f;

	public void Initialize (SolitaireCardRewardData rewardData)
	{
		SetImagesBasedOnReward(rewardData);
	}

	void Update()
	{
		// Example: added at 10.0 s with a 0.5 s delay, the animation starts on the first frame
		// after 10.5 s. Resetting addedTime first makes it run only once.
		if(this.addedTime > 0 && Time.time > this.addedTime + this.animationDelay)
		{
			this.addedTime = -1;
			ShowAddToFoundationAnimation ();
		}
	}

	protected void ShowAddToFoundationAnimation()
	{
		if(this.rewardBackground != null){
			this.rewardBackground.CrossFadeAlpha(0, .45f,false);
		}
		ShowParticlesAtImage (this.rewardImage1);
		this.rewardImage1.CrossFadeAlpha(0,.2f, false);
	}

	public void OnAddToFoundation()
	{
		if(!this.awarded)
		{
			this.addedTime = Time.time;
			this.awarded = true;
		}
	}

	public void OnUndo (SolitaireCardMove move)
	{
		// Fading back in over 0.05 s makes the restore look almost instant.
		if(this.awarded && !move.wasRewardClaimed)
		{
			this.awarded = false;
			// Clearing the pending time cancels an animation that Update has not yet started, so
			// an undo within the delay leaves both images visible.
			this.addedTime = -1;
			this.rewardImage1.CrossFadeAlpha(1,.05f, false);
			if(this.rewardBackground != null)
			{
				this.rewardBackground.CrossFadeAlpha(1,.05f,false);
			}
		}
	}

	private void ShowParticlesAtImage(Image image)
	{
		var go = Instantiate(this.particlesPrefab) as GameObject;
		// With worldPositionStays false, the particles sit at the image's local origin.
		go.transform.SetParent(image.transform,false);

		// The negated Euler angles of the image's local rotation become the particles' local
		// rotation, which offsets the image's tilt.
		var resetRotation = image.transform.localRotation.eulerAngles * -1;
		go.transform.localRotation = Quaternion.Euler(resetRotation);

		var particleSystem = go.GetComponent<BPParticleSystem> ();
		// The particles reuse the reward icon's sprite.
		particleSystem.particleSprite = image.sprite;
	}

	void SetImagesBasedOnReward(SolitaireCardRewardData rewardData)
	{
		string imagePath = GetImagePath(rewardData);
		string backgroundImagePath = GetBackgroundImagePath(rewardData);

		// A null or empty icon path, which GetImagePath returns for any unhandled reward type,
		// hides both images and skips loading.
		if(string.IsNullOrEmpty(imagePath))
		{
			this.rewardImage1.enabled = false;
			if(this.rewardBackground != null)
			{
				this.rewardBackground.enabled = false;
			}
			return;
		}

		if(this.rewardBackground != null && string.IsNullOrEmpty(backgroundImagePath))
		{
			this.rewardBackground.enabled = false;
		}
		// In normal play, sprites are set from ResourceHelper's callback. When the scene was run
		// directly, Resources.Load assigns the icon on the spot.
		if(!SolitaireGameSceneController.RanGameDirectlyFromGameScene)
		{
			ResourceHelper.LoadSprite(imagePath, (bool success, Sprite sprite) => {
				this.rewardImage1.sprite = sprite;
			},false);
		}
		else
		{
			Sprite sprite = Resources.Load<Sprite>(imagePath);
			this.rewardImage1.sprite = sprite;
		}

		// The background is only loaded through ResourceHelper, and only assigned on success. When
		// the scene was run directly, the background keeps its existing sprite.
		if(!SolitaireGameSceneController.RanGameDirectlyFromGameScene && this.rewardBackground != null && !string.IsNullOrEmpty(backgroundImagePath))
		{
			ResourceHelper.LoadSprite(backgroundImagePath, (bool success, Sprite sprite) => {
				if(success){
					this.rewardBackground.sprite = sprite;
				}
			},false);
		}
	}

	/// <summary>
	/// For reward types without a case, the bare folder prefix is returned. That path is not empty,
	/// so the emptiness check in SetImagesBasedOnReward does not hide the background for such
	/// types.
	/// </summary>
	string GetBackgroundImagePath(SolitaireCardRewardData rewardData)
	{
		string imagePath = "Assets/Bundles/Auto/Sprites/Game/";
		switch(rewardData.rewardType)
		{
		case SolitaireCardRewardType.cherry:
			imagePath += "cardcorner-badge_CHERRIES.png";
			break;
			
		case SolitaireCardRewardType.xp:
			imagePath += "cardcorner-badge_XP.png";
			break;
			
		case SolitaireCardRewardType.puzzle:
			imagePath += "cardcorner-badge_PUZZLE.png";
			break;

		case SolitaireCardRewardType.collection:
			imagePath += "cardcorner-badge_COLLECTIBLE.png";
			break;
		}
		return imagePath;
	}

	/// <summary>
	/// Returns null for types without a case. For collection rewards, the catalogue item's "image"
	/// is preferred, then "sprite_small", then a default icon.
	/// </summary>
	public static string GetImagePath(SolitaireCardRewardData rewardData)
	{
		string imagePath = null;
		switch(rewardData.rewardType)
		{
		case SolitaireCardRewardType.cherry:
			imagePath = "Sprites/Icons/iconTokens";
			break;

		case SolitaireCardRewardType.xp:
			imagePath = "Sprites/Icons/iconXP";
			break;

		case SolitaireCardRewardType.puzzle:
			imagePath = "Sprites/Icons/iconPostcardGold";
			break;

		case SolitaireCardRewardType.collection:
			Item item = Singleton<BingoPop>.Instance.itemCatalogue.GetItem(rewardData.GetItemKey());
			string itemImage = null;
			if(item.ContainsKeyAndValueNotNull("image"))
			{
				itemImage = item["image"].ToString();
			}
			else if (item.ContainsKeyAndValueNotNull("sprite_small"))
			{
				itemImage = item["sprite_small"].ToString();
			}

			if(itemImage != null)
			{
				imagePath = itemImage;
			}
			else{
				imagePath = "Sprites/Icons/vegetablecollectionSummaryIcon";
			}
			break;
		}
		return imagePath;
	}
}
