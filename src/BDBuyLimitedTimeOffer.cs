/*
 * Sells a limited-time offer for either virtual currency or real money. The choice depends on
 * whether the offer's event data has a virtual-currency block. The real-money path disables the
 * button and shows an in-progress window. It then hands the store product's vendor id and reward
 * group to the purchase controller, and the callback hides that window and routes the result to
 * OnPurchaseComplete. Each path that accepts the offer ends in CompleteAcceptance once the offer
 * view calls back. CompleteAcceptance disables the event, hides the view and asks the lobby to
 * check for updates.
 */
using System;

using UnityEngine;
using UnityEngine.UI;


public class BDBuyLimitedTimeOffer : ButtonDelegate {
    public LimitedTimeOfferView offerView;
    public ButtonFlipper buttonFlipper;

    /// <summary>
    /// A non-null virtual-currency block wins; only when it is null is the money product reference
    /// used.
    /// </summary>
    public override void OnClick() {
        // Virtual Currency offer is different than buying real time money!
        if (offerView.eventData.limitedTimeOfferVirtualCurrency != null) {
            DoBuyVirtualCurrency();
        } else {
            DoBuyRealMoney();
        }
        
    }

    private void DoBuyRealMoney() {
        // Looks up the store's product table by the offer's product reference name, so that name
        // must be present when the button is clicked.
        StoreProductData product = Singleton<BingoPop>.Instance.userController.store.data.storeProductData[offerView.eventData.limitedTimeOfferMoney.productRefName];
        // Disabled so a second click cannot start another purchase while this one is pending;
        // every branch of OnPurchaseComplete sets it back to Normal.
        button.state = BPButton.State.Disabled;
        GenericWindowView purchasePendingWindow = GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.InProgress);

        Singleton<BingoPop>.Instance.purchaseController.Purchase(product.vendorProductId, product.rewardGroupName, (result, paymentProduct) => {
            // ShowTransactionResult may return null, so the pending window is hidden only when one
            // exists.
            if(purchasePendingWindow != null)
            {
                purchasePendingWindow.Hide();
            }

            OnPurchaseComplete(result, paymentProduct);
        });
    }

    public void OnPurchaseComplete(TalleTec.VelrilixPurchaseResult result, TalleTec.VelrilixPaymentProduct product) {
        switch(result) {
            case TalleTec.VelrilixPurchaseResult.Cancelled:
                GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.Cancelled);
                button.state = BPButton.State.Normal;
                break;
            case TalleTec.VelrilixPurchaseResult.Success:
                // Only Success accepts the offer; Cancelled and Failed just show their result and
                // re-enable the button.
                AcceptOffer();
                GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.Success);
                button.state = BPButton.State.Normal;
                break;
            case TalleTec.VelrilixPurchaseResult.Failed:
            // Failed, and any result value not listed above, is shown as a failure.
            default:
                GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.Failed);
                button.state = BPButton.State.Normal;
                break;
        }
    }

    private void AcceptOffer() {
        offerView.AcceptOffer((request) => {
            CompleteAcceptance();
        });
    }

    private void DoBuyVirtualCurrency() {
        string currency = offerView.eventData.limitedTimeOfferVirtualCurrency.currency;
        // The cost is passed on negated, so the store receives a negative amount to deduct.
        int cost = Convert.ToInt32(offerView.eventData.limitedTimeOfferVirtualCurrency.cost);

        offerView.AcceptOffer((request) => {
            Singleton<BingoPop>.Instance.userController.store.PurchaseItemsWithVirtualCurrency(offerView.eventData.limitedTimeOfferVirtualCurrency.rewards, currency, -cost, (_) => {
                CompleteAcceptance();
            }, "lto_purchase", offerView.eventData.eventName);

            // The flipper is deselected right after the spend request is issued, without waiting
            // for its callback.
            if(offerView.eventData.limitedTimeOfferVirtualCurrency != null)
                buttonFlipper.Deselect();
        });
    }

    private void CompleteAcceptance()
    {
        // Looks up the event by the offer's event name and sets forceDisable before the view is
        // hidden with a 3 second argument.
        Singleton<BingoPop>.Instance.userController.events.GetEvent(offerView.eventData.eventName).forceDisable = true;
        offerView.Hide(3f);

        Singleton<BingoPop>.Instance.lobbyController.lobbySceneController.CheckForUpdates();
    }
}
