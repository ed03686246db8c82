/*
 * Shows the current stage's active merged piece count against the current postcard's piece total,
 * counting up one step at a time when the count rises. Start subscribes QuantityChanged to the
 * stage's merged and complete items, and every change runs UpdateValues. UpdateValues stores the
 * new quantity and, on an increase, sets a temporaryOffset that a repeating timer lowers by one
 * per tick. UpdateText shows quantity minus that offset, or hides the pieces-remaining object once
 * every reward is redeemed.
 */
using UnityEngine;
using System;

public class MergedCount : MonoBehaviour {
	/// <summary>
	/// Marks that no count has been read yet, so the first reading is shown at once instead of
	/// counted up.
	/// </summary>
	private const int UnsetQuantity = -999;

	public GameObject PiecesRemainingGameObject;
	public string format = "{0}/{1}";
	private string stageKey;
	private int quantity = UnsetQuantity;
	
	/// <summary>
	/// How much of the latest increase is still hidden from the label.
	/// </summary>
	private int temporaryOffset = 0;
	private BPTimer timer = null;
	
	
	void Start() {
		UpdateStageKey(LobbyController.CurrentStage().stageRef);
	}
	
	private void OnDestroy() {
		// A running count-up is cancelled before unsubscribing, so no tick stays scheduled for
		// this object.
		if(timer != null) {
			timer.Cancel();
			timer = null;
		}
		if(stageKey != null && Singleton<BingoPop>.Instance.userController != null) {
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(stageKey), QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(stageKey), QuantityChanged);
		}
	}
	
	private void UpdateStageKey(string stageKey) {
		if(this.stageKey != null) {
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), QuantityChanged);
		}

		this.stageKey = stageKey;
			
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), QuantityChanged, true);
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), QuantityChanged, true);
	}
	
	private void UpdateValues() {
		int newQuantity = Singleton<BingoPop>.Instance.userController.Inventory.ActiveMergedPostcardPieces(stageKey);
		
		// Any change cancels an unfinished count-up. The next count-up starts from the last stored
		// quantity, not from the number on screen.
		if(newQuantity != quantity && timer != null) {
			timer.Cancel();
			timer = null;
		}
		
		if(newQuantity > quantity && quantity != UnsetQuantity) {
			temporaryOffset = newQuantity - quantity;
			quantity = newQuantity;


			// The interval is 0.55 divided by the increase: an increase of 5 gives 0.11 seconds
			// per step, about 0.55 seconds in all.
			float duration = 0.55f / temporaryOffset;
			timer = BPTimerController.ScheduleTimer(0f,
				() => {
				if(temporaryOffset > 0) {					
					temporaryOffset--;
					UpdateText();
					
					if(temporaryOffset == 0) {
						timer.Cancel();
						timer = null;
					}
				}
			}, duration, "_timer");
		} else if(newQuantity != quantity) {
			// Decreases and the first reading are applied at once, with no count-up.
			temporaryOffset = 0;
			quantity = newQuantity;
		}
		
		// Runs right away, so a new count-up starts by showing quantity minus the full offset.
		UpdateText();
	}
	
	private void UpdateText() {
		StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
		int redeemedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageData.stageRef));
		if(redeemedCount < stageData.postcardRewards.Count) {
			GetComponent<BPText>().SetText(String.Format(format, quantity - temporaryOffset, stageData.CurrentPostcardPieceCount()));
		} else {
			PiecesRemainingGameObject.SetActive(false);
		}
	}


	public void QuantityChanged(object sender, object key, int quantity, int oldQuantity) {
		UpdateValues();
	}
}
