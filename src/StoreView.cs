/*
 * Opens the card-back store window below the HUD. Before that, it makes sure a player on the
 * classic dauber owns and uses the classic card back. Start sets the window title and the
 * storeName that Hide logs when the window closes.
 */
using UnityEngine;

public class StoreView : WindowController {

    public enum StoreMenu
    {
        MainStore,
        DauberStore,
        PowerupStore
    }

    public static string StorePrefab = "Prefabs/LobbyView/Store/StoreView";
    public GameObject spinner;
    public string storeName;

    public static void GiveUserACardBackClassic()
    {
        // This runs on every opening. Each time the classic dauber is active, it records a
        // transaction of one classic card back and then activates that card back.
        if (Singleton<BingoPop>.Instance.userController.Inventory.ActiveDauber == "dauber_classic")
        {
            Singleton<BingoPop>.Instance.userController.Inventory.Transaction("cardback_classic", 1, "initialize_default_dauber", "open_store");
            Singleton<BingoPop>.Instance.userController.Inventory.ActivateItem("cardback_classic");
        }
    }

    public static StoreView InstantiateWindowView()
    {
        GiveUserACardBackClassic();

        StoreView popupController;
        popupController = (StoreView)WindowController.InstantiateWindowView(StorePrefab, ViewDescriptionHelper.GetView("StoreView"), Singleton<BingoPop>.Instance.lobbyController.GetSiblingIndexBelowHud());
        // The view is placed at the sibling index below the HUD and then moved to the end of its
        // siblings.
        popupController.view.transform.SetAsLastSibling();

        OfflineWarningHelper.RegisterOnlineOnlyWindow(popupController);

        popupController.spinner.SetActive(false);
        return popupController;
    }
    
    public override void Start()
    {
        this.storeName = "Card Backs";
        this.SetTitle("Card Backs");
    }

    public void SetTitle(string title)
    {
        this.view.SetTitle(title);
    }

    public override void Hide(float delay)
    {
        new StoreLogger(storeName).LogStoreClose();
        base.Hide(delay);
    }
}
