/*
 * Shows a pulsing button while unmerged postcard pieces for the current stage can be moved into
 * the merged count, and makes that move on click. Start subscribes QuantityChanged to the stage's
 * unmerged, merged and complete inventory items. Each quantity change runs UpdateState, which
 * shows or hides the button, images and text from MergablePieces and arms the CanBeClicked flag.
 * OnClick spends that flag, moves the mergeable amount from unmerged to merged in one inventory
 * transaction and refreshes the postcard view. CheckForRedeem then schedules the redeem window two
 * seconds later if the merged total has reached the next tier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Button delegate that adds pieces to a postcard from their stored unmerged bin
public class BDAddPieces : ButtonDelegate {

	public GameObject PuzzleImage;
	public GameObject AnimatedPuzzleImage;
	public PostcardView postcard;
	public Animator pulseAnimator;
	private string stageKey;
	/// <summary>
	/// Set to true only through QuantityChanged and cleared at the start of OnClick, so a second
	/// click does nothing until the inventory reports another change.
	/// </summary>
	private bool CanBeClicked = false;

	/// <summary>
	/// Subscribing first sets stageKey, which CheckForRedeem reads.
	/// </summary>
	private void Start() {
		UpdateStageKey(LobbyController.CurrentStage().stageRef);
		CheckForRedeem();
	}
	
	/// <summary>
	/// The observers are removed only when a stage was set and the singleton and user controller
	/// still exist, since they may already be gone during teardown.
	/// </summary>
	private void OnDestroy() {
		if(stageKey != null && Singleton<BingoPop>.Instance != null && Singleton<BingoPop>.Instance.userController != null) {
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Unmerged(stageKey), QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(stageKey), QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(stageKey), QuantityChanged);
		}
	}
	
	/// <summary>
	/// Unsubscribes from the previous stage's three items before subscribing to the new stage's
	/// items, so QuantityChanged is never registered twice or left on an old stage.
	/// </summary>
	private void UpdateStageKey(string stageKey) {
		if(this.stageKey != null) {
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Unmerged(this.stageKey), QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), QuantityChanged);
			Singleton<BingoPop>.Instance.userController.Inventory.RemoveQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), QuantityChanged);
		}
		
		this.stageKey = stageKey;
			
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Unmerged(this.stageKey), QuantityChanged, true);
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Merged(this.stageKey), QuantityChanged, true);
		Singleton<BingoPop>.Instance.userController.Inventory.AddQuantityObserverForItem(ItemConstants.Postcard.Complete(this.stageKey), QuantityChanged, true);
	}
	
	/// <summary>
	/// _updateBtnState can only turn CanBeClicked on. The hide branch leaves the flag as it is, and
	/// the inactive, non-interactable button is what stops clicks then.
	/// </summary>
	private void UpdateState(bool _updateBtnState = false) {
		if(MergablePieces() > 0) {
			uiButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
			
			uiButton.gameObject.SetActive(true);
			uiButton.interactable = true;

			pulseAnimator.SetBool("pulse",true);

			if(_updateBtnState) {
				CanBeClicked= true;
			}

			if(this.PuzzleImage != null)
			{
				this.PuzzleImage.SetActive(true);
			}
			// Unlike PuzzleImage, AnimatedPuzzleImage is not null-checked, so it must be assigned.
			this.AnimatedPuzzleImage.SetActive(true);


			if(this.uiButton.text != null) {
				this.uiButton.text.gameObject.SetActive(true);
			}
		} else {
			pulseAnimator.SetBool("pulse",false);
			
			uiButton.gameObject.SetActive(false);
			uiButton.interactable = false;

			if(this.PuzzleImage != null){
				this.PuzzleImage.SetActive(false);
			}
			this.AnimatedPuzzleImage.SetActive(false);


			if(this.uiButton.text != null) {
				this.uiButton.text.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Returns how many unmerged pieces can be merged without passing the next tier's cumulative
	/// total. Example: 3 redeemed, tier 4 totals 40, 35 merged, 8 unmerged gives min(8, 40 - 35) =
	/// 5. A stage with puzzleRepeatTier -1 whose rewards are all redeemed returns 0.
	/// </summary>
	private int MergablePieces() {
		StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
		int unmergedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Unmerged(stageKey));
		int mergedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Merged(stageKey));
		int redeemedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageKey));
		
		if(stageData.puzzleRepeatTier == -1 && redeemedCount >= stageData.postcardRewards.Count) {
			return 0;
		}

		int nextTier = redeemedCount + 1;
		int totalPieces = stageData.GetTotalPieceCountAtTier(nextTier);
		int mergablePieces = totalPieces - mergedCount;
		
		// Merged can exceed the tier total, so the amount is clamped to keep it from going
		// negative.
		if(mergablePieces < 0) {
			mergablePieces = 0;
		}
		
		return Mathf.Min(new int[] { unmergedCount, mergablePieces });
	}

	public void QuantityChanged(object sender, object key, int quantity, int oldQuantity) {
		UpdateState(true);
	}
	
	public override void OnClick() {
		if(CanBeClicked){
			CanBeClicked = false;
			StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
			// The amount is computed again at click time rather than taken from the last
			// UpdateState.
			int merging = MergablePieces();
			
			// The unmerged loss and the merged gain are passed in a single Transaction call,
			// tagged with "postcard" and the stage key.
			Dictionary<string, int> transactingItems = new Dictionary<string, int> {
				{ ItemConstants.Postcard.Unmerged(stageKey), -merging },
				{ ItemConstants.Postcard.Merged(stageKey), merging }
			};
			
			Singleton<BingoPop>.Instance.userController.Inventory.Transaction(transactingItems, "postcard", stageKey);
			
			AddPiecesComplete(true);
			
			// Passing false shows or hides the button again without re-arming the click flag.
			UpdateState(false);
		}
	}
	
	void AddPiecesComplete(bool success) {
		
		// The postcard animates to the inventory's active merged piece count before the redeem
		// check runs.
		int pieces = Singleton<BingoPop>.Instance.userController.Inventory.ActiveMergedPostcardPieces(stageKey);
		postcard.SetPieces(pieces, true);
		
		CheckForRedeem();
	}


	// This will pop open the post card redeem window automatically if there are merged pieces available to redeem
	private void CheckForRedeem() {
		StageData stageData = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
		int mergedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Merged(stageKey));
		int redeemedCount = Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem(ItemConstants.Postcard.Complete(stageKey));
		
		// Stops once every reward tier is redeemed.
		if(redeemedCount >= stageData.postcardRewards.Count) {
			return;
		}

		int nextTier = redeemedCount + 1;
		int nextCount = stageData.GetTotalPieceCountAtTier(nextTier);
		
		// Example: with 1 redeemed and tier 2 totalling 24 pieces, 24 merged pieces open the
		// window after the 2-second delay.
		if(mergedCount >= nextCount) {
			BPTimerController.ScheduleTimer(2.0f,
				() => {
				PostcardRedeemWindowView view = PostcardRedeemWindowView.InstantiateWindowView(stageKey, false);
				// HideComplete is registered before Show so the postcard is refreshed when the
				// window closes.
				view.hideObservers += HideComplete;
				view.Show();
			}, 0f, "_timer");
		}
	}
	
	private void HideComplete(DialogView dialog) {
		// Textures are refreshed first so that SetPieces works on the mask for the merged item's
		// current seed, without animation.
		postcard.UpdatePuzzleTextures();
		int pieces = Singleton<BingoPop>.Instance.userController.Inventory.ActiveMergedPostcardPieces(stageKey);
		postcard.SetPieces(pieces, false);
	}
}
