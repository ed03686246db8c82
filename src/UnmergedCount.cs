/*
 * Shows the stage's unmerged piece count as text. When the count drops, the text does not jump to
 * the new value. A negative offset starts at the size of the drop, and a timer raises it by one
 * per tick, spreading the countdown over about 0.55 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnmergedCount : MonoBehaviour
{
	private string itemKey;
	private int temporaryOffset;
	private BPTimer timer;
	public bool hideTextOnZero = false;

	private void Start()
	{
		this.UpdateItemKey(LobbyController.CurrentStage().stageRef);
	}
	
	private void OnDestroy()
	{
		if (timer != null)
		{
			timer.Cancel();
			timer = null;
		}
		if (Singleton<BingoPop>.Instance && this.itemKey != null && Singleton<BingoPop>.Instance.userController != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(this.itemKey, this.QuantityChanged);
		}
	}

	private void UpdateItemKey(string key)
	{
		if (this.itemKey != null)
		{
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(this.itemKey, this.QuantityChanged);
		}

		this.itemKey = ItemConstants.Postcard.Unmerged(key);
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(this.itemKey, this.QuantityChanged, true);

	}

	private void UpdateText()
	{
		int quantity = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(this.itemKey);
		if(hideTextOnZero && quantity-temporaryOffset == 0){
			this.GetComponent<BPText>().SetText(string.Empty);
		}
		else {
			this.GetComponent<BPText>().SetText((quantity-temporaryOffset).ToString());
		}
	}

	public void ThemeChanged(object sender, object key, string theme, string oldTheme)
	{
		// A null theme keeps the current stage.
		if (theme != null)
		{
			this.UpdateItemKey(theme);
		}
	}

	public void QuantityChanged(object sender, object key, int quantity, int oldQuantity)
	{
		// A new change cancels any countdown in progress so two timers never step the same offset.
		if (timer != null)
		{
			timer.Cancel();
			timer = null;
		}

		temporaryOffset = 0;
		if(quantity < oldQuantity)
		{
			// For example, going from 7 to 3 gives an offset of -4 and 0.55 / 4 = 0.1375 seconds
			// between steps, so the text reads 7, 6, 5, 4, 3.
			temporaryOffset = quantity - oldQuantity;
			float delay = -0.55f/temporaryOffset;
			timer = BPTimerController.ScheduleTimer(0f, () =>
				{
					if(temporaryOffset<0){
						temporaryOffset++;
						this.UpdateText();

						if(temporaryOffset==0){
							timer.Cancel();
							timer = null;
						}
					}
				}, delay);
		}
		this.UpdateText();
	}
}
