/*
 * Logs a buy click for the linked store product view's data, then selects the button flipper.
 */
using UnityEngine;
using UnityEngine.UI;

public class BDShowConfirmButton : ButtonDelegate {
    public GameObject storeProductInterfaceObject;
    public ButtonFlipper buttonFlipper;
    public override void OnClick() {
        IStoreProductView viewData = storeProductInterfaceObject.GetComponent(typeof(IStoreProductView)) as IStoreProductView;

		if (storeProductInterfaceObject != null)
        	(new StoreLogger.StorePurchaseLogger(viewData.GetViewProductData())).LogBuyClick();
		
        
        buttonFlipper.Select();
    }
}
