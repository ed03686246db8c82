// The store's prefabs as their files would hold them: the card-back store's list, each product item's purchase button pointing at
// its item, each card back's button on its item, and the video-ad reward window's collect button pointing at its window.
using UnityEngine;

public static class StorePrefabs
{
	public static void Setup()
	{
		CurrencyStoreListViewItem item = Resources.Load<GameObject>("Prefabs/LobbyView/Store/CurrencyStoreListViewItem").GetComponent<CurrencyStoreListViewItem>();
		item.button.gameObject.AddComponent<BDPurchaseProduct>().listViewItemObject = item.gameObject;

		GameObject cardBackStore = (GameObject)Resources.Load(StoreView.StorePrefab);
		Resources.Load<DauberListView>(cardBackStore.name + "/DauberListView").transform.SetParent(cardBackStore.transform, false);
		DauberListViewItem cardBack = Resources.Load<GameObject>("Prefabs/LobbyView/Store/DauberListViewItem").GetComponent<DauberListViewItem>();
		BDDauberListViewItem button = cardBack.gameObject.AddComponent<BDDauberListViewItem>();
		Object.DestroyImmediate(button.item.gameObject);
		button.item = cardBack;
		button.storeProductInterfaceObject = cardBack.gameObject;

		VideoAdConfirmationWindowView window = ((GameObject)Resources.Load("Prefabs/LobbyView/Store/VideoAdConfirmationWindowView")).GetComponent<VideoAdConfirmationWindowView>();
		window.confirmButton.view = window;
	}
}
