// The store's prefabs as their files would hold them: the card-back store's list, each product item's purchase button pointing at
// its item and its banner's text under its banner, each card back's button on its item, the video-ad reward window's collect
// button pointing at its window, the limited-time offer window's buy button pointing at its window, and the purchase-scale
// window's button calling its OnClick.
using UnityEngine;
using static PrefabContent;

public static class StorePrefabs
{
	public static void Setup()
	{
		CurrencyStoreListViewItem item = Resources.Load<GameObject>("Prefabs/LobbyView/Store/CurrencyStoreListViewItem").GetComponent<CurrencyStoreListViewItem>();
		item.button.gameObject.AddComponent<BDPurchaseProduct>().listViewItemObject = item.gameObject;
		Resources.Load<BPText>("Prefabs/LobbyView/Store/CurrencyStoreListViewItem/BannerText").transform.SetParent(item.banner.transform, false);

		GameObject cardBackStore = (GameObject)Resources.Load(StoreView.StorePrefab);
		Resources.Load<DauberListView>(cardBackStore.name + "/DauberListView").transform.SetParent(cardBackStore.transform, false);
		DauberListViewItem cardBack = Resources.Load<GameObject>("Prefabs/LobbyView/Store/DauberListViewItem").GetComponent<DauberListViewItem>();
		BDDauberListViewItem button = cardBack.gameObject.AddComponent<BDDauberListViewItem>();
		Replace(ref button.item, cardBack);
		button.storeProductInterfaceObject = cardBack.gameObject;

		VideoAdConfirmationWindowView window = ((GameObject)Resources.Load("Prefabs/LobbyView/Store/VideoAdConfirmationWindowView")).GetComponent<VideoAdConfirmationWindowView>();
		window.confirmButton.view = window;

		LimitedTimeOfferView offer = ((GameObject)Resources.Load(LimitedTimeOfferView.LimitedTimeOfferPrefab)).GetComponent<LimitedTimeOfferView>();
		BDBuyLimitedTimeOffer buy = Resources.Load<GameObject>(LimitedTimeOfferView.LimitedTimeOfferPrefab + "/BuyButton").AddComponent<BDBuyLimitedTimeOffer>();
		buy.transform.SetParent(offer.transform, false);
		Replace(ref buy.offerView, offer);

		PurchaseScaleWindowView scale = ((GameObject)Resources.Load("Prefabs/LobbyView/PurchaseScaleWindowView")).GetComponent<PurchaseScaleWindowView>();
		ClickCall shop = ClickCall.Add(Resources.Load<GameObject>("Prefabs/LobbyView/PurchaseScaleWindowView/Button"), scale, "OnClick");
		shop.transform.SetParent(scale.transform, false);
	}
}
