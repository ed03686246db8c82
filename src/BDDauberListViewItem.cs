/*
 * Runs a dauber list item's button as a small purchase flow keyed on the item's state. Owned items
 * are activated. A first buy click moves the item to confirmation and broadcasts a confirm event,
 * and a second click spends tokens. The broadcast makes other items that are sitting in
 * confirmation recompute their state. A state observer enables the button only for states listed
 * in enabledStates and colours the background when the state is Active. The observers added in
 * Start are removed in OnDestroy.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class BDDauberListViewItem : ButtonDelegate {
    public GameObject storeProductInterfaceObject;
    public DauberListViewItem item;

    private BPButton bpButton;

    /// <summary>
    /// States in which the button is clickable; Waiting, Active and every other state disable it.
    /// </summary>
    private DauberListViewItem.State[] enabledStates = {
        DauberListViewItem.State.Owned,
        DauberListViewItem.State.BuyCoins,
        DauberListViewItem.State.BuyConfirmation,
        DauberListViewItem.State.BuyCash
    };
    
    private void Start() {
        bpButton = GetComponent<BPButton>();

        EventDispatcher.AddEventObserver(ListViewItem.StoreBuyConfirmEvent, OnConfirmButton);
        item.kv.AddValueObserver(DauberListViewItem.KV.State, OnStateChanged, true);
    }

    private void OnDestroy() {
        item.kv.RemoveValueObserver(DauberListViewItem.KV.State, OnStateChanged);
        EventDispatcher.RemoveEventObserver(ListViewItem.StoreBuyConfirmEvent, OnConfirmButton);
    }

    public void OnConfirmButton(object sender, object key) {
        
        // Skips the item that raised the event; every other item still in BuyConfirmation
        // recomputes its state.
        if (sender.GetType() != typeof(BDDauberListViewItem) || (BDDauberListViewItem)sender != this) {
            if (item.state == DauberListViewItem.State.BuyConfirmation) {
                item.UpdateState();
            }
        }

    }

    public override void OnClick() {
		switch (item.state) {
			case DauberListViewItem.State.Owned:	
				Singleton<BingoPop>.Instance.userController.Inventory.ActivateItem(item.Dauber.inventoryName);
				break;
			case DauberListViewItem.State.BuyCoins:				
				IStoreProductView viewData = storeProductInterfaceObject.GetComponent(typeof(IStoreProductView)) as IStoreProductView;
				(new StoreLogger.StorePurchaseLogger(viewData.GetViewProductData())).LogBuyClick();

				// The click first asks for confirmation instead of spending, and notifying
				// observers makes other confirming items go back.
				item.SetState(DauberListViewItem.State.BuyConfirmation);
				EventDispatcher.NotifyEventObservers(this, ListViewItem.StoreBuyConfirmEvent);
				break;
			case DauberListViewItem.State.BuyConfirmation:
				// With fewer tokens than the dauber's cost, only the not-enough message is shown
				// and nothing is spent.
				if (Singleton<BingoPop>.Instance.userController.Inventory.Tokens < item.Dauber.cost) {
					CardSelectView.ShowNotEnoughCherries();
				} else {
					KeyValuePair<string, int>[] itemsToAdd = new KeyValuePair<string, int>[] { new KeyValuePair<string, int>(item.Dauber.inventoryName, 1) };
					
					// Waiting is not in enabledStates, so the button is disabled while the spend
					// request is out; the callback sets Owned without checking its success flag.
					item.SetState(DauberListViewItem.State.Waiting);
					Singleton<BingoPop>.Instance.userController.store.PurchaseItemsWithVirtualCurrency(
					    itemsToAdd, "tokens",
					    (int) -item.Dauber.cost, (bool success) => {
					        item.SetState(DauberListViewItem.State.Owned);
					        item.UpdateState();
					    }, "shop", item.Dauber.inventoryName
                    );
										
                    // Activates the dauber right after the request is issued, not after the
                    // callback.
                    Singleton<BingoPop>.Instance.userController.Inventory.ActivateItem(item.Dauber.inventoryName);
				}
				break;				
            case DauberListViewItem.State.BuyCash:
                // Cash purchases only log an error; UpdateState still runs afterwards.
                VelrilixDebug.LogError("Daubers for cash is no longer supported!");
				break;
			default:
				break;
		}

		// Runs after every branch, including Owned and default, so the item always recomputes its
		// displayed state after a click.
		item.UpdateState();
    }

    private void OnPurchaseComplete(TalleTec.VelrilixPurchaseResult result, TalleTec.VelrilixPaymentProduct product) {
        switch (result) {
            case TalleTec.VelrilixPurchaseResult.Cancelled:
            case TalleTec.VelrilixPurchaseResult.Failed:
                item.UpdateState();
                break;
            default:
                break;
        }

        GenericWindowView.ShowTransactionResult(result);
        bpButton.state = BPButton.State.Normal;
    }

    /// <summary>
    /// Example: a change to BuyCoins is found in enabledStates and sets the button to Normal, while
    /// Waiting is not found and disables it.
    /// </summary>
    private void OnStateChanged(object sender, object key, DauberListViewItem.State state, DauberListViewItem.State oldState) {
        bool enabledState = false;

        foreach (DauberListViewItem.State s in enabledStates) {
            if (s == state) {
                enabledState = true;
            }
        }

        if (enabledState) {
            bpButton.state = BPButton.State.Normal;
        } else {
            bpButton.state = BPButton.State.Disabled;
        }

        // Only the Active state gets the selected background; every other state gets the
        // unselected one.
        if (state == DauberListViewItem.State.Active) {
            item.backgroundImage.color = item.BackgroundSelected;
        } else {
            item.backgroundImage.color = item.BackgroundUnselected;
        }
    }
}
