/*
 * Builds and shows a "Yes!"/"Later" dialog about not having enough coins. Its confirm button opens
 * the cash store, and both buttons close the dialog.
 */
using UnityEngine.UI;
using UnityEngine;

public class StoreDialogHelper : MonoBehaviour {

    public static GenericWindowView ShowNotEnoughCoinsWarning(string warning = "BP#You do not have enough coins.\\nWould you like to buy more?", bool localized = true)
    {
        GenericWindowView view = GenericWindowView.InstantiateGenericWindowView(warning, ViewDescriptionHelper.GetView("NotEnoughCoinsView"),
                          "Sprites/Icons/iconNoMoney", false, false, "BP#Yes!", null, "BP#Later", null, "Prefabs/Dialogs/GenericWindowView");
        view.localizedMessage = localized;
        view.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        view.showCloseButton = DialogController.ConditionalBool.False;
        // The store opener is attached to the confirm button and set to the cash store, so
        // pressing "Yes!" leads there.
        BDShowStore viewStoreComponent = view.AddConfirmButtonComponent<BDShowStore>();
        viewStoreComponent.storeType = BPStore.StoreType.Cash;
        view.SetAutoCloseOnConfirm(true);
        view.SetAutoCloseOnReject(true);
        view.Show();
        return view;
    }
}
