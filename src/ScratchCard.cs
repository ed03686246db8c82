/*
 * Runs the scratcher window: a card of 35 scratch tiles over a BingoCard, rebuilt from a seed kept
 * in PlayerPrefs so that reopening the window shows the same numbers. A stored seed of -1 means no
 * scratchers were held when the card was built, and every tile then stays locked until a rebuild.
 * Each daub reported by the BingoCard goes through a BingoValidator, and either four accepted
 * bingos or every tile revealed opens the prize screen. The window also sells 5-scratcher packs
 * for virtual currency or through the store, behind a two-tap confirm on the buy button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScratchCard : WindowController
{
    public WindowStateController windowStateController;
    public ThemeNotifier themeNotifier;
    public GameObject PendingPurchaseScreen;
    public AudioSource scratcherSound;
    public GameObject buyButtonOnEmpty;
    public static string ScratcherViewPrefab = "Prefabs/ScratcherView";
    public GameObject PlayArea;
    /// <summary>
    /// Counts how many of each powerup type sit on the current card. Every InitScratchCard refills
    /// it.
    /// </summary>
    public Dictionary<BingoCard.PowerupType, int> powerupTypesForLogs;

    public GameObject buyMoreText;
    public GameObject buyMorePrice;
    public Image costIcon;

    public GameObject cherryStore;
    public GameObject coinStore;

    public BPUIButton BuyMoreButton;
    /// <summary>
    /// True after a first tap has armed the buy button for confirmation (see BuyMore).
    /// </summary>
    bool BuyState;
    string buyText;
    public ScratcherPrizeScreen prizeScreen;

    private List<Scratchable> scratchableNumbers = new List<Scratchable>();
    /// <summary>
    /// Holds every number daubed so far, in daub order. The validator checks the card against this
    /// list.
    /// </summary>
    private List<int> daubedNumbers = new List<int>();
    public BingoCard bingoCard;
    public GameObject ScratchablePrefab;
    public BPText ScratcherCountText;

    private int ScratchCardSeed;
    private BingoValidator bingoValidator;
    /// <summary>
    /// Holds the bingos already claimed on this card, trimmed to four, the count that completes the
    /// card.
    /// </summary>
    private List<BingoValidator.BingoData> acceptedBingos = new List<BingoValidator.BingoData>();
    public bool bIsCardPurchased;
    /// <summary>
    /// Seconds since a tile was last being scratched. Used to stop the scratch sound after a short
    /// pause.
    /// </summary>
    private float timeSinceScratch;

    private string ScratchCardSeedKey = "ScratchCardSeed";

    private string cherryIconPath = "Resources/Sprites/Currency/Cherry";
    private string coinIconPath = "Resources/Sprites/Currency/iconCoin";
    /// <summary>
    /// Store product id for the fallback pack that GetProductData builds when the store lists no
    /// scratcher product.
    /// </summary>
    private string vendorID = "com.velrilix.BingoPop.702";

    public bool onlineOnly = true;

    public static ScratchCard InstantiateWindowView(WindowView.WindowTheme windowTheme = WindowView.WindowTheme.Unset)
    {
        ScratchCard view = (ScratchCard)WindowController.InstantiateWindowView(ScratcherViewPrefab, ViewDescriptionHelper.GetView("ScratcherViewPrefab"), -1, windowTheme);

        if (view.onlineOnly)
        {
            OfflineWarningHelper.RegisterOnlineOnlyWindow(view);
        }

        return view;
    }

    public override void Start()
    {
        // Keeps the button's original caption so SetBuyState(false) can restore it after showing
        // the confirm caption.
        buyText = buyMoreText.GetComponent<BPText>().GetTextComponent().text;

        BingoPop.Instance.userController.Inventory.AddQuantityObserverForItem("bingo_scratcher", OnScratcherCountChange, true);

        InitScratchCard();
    }

    public override void OnDestroy()
    {
        if (BingoPop.Instance != null)
        {
            BingoPop.Instance.userController.Inventory.RemoveQuantityObserverForItem("bingo_scratcher", OnScratcherCountChange);
        }

        GC.Collect();
    }

    void OnScratcherCountChange(object sender, object key, int quantity, int oldQuantity)
    {
        ScratcherCountText.SetText(quantity.ToString(), false, true);

        ToggleBuyOnEmptyButton();

        // Rebuilds only when scratchers arrive and the stored card was built locked with seed -1.
        // A card in progress keeps its tiles.
        if (oldQuantity == 0 && quantity > 0 && PlayerPrefs.GetInt(ScratchCardSeedKey) < 0)
        {
            ResetCard();
        }
    }

    public void ToggleBuyOnEmptyButton()
    {
        if (HasScratchCards())
        {
            buyButtonOnEmpty.SetActive(false);
        }
        else
        {
            buyButtonOnEmpty.SetActive(true);
        }
    }

    public override void Show(float delay = 0)
    {
        base.Show(delay);
    }

    public override void Hide(float delay = 0)
    {
        base.Hide(delay);
        AnalyticsLogger.Create("scratcher", "scratcher_close").Send();
    }

    private void GenerateNewScratchCard()
    {
        if (HasScratchCards())
        {
            // The upper bound is exclusive, so the seed runs from 0 to int.MaxValue - 1 and can
            // never equal the -1 marker.
            ScratchCardSeed = UnityEngine.Random.Range(0, int.MaxValue);
        }
        else
        {
            ScratchCardSeed = -1;
        }
        PlayerPrefs.SetInt(ScratchCardSeedKey, ScratchCardSeed);
    }

    public bool IsTouchOverPlayArea()
    {
        Vector2 localCursor = Vector2.zero;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(PlayArea.GetRectTransform(), Input.mousePosition, Camera.main, out localCursor)) return false;

        var rect = PlayArea.GetRectTransform().rect;
        float xOffset = rect.width * 0.5f;
        float yOffset = rect.height * 0.5f;
        if (localCursor.x < -xOffset)
            return false;

        if (localCursor.y < -yOffset)
            return false;

        if (localCursor.x > xOffset)
            return false;

        if (localCursor.y > yOffset)
            return false;

        return true;
    }

    public bool HasScratchCards()
    {
        int BaseScratcher = BingoPop.Instance.userController.Inventory.QuantityOfItem("bingo_scratcher");
        int Bonus = BingoPop.Instance.userController.Inventory.QuantityOfItem("bingo_scratcher_free");
        return BaseScratcher + Bonus > 0;
    }

    private void InitScratchCard()
    {
        // An existing non-negative seed is kept, so ResetCard alone rebuilds the same card. Only
        // InvalidateSeedAndResetCard forces new numbers.
        if (!PlayerPrefs.HasKey(ScratchCardSeedKey) || PlayerPrefs.GetInt(ScratchCardSeedKey) < 0)
        {
            GenerateNewScratchCard();
        }

        ScratchCardSeed = PlayerPrefs.GetInt(ScratchCardSeedKey);
        // Tiles unlock only when the card came from a real seed and scratchers are still held.
        bIsCardPurchased = ScratchCardSeed >= 0 && HasScratchCards();

        if (ScratchCardSeed >= 0)
        {
            // Seeding UnityEngine.Random makes the draws below repeat for the same seed. With seed
            // -1, the generator is left as it is.
            UnityEngine.Random.seed = ScratchCardSeed;
        }

        bingoValidator = new BingoValidator("stage1");
        acceptedBingos.Clear();

        bingoCard.InitCard();
        bingoCard.onCellDaubed = OnCellDaubed;

        List<int> chosenSpecialNumbers = new List<int>();
        List<int> normalNumbers = new List<int>();
        var normalNumberCount = 35;

        //Add card numbers to the natural blanks so that we don't have a bunch of Powerup overlaps
        int TotalNoIncrease = 0;
        List<int> cardNumbers = new List<int>();

        for (int i = 0; i < TotalNoIncrease; i++)
        {
            for (int j = 0; j < 5; j++)
            {
                cardNumbers.Add(bingoCard.GetCellNumber(i, j));
            }
        }

        chosenSpecialNumbers.AddRange(cardNumbers);

        int numPowerups = 2;

        // Draws distinct numbers from 1 to 75 (the int upper bound is exclusive) until 33 are
        // chosen. That leaves 2 of the 35 tiles for powerups.
        while (chosenSpecialNumbers.Count < normalNumberCount - numPowerups)
        {
            int n = UnityEngine.Random.Range(1, 76);
            if (!chosenSpecialNumbers.Contains(n))
            {
                chosenSpecialNumbers.Add(n);
            }
        }

        // Every number from 1 to 75 not drawn above, 42 in all, becomes a candidate hidden number
        // for a powerup.
        for (int i = 1; i < 76; i++)
        {
            if (!chosenSpecialNumbers.Contains(i))
            {
                normalNumbers.Add(i);
            }
        }

        powerupTypesForLogs = new Dictionary<BingoCard.PowerupType, int>();
        powerupTypesForLogs.Add(BingoCard.PowerupType.SingleDaub, 0);
        powerupTypesForLogs.Add(BingoCard.PowerupType.DoubleDaub, 0);
        //Add the powerups
        for (int i = 0; i < numPowerups; i++)
        {
            int n = UnityEngine.Random.Range(-1, -3);
            // Powerups are stored as negative entries. The placement loop negates them back into a
            // PowerupType, so -k becomes type k.
            chosenSpecialNumbers.Add(n);
        }

        ListHelper.Shuffle(chosenSpecialNumbers);
        ListHelper.Shuffle(normalNumbers);
        int pwrpIndex = 0;

        for (int i = 0; i < normalNumberCount; i++)
        {
            // Tile objects are created the first time only. Later rebuilds reuse them, just
            // resetting and refilling each one.
            if (scratchableNumbers.Count <= i)
            {
                GameObject nextScratchableNumber = Instantiate(ScratchablePrefab);
                nextScratchableNumber.transform.SetParent(PlayArea.transform, false);
                nextScratchableNumber.SetActive(true);
                var num = nextScratchableNumber.GetComponent<Scratchable>();
                scratchableNumbers.Add(num);
            }

            scratchableNumbers[i].Reset();
            scratchableNumbers[i].SetLocked(bIsCardPurchased == false);

            if (chosenSpecialNumbers[i] >= 0)
            {
                scratchableNumbers[i].SetNumber(chosenSpecialNumbers[i]);
            }
            else
            {
                BingoCard.PowerupType type = (BingoCard.PowerupType)(-1 * chosenSpecialNumbers[i]);
                // The count dictionary holds only SingleDaub and DoubleDaub, so a decoded type
                // must be one of these keys.
                powerupTypesForLogs[type]++;
                pwrpIndex = UnityEngine.Random.Range(0, normalNumbers.Count);
                scratchableNumbers[i].SetPowerup(type, normalNumbers[pwrpIndex]);
                // Removing the drawn number means the two powerups never share a hidden number,
                // and none of them repeats a plain tile number.
                normalNumbers.RemoveAt(pwrpIndex);
            }
        }

        SetProductCost();
    }

    private void SetProductCost()
    {
        // Everything price-related is hidden first. Only the branch matching the product's
        // currency turns its own parts back on.
        coinStore.SetActive(false);
        cherryStore.SetActive(false);
        costIcon.gameObject.SetActive(false);

        StoreProductData productData = GetProductData();
        string iconPath = null;
        string priceText = "$1.99 USD";
        if (productData.currency == "tokens")
        {
            priceText = productData.cost.ToString();
            iconPath = cherryIconPath;
            cherryStore.SetActive(true);
        }
        else if (productData.currency == "cash")
        {
            priceText = productData.cost.ToString();
            iconPath = coinIconPath;
            coinStore.SetActive(true);
        }
        else if (productData.vendorProductId != null && BingoPop.Instance.networkStatusCentre.IsNetworkAvailable())
        {
            // A store-bought pack shows the store's formatted price when the network is up and the
            // product is known. Otherwise the default caption stays.
            TalleTec.VelrilixPaymentProduct product = BingoPop.Instance.purchaseController.GetProduct(productData.vendorProductId);
            if (product != null)
            {
                priceText = product.GetFormattedPrice();
            }
        }

        buyMorePrice.GetComponent<BPText>().SetText(priceText, false, false);

        if (iconPath != null)
        {
            ResourceHelper.LoadSprite(iconPath, (success, sprite) =>
            {
                // The sprite loads asynchronously, so the icon may already be gone by the time the
                // callback runs.
                if (success && sprite != null && costIcon != null)
                {
                    costIcon.gameObject.SetActive(true);
                    costIcon.sprite = sprite;
                }
            }, false);
        }
        else if (costIcon != null)
        {
            costIcon.gameObject.SetActive(false);
        }
    }

    private StoreProductData GetProductData()
    {
        StoreProductData productData = null;

        if (BingoPop.Instance.userController.store.data.scratcherProducts != null && BingoPop.Instance.userController.store.data.scratcherProducts.Count > 0)
        {
            productData = BingoPop.Instance.userController.store.data.scratcherProducts[0];
            if (productData != null && String.IsNullOrEmpty(productData.rewardGroupName))
            {
                // Fills a missing reward group on the store's own first entry, so later calls find
                // it already set.
                productData.rewardGroupName = "scratcher_5_pack";

            }
        }

        if (productData == null)
        {
            // Builds a fallback pack of 5 scratchers, sold through the store, for when the store
            // data lists no scratcher product.
            productData = new StoreProductData();
            productData.productType = "bingo_scratcher";
            productData.quantity = 5;
            productData.rewardGroupName = "scratcher_5_pack";
            productData.vendorProductId = vendorID;
        }

        return productData;
    }

    private void OnCellDaubed(BingoCardCellData cell)
    {
        daubedNumbers.Add(cell.number);

        // The validator gets every number daubed so far. Each bingo it returns is claimed with the
        // validator before being added to acceptedBingos.
        List<BingoValidator.BingoData> validationData = bingoValidator.ValidateBingo(0, bingoCard, daubedNumbers);
        if (validationData.Count > 0)
        {
            foreach (var data in validationData)
            {
                bingoValidator.ClaimBingo(0, data);
            }

            acceptedBingos.AddRange(validationData);

            int maxPatternsToShow = Mathf.Min(3, acceptedBingos.Count);
            // Every accepted bingo replays its lock animation, not just the new ones. Each cell
            // waits 0.1 seconds longer than the one before, so a five-cell line locks at 0, 0.1,
            // 0.2, 0.3 and 0.4 seconds. The level passed is the accepted count capped at 3.
            foreach (var acceptedBingo in acceptedBingos)
            {
                List<KeyValuePair<int, int>> cellList = acceptedBingo.cellList;
                float delay = 0.0f;
                float delayLength = 0.1f;
                foreach (var cell2 in cellList)
                {
                    var row = cell2.Key;
                    var col = cell2.Value;
                    bingoCard.SetLockedCell(row, col, delay, maxPatternsToShow);
                    delay += delayLength;
                }
            }
        }

        //keep only 4 bingo paths
        if (acceptedBingos.Count >= 4)
        {
            // One daub can complete several lines at once, so any bingos beyond four are dropped
            // from the end before the prize screen opens.
            while (acceptedBingos.Count > 4)
            {
                acceptedBingos.RemoveAt(acceptedBingos.Count - 1);
            }

            ShowCardCompleted();
        }
    }

    public void ShowCardCompleted()
    {
        int totalCoins = 0;
        // Only reward cells named tokens add to the coin total, each by its reward quantity. The
        // prize screen gets that total along with the bingo count.
        List<BingoCardCellData> rewards = bingoCard.cardData.GetRewardTileCells(true);
        foreach (BingoCardCellData cell in rewards)
        {
            if (cell.rewardTileName == "tokens")
            {
                totalCoins += cell.rewardTileQuantity;
            }
        }

        prizeScreen.SetPrizeData(acceptedBingos.Count, totalCoins);
        prizeScreen.gameObject.SetActive(true);
        prizeScreen.Show(true);
    }

    public void InvalidateSeedAndResetCard()
    {
        PlayerPrefs.SetInt(ScratchCardSeedKey, -1);
        ResetCard();
    }

    public void Update()
    {
        // Scans every tile each frame. An empty tile list counts as fully revealed.
        bool allCellsRevealed = true;
        bool cellScratched = false;

        foreach (Scratchable scratchable in scratchableNumbers)
        {
            if (!scratchable.IsRevealed())
                allCellsRevealed = false;

            if (scratchable.IsBeingScratched())
                cellScratched = true;
        }

        if (cellScratched)
        {
            timeSinceScratch = 0f;
            // The looping scratch sound starts only when all of these hold: a tile is being
            // scratched under a touch inside the play area, scratchers are held, and the prize
            // screen is closed.
            if (IsTouchOverPlayArea() && HasScratchCards() && !prizeScreen.gameObject.activeSelf)
            {
                if (scratcherSound.enabled == false)
                {
                    scratcherSound.enabled = true;
                    scratcherSound.loop = true;
                }

                if (!scratcherSound.isPlaying)
                {
                    scratcherSound.Play();
                }
            }
        }
        else if (scratcherSound.enabled && timeSinceScratch > .2f)
        {
            // Stops the sound once no tile has been scratched for more than 0.2 seconds. The timer
            // only counts up in the branch below until that happens.
            scratcherSound.Stop();
        }
        else
        {
            timeSinceScratch += Time.deltaTime;
        }

        // Opens the prize screen once every tile is revealed, even with fewer than four bingos.
        // The activeSelf check stops it from reopening every frame.
        if (allCellsRevealed && !prizeScreen.gameObject.activeSelf)
        {
            ShowCardCompleted();
        }
    }

    ///button uses this no BingoCard param, bingo card is passed by unity Insepctor
    public void ResetCard()
    {
        InitScratchCard();
    }

    public void BuyMore()
    {
        StoreProductData productData = GetProductData();
        // A store product goes straight through. Any other product needs two calls, and the first
        // call only arms the confirm state.
        if (BuyState || productData.vendorProductId != null)
        {
            // Connectivity is checked before the pending screen is shown, so an offline tap
            // changes nothing else.
            if (!BingoPop.Instance.networkStatusCentre.IsNetworkAvailable())
            {
                OfflineWarningHelper.ShowInternetRequiredMessage("BP#You need an internet connection\\nto access this feature!", true);
                return;
            }

            PendingPurchaseScreen.SetActive(true);

            if (productData.currency == "tokens" || productData.currency == "cash")
            {

                KeyValuePair<string, int>[] instantPurchases = new KeyValuePair<string, int>[]
                {
                    new KeyValuePair<string, int>("bingo_scratcher", 5)
                };

                // Buys five scratchers at the negated cost in the product's currency. The callback
                // maps success to Success and anything else to Failed.
                BingoPop.Instance.userController.store.PurchaseItemsWithVirtualCurrency(instantPurchases, productData.currency, (int)-productData.cost, 
                    (success) =>
                    {
                        if (success)
                        {
                            OnPurchaseComplete(TalleTec.VelrilixPurchaseResult.Success, null);
                        }
                        else
                        {
                            OnPurchaseComplete(TalleTec.VelrilixPurchaseResult.Failed, null);
                        }
                    },
                    "scratcher_purchase", productData.GetName(false));
            }
            else if (productData.vendorProductId != null)
            {
                // The in-progress window stays up until the store answers. It is hidden before the
                // result is dispatched.
                GenericWindowView purchasePendingWindow = GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.InProgress);
                BingoPop.Instance.purchaseController.Purchase(productData.vendorProductId, productData.rewardGroupName, (result, product) =>
                {
                    if (purchasePendingWindow != null)
                    {
                        purchasePendingWindow.Hide(0);
                    }
                    OnPurchaseComplete(result, product);
                });
            }
            else
            {
                OnPurchaseComplete(TalleTec.VelrilixPurchaseResult.Failed, null);
            }

            // The button goes back to its normal state right away, without waiting for any
            // asynchronous result.
            SetBuyState(false);
        }
        else
            SetBuyState(true);
    }

    void SetBuyState(bool _state)
    {
        if (_state == false)
        {
            BuyMoreButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Green);
            buyMoreText.GetComponent<BPText>().GetTextComponent().text = buyText;
            BuyState = false;

        }
        else if (_state == true)
        {
            BuyMoreButton.SetBackgroundColor(BPButtonColor.BPButtonColors.Blue);
            buyMoreText.GetComponent<BPText>().GetTextComponent().text = "Confirm Purchase";
            BuyState = true;
        }
    }

    void DebugPurchase()
    {
        BingoPop.Instance.userController.Inventory.Transaction("bingo_scratcher", 5, "scratch_card", "DebugPurchase");
        OnPurchaseComplete(TalleTec.VelrilixPurchaseResult.Success, null);
    }

    void OnPurchaseComplete(TalleTec.VelrilixPurchaseResult result, TalleTec.VelrilixPaymentProduct product)
    {
        // Results other than Cancelled, Success and Failed, such as InProgress, are ignored.
        switch (result)
        {
            case TalleTec.VelrilixPurchaseResult.Cancelled:
                OnPurchaseCancelled(product);
                break;
            case TalleTec.VelrilixPurchaseResult.Success:
                OnPurchaseSuccess(product);
                break;
            case TalleTec.VelrilixPurchaseResult.Failed:
                OnPurchaseFailed(product);
                break;
            default:
                break;
        }
    }

    void OnPurchaseSuccess(TalleTec.VelrilixPaymentProduct product)
    {
        StoreProductData productData = GetProductData();

        // Only store purchases push the inventory and show a success window. Virtual currency buys
        // just close the pending screen.
        if (productData.currency != "tokens" && productData.currency != "cash")
        {
            BingoPop.Instance.userController.Inventory.ForceSendInventory(false);
            GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.Success);
        }
        PendingPurchaseScreen.SetActive(false);
    }

    void OnPurchaseFailed(TalleTec.VelrilixPaymentProduct product)
    {
        StoreProductData productData = GetProductData();

        // A virtual currency failure opens the matching quick store for the product's cost instead
        // of an error window.
        if (productData.currency == "tokens")
        {
            BingoPop.Instance.lobbyController.ShowImpulseCherryStore((int)productData.cost);
        }
        else if (productData.currency == "cash")
        {
            BingoPop.Instance.lobbyController.ShowImpulseCashStore((int)productData.cost);
        }
        else
        {
            GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.Failed);
        }

        PendingPurchaseScreen.SetActive(false);

        // A locked card built from seed -1 is rebuilt, and it picks up a new seed if scratchers
        // are now held.
        if (PlayerPrefs.GetInt(ScratchCardSeedKey) < 0)
        {
            ResetCard();
        }
    }

    void OnPurchaseCancelled(TalleTec.VelrilixPaymentProduct product)
    {
        GenericWindowView.ShowTransactionResult(TalleTec.VelrilixPurchaseResult.Cancelled);
        PendingPurchaseScreen.SetActive(false);
    }

    public void ShowPurchaseConfirmationPopup()
    {
        StoreProductData productData = GetProductData();

        string xmlPath = "PromptView";
        string thumbnailImagePath = "Sprites/Dialogs/Modals/success";

        string currency = productData.currency;
        // Maps the currency code to its display name, so a 250-token product asks about 250
        // Cherries. Any other currency skips the prompt and goes straight to BuyMore.
        if (productData.currency == "cash")
        {
            currency = "Coins";
        } 
        else if (productData.currency == "tokens")
        {
            currency = "Cherries";
        }
        else
        {
            //only cash and tokens need the use this screen
            BuyMore();
            return;
        }

        string message = string.Format("Would you like to purchase 5 Scratchers for {0} {1}?", (int)productData.cost, currency);
        GenericWindowView window = GenericWindowView.InstantiateGenericWindowView(message,
            ViewDescriptionHelper.GetView(xmlPath), 
            thumbnailImagePath,
            false,
            false,
            "Buy",
            null,
            "No Thanks",
            null,
            "Prefabs/Dialogs/GenericWindowView",
            false);

        // Confirming calls BuyMore, and the window closes itself on either answer.
        BDAction action = window.AddConfirmButtonComponent<BDAction>();
        action.SetOnClick(() =>
        {
            BuyMore();
        });

        window.SetAutoCloseOnConfirm(true);
        window.SetAutoCloseOnReject(true);
        window.messageLabel.SetAlignment(TextAnchor.MiddleCenter);
        window.Show();
    }
}
