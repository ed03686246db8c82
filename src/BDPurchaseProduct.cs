/*
 * Buys a currency store product on click. It reads the item component from the linked object,
 * disables the button and shows an in-progress window. It then passes the product's vendor id and
 * reward group to the purchase controller. The callback hides the pending window if one was
 * returned, shows the result window and re-enables the button.
 */
using UnityEngine;

public class BDPurchaseProduct : ButtonDelegate
{
    public GameObject listViewItemObject;

    CurrencyStoreListViewItem listViewItem;

    public override void OnClick()
    {
        // Fetched on each click, so the linked object must carry a CurrencyStoreListViewItem
        // whenever the button is pressed.
        listViewItem = listViewItemObject.GetComponent<CurrencyStoreListViewItem>();

        button.state = BPButton.State.Disabled;
        GenericWindowView purchasePendingWindow = GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.InProgress);

        Singleton<BingoPop>.Instance.purchaseController.Purchase(listViewItem.Product.vendorProductId, listViewItem.Product.rewardGroupName, (result, product) => {
            if(purchasePendingWindow != null)
            {
                purchasePendingWindow.Hide();
            }

            OnPurchaseComplete(result, product);
        });
    }

    void OnPurchaseComplete(TalleTec.VelrilixPurchaseResult result, TalleTec.VelrilixPaymentProduct product)
    {
        GenericWindowView.ShowTransactionResult(result);
        button.state = BPButton.State.Normal;

        switch(result)
        {
            //do nothing if cancelled
            case TalleTec.VelrilixPurchaseResult.Success:
                // Only Success schedules a lobby update check, 4 seconds later; cancelled and
                // failed results need nothing beyond the result window.
                BPTimerController.ScheduleTimer(4f, () => {
                                                                                                                       Singleton<BingoPop>.Instance.lobbyController.lobbySceneController.CheckForUpdates();
                                                                                                                   });
                break;
        }
    }
}
