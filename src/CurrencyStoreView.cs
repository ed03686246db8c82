/*
 * Creates and sets up the coin and cherry store window in a regular or an impulse variant.
 * InstantiateWindowView loads the prefab and, for the regular variant, adds the ad offers, the
 * cherry converter and a banner to the view's foreground. It then turns on purchase scaling,
 * decides whether ad offers may show, and links itself to the list view. SetProductType must
 * follow to choose the products and ad texts; it passes the type on to the list, the video button
 * and the banner. Hide logs the close under storeName, then closes.
 */
using System;
using ArabicSupport;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyStoreView : WindowController
{
    public GameObject spinner;

    public static string currencyStorePrefab = "Prefabs/LobbyView/Store/CurrencyStoreView";
    public static string impulseStorePrefab = "Prefabs/LobbyView/Store/CurrencyStoreViewImpulse";
    public static string bannerPrefab = "Prefabs/LobbyView/Store/CurrencyStoreBannerView";

    public CurrencyStoreListView currencyStoreListView;
    public bool calledFromGame = false;
    public GameObject adOffers;
    public GameObject cherryConverter;
    public GameObject bannerGameObject;
    public BDWatchVideoAd watchVideoButton;
    public BPText adOfferText;
    public BPDynamicImage offerIcon;
    public int showInLineVideoAd;
    public string storeName;
    public bool hasScaledPurchases = false;
    public PurchaseScaleData scaleData;
    public int actionCost;
    /// <summary>
    /// Set once in InstantiateWindowView. SetProductType reuses it, so switching to "cash" cannot
    /// show ad offers that were ruled out when the window was built.
    /// </summary>
    private bool adOffersAllowed = false;

    public static CurrencyStoreView InstantiateWindowView(bool setCalledFromGame = false, bool impulsePurchase = false)
    {
        CurrencyStoreView popupController;
        if (impulsePurchase)
        {
            popupController = (CurrencyStoreView)WindowController.InstantiateWindowView(impulseStorePrefab, ViewDescriptionHelper.GetView("CurrencyStoreView"));
            popupController.currencyStoreListView.currencyStore = popupController;
        }
        else
        {
            popupController = (CurrencyStoreView)WindowController.InstantiateWindowView(currencyStorePrefab, ViewDescriptionHelper.GetView("CurrencyStoreView"));
        }
        
        // Convert.ToInt32 gives 0 for a null setting and throws on text that is not a number.
        int showInLineAdStatus = Convert.ToInt32(Singleton<BingoPop>.Instance.userController.gameSettings.GetSetting("ShowInLineVideoAd"));

        // The impulse variant skips this setup and leaves bannerGameObject unset, which is why
        // SetProductType checks it for null.
        if (!impulsePurchase)
        {
            popupController.watchVideoButton.UpdateButtonState();
            popupController.view.AddToForeground(popupController.adOffers);
            popupController.adOffers.SetActive(false);

            popupController.view.AddToForeground(popupController.cherryConverter);
            popupController.cherryConverter.SetActive(false);

            popupController.bannerGameObject = (GameObject) UnityEngine.Object.Instantiate(Resources.Load(bannerPrefab));
            popupController.view.AddToForeground(popupController.bannerGameObject);
        }

        // Every store built here has scaling on. List items read this flag and scaleData to show
        // scaled amounts.
        popupController.hasScaledPurchases = true;
        popupController.scaleData = Singleton<BingoPop>.Instance.userController.purchaseScales.GetCurrentPurchaseScale();

        OfflineWarningHelper.RegisterOnlineOnlyWindow(popupController);

        popupController.calledFromGame = setCalledFromGame;

        // Ad offers stay hidden if any one of these holds: in-line ads are on, the store was
        // opened from a game, the ads feature is off, the build is for Amazon, the store is the
        // impulse variant, or the platform is WebGL.
        if (showInLineAdStatus == 1 || popupController.calledFromGame || !Singleton<BingoPop>.Instance.userController.features.IsFeatureEnabled(VelrilixFeatureType.unity_video_ads.ToString()) || VelrilixSettings.BuildPlatformAmazon || impulsePurchase || Application.platform == RuntimePlatform.WebGLPlayer)
        {
            popupController.adOffers.SetActive(false);
        }
        else
        {
            popupController.adOffersAllowed = true;
            popupController.adOffers.SetActive(true);
        }

        popupController.currencyStoreListView.gameObject.SetActive(true);
        popupController.currencyStoreListView.currencyStore = popupController;
        // The spinner is hidden after a 0.1 s delay rather than at once.
        VelrilixTimer.SetTimeout(0.1f, () => popupController.spinner.SetActive(false));
        return popupController;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void SetProductType(string productType)
    {
        this.currencyStoreListView.productType = productType;
        this.watchVideoButton.SetProductType(productType);

        // "cash" also refreshes the cherry converter and the ad offers. "tokens" changes only the
        // text and the icon, leaving both objects as they were, and any other type changes
        // neither.
        if (productType == "cash")
        {
            this.adOfferText.SetText(LM.FixArabic(string.Format(LM.TextRoman("BP#Watch video to earn {0}"), LM.TextRoman("BP#coins"))));
            this.offerIcon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/SlotMachine/iconSlots200Coins");
            if (cherryConverter != null)
            {
                this.cherryConverter.SetActive(Singleton<BingoPop>.Instance.userController.cherryConverter.GetCherryConverterData().active);
            }
            adOffers.SetActive(adOffersAllowed);
        }
        else if (productType == "tokens")
        {
            this.adOfferText.SetText(LM.FixArabic(string.Format(LM.TextRoman("BP#Watch video to earn {0}"), LM.TextRoman("BP#cherries"))));
            this.offerIcon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/iconTokens");
        }

        if (bannerGameObject != null)
        {
            bannerGameObject.GetComponent<CurrencyStoreBannerView>().SetProductType(productType, hasScaledPurchases);
        }
    }

    public override void Hide(float delay = 0)
    {
        new StoreLogger(storeName).LogStoreClose();
        base.Hide(delay);        
    }
}
