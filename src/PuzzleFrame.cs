/*
 * Draws a frame around the puzzle whose style follows how many times the current stage's puzzle
 * has been completed. It observes the stage's merged and completed postcard items and redraws on
 * any change. It stops observing when the stage key changes or the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleFrame : MonoBehaviour
{
	public Image FrameImage;
	private string stageKey;

	private string GoldFramePath = "Sprites/Postcards/frameGold";

	private string SilverFramePath = "Sprites/Postcards/frameSilver";

	private string BronzeFramePath = "Sprites/Postcards/frameBronze";

	public Vector2 BronzeDimensions;
	public Vector2 SilverDimensions;
	public Vector2 GoldDimensions;

	private void Start()
	{
		this.UpdateStageKey(LobbyController.CurrentStage().stageRef);
	}

	/// <summary>
	/// Old observers are removed before the key changes, because removal needs the old key;
	/// otherwise callbacks would keep arriving for the previous stage.
	/// </summary>
	private void UpdateStageKey(string stageKey)
	{
		if (this.stageKey != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), this.QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), this.QuantityChanged);
		}

		this.stageKey = stageKey;

		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), this.QuantityChanged, true);
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), this.QuantityChanged, true);

		// Draws once now instead of waiting for the first quantity change.
		this.UpdateValues();
	}

	public void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
	{
		this.UpdateValues();
	} 

	private void UpdateValues()
	{
		int completions = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(this.stageKey));
		// Zero completions hide the frame, 1 gives bronze, 2 gives silver, and any higher count
		// stays gold. Each style also resizes this object's rect to its configured dimensions.
		switch (completions) {
		case 0:
			FrameImage.enabled = false;
			break;
		case 1:
			FrameImage.enabled = true;
			FrameImage.sprite = Resources.Load<Sprite>(this.BronzeFramePath);

			this.GetRectTransform().sizeDelta = BronzeDimensions;
			break;
		case 2:
			FrameImage.enabled = true;
			FrameImage.sprite = Resources.Load<Sprite>(this.SilverFramePath);
			this.GetRectTransform().sizeDelta = SilverDimensions;
			break;
		default:
			FrameImage.enabled = true;
			FrameImage.sprite = Resources.Load<Sprite>(this.GoldFramePath);
			this.GetRectTransform().sizeDelta = GoldDimensions;
			break;
		}
	}


	/// <summary>
	/// Unregisters so the inventory keeps no callback to a destroyed component.
	/// </summary>
	private void OnDestroy()
	{
		if (this.stageKey != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), this.QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), this.QuantityChanged);
		}
	}
}
