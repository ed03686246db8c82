/*
 * Drives a purchase button for a single time-limited store product of type diamond_finder. Start
 * finds the product and builds the price label. Update then polls the inventory every frame and
 * moves the button between purchase, a live countdown while the owned item still has time left,
 * and closed when there is no vendor product id. A click starts a purchase; on success the item is
 * granted if it is absent and given an expiry 24 hours ahead, which the countdown then shows. The
 * state field guards each SetState method, so styling is only applied on a real transition.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDPurchaseDiamondFinder : ButtonDelegate
{
		public GameObject spinner;

		private static string DiamondFinderProductType = "diamond_finder";

		private BPUIButton bpuiButton;
		private StoreProductData storeData;

		private string	purchaseTitle;
		private State	state;
		/// <summary>
		/// Last whole-second value drawn by the countdown; -1 forces the first redraw.
		/// </summary>
		private int		lastSeconds;

		private enum State
		{
				Purchase,
				Countdown,
				Waiting,
				Closed
		}

		private void Start ()
		{
			System.Collections.Generic.List<StoreProductData> diamondFinderProducts = Singleton<BingoPop>.Instance.userController.store.GetStoreProductsByProductType(DiamondFinderProductType);
			bpuiButton = (BPUIButton)uiButton;

			if (diamondFinderProducts.Count > 1) {
				VelrilixDebug.LogError("WARNING: BDPurchaseDiamondFinder: found more than one diamond_finder product!");
			}

			if (diamondFinderProducts.Count > 0) {
				storeData = diamondFinderProducts[0];

				// The store's price string is the fallback, replaced by the purchase product's
				// formatted price when that product is found.
				string formattedPrice = diamondFinderProducts[0].formattedPrice;
				TalleTec.VelrilixPaymentProduct product = Singleton<BingoPop>.Instance.purchaseController.GetProduct(storeData.vendorProductId);
				if (product != null) {
					formattedPrice = product.GetFormattedPrice();
				}

				purchaseTitle = string.Format(LM.Text("BP#{0} for 24h"), formattedPrice);
			}
		}

		private void Update ()
		{
				if (state == State.Closed) {
						return;
				}

				double durationLeft = 0;
				if (Singleton<BingoPop>.Instance.userController.Inventory.HasItem ("diamond_finder")) {
						InventoryItem item = Singleton<BingoPop>.Instance.userController.Inventory.GetItem ("diamond_finder");
						durationLeft = item.ExpiresIn;
				}
		
				// A running countdown wins over every other state. Waiting is left alone here, so
				// the spinner stays until the bought item reports time left.
				if (durationLeft > 0) {
						SetStateCountdown ();
				} else if (state != State.Waiting) {
						if (storeData.vendorProductId.IsNullOrEmpty()) {
							SetStateClosed();
						} else {
							SetStatePurchase();
						}
				}
		}

		private void SetStateClosed ()
		{
				if (state != State.Closed) {
						ResetState ();
						bpuiButton.SetBackgroundColor (BPButtonColor.BPButtonColors.Grey);
						uiButton.interactable = false;
						bpuiButton.SetText (LM.Text ("BP#CLOSED!"), false);
						state = State.Closed;
				}
		}

		private void SetStatePurchase ()
		{
				if (state != State.Purchase) {
						ResetState ();
						bpuiButton.SetBackgroundColor (BPButtonColor.BPButtonColors.Blue);
						uiButton.interactable = true;
						bpuiButton.SetText (purchaseTitle, false);
						state = State.Purchase;
				}
		}

		private void SetStateCountdown ()
		{
				if (state != State.Countdown) {
						ResetState ();
						bpuiButton.SetBackgroundColor (BPButtonColor.BPButtonColors.Grey);
						uiButton.interactable = false;
						bpuiButton.SetText (string.Format (LM.Text ("BP#Expires in: {0:D2}:{1:D2}:{2:D2}"), 0, 0, 0), false);
						lastSeconds = -1;
						state = State.Countdown;
				}

				InventoryItem item = Singleton<BingoPop>.Instance.userController.Inventory.GetItem ("diamond_finder");
				double durationLeft = item.ExpiresIn;

				if (durationLeft < 0) {
						durationLeft = 0;
				}

				// Truncating to whole seconds limits the label to one update per second rather
				// than one per frame.
				int seconds = (int)durationLeft;
				if (seconds == lastSeconds) {
						return;
				}
				lastSeconds = seconds;

				// Example: 3725.4 seconds left gives 1 hour, 2 minutes and 5 seconds, shown as
				// 01:02:05.
				int hours = (int)(durationLeft / 3600);
				int mins = (int)((durationLeft % 3600) / 60);
				int secs = (int)(durationLeft % 60);

				bpuiButton.SetText (string.Format (LM.Text ("BP#Expires in: {0:D2}:{1:D2}:{2:D2}"), hours, mins, secs), false);
		}

		private void SetStateWaiting ()
		{
				if (state != State.Waiting) {
						ResetState ();
						bpuiButton.SetBackgroundColor (BPButtonColor.BPButtonColors.Grey);
						uiButton.interactable = false;
						bpuiButton.SetText (" ", false);
						spinner.SetActive (true);
						state = State.Waiting;
				}
		}

		private void ResetState ()
		{
				spinner.SetActive (false);
		}

		public override void OnClick ()
		{
			// The button stays grey and disabled until the purchase callback restores it.
			bpuiButton.SetBackgroundColor (BPButtonColor.BPButtonColors.Grey);
			bpuiButton.interactable = false;

			var purchasePendingWindow = GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.InProgress);

			Singleton<BingoPop>.Instance.purchaseController.Purchase(storeData.vendorProductId, storeData.rewardGroupName, (result, product) => {

				// The pending window is hidden first because OnPurchaseComplete shows its own
				// result window.
				if(purchasePendingWindow != null)
					purchasePendingWindow.Hide();

				OnPurchaseComplete(result, product);
			});
		}

		void OnPurchaseComplete (TalleTec.VelrilixPurchaseResult result, TalleTec.VelrilixPaymentProduct product)
		{
				GenericWindowView.ShowTransactionResult(result);

				switch (result) {
				case TalleTec.VelrilixPurchaseResult.Success:
						// Waiting shows the spinner. The colour and interactable flag set just
						// below override its grey, disabled styling while the state stays Waiting.
						SetStateWaiting ();
						bpuiButton.SetBackgroundColor (BPButtonColor.BPButtonColors.Blue);
						uiButton.interactable = true;

						// 24 × 60 × 60 = 86400 seconds, added to the current Unix time.
						double durationSeconds = 24 * 60 * 60;
						double expireDate = Singleton<BingoPop>.Instance.time.UnixSecondsSinceEpoch() + durationSeconds;
						// One item is granted only when none is held, so an item the purchase
						// already delivered is not doubled. The expiry trait is written in either
						// case.
						if (Singleton<BingoPop>.Instance.userController.Inventory.QuantityOfItem ("diamond_finder") <= 0) {
								Singleton<BingoPop>.Instance.userController.Inventory.Transaction ("diamond_finder", 1, "store_purchase",
										"diamond_finder_backup_transaction");
						}
						Singleton<BingoPop>.Instance.userController.Inventory.SetItemTrait ("diamond_finder", 
								"expires_at", expireDate.ToString ());
						break;

				case TalleTec.VelrilixPurchaseResult.Failed:
				case TalleTec.VelrilixPurchaseResult.Cancelled:
				// Failure, cancel and any other result only re-enable the button. The click did
				// not change state, so Update keeps the current state.
				default:
						bpuiButton.SetBackgroundColor (BPButtonColor.BPButtonColors.Blue);
						uiButton.interactable = true;
						break;
				}

				StoreLogger.GemLog.LogDiamondFinderPurchaseComplete (result);
		}
}
