/*
 * Fills one standard currency store row from its StoreProductData and keeps a small button's
 * interactivity in step with the main button. Start registers a button-state observer, then calls
 * SetProduct once. SetProduct writes the price, the total quantity, the icon and the badge. When
 * the parent store scales purchases, it also shows a scaled amount beside a strike-through. The
 * parent CurrencyStoreView comes from currencyParent or, if that is unset, from the parent that
 * CurrencyStoreListView set when it created the item.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyStoreListViewItem : ListViewItem
{
    public BPButton button;
    public BPText cost;
    public BPText quantity;
    public BPDynamicImage icon;
    public Image banner;
    public BPUIButton smallButton;
    public BPText bannerText;
    public GameObject bonus;
    public GameObject strikeThrough;
    public GameObject bonusQuanitity;
    public Sprite PurpleBadge;
    public Sprite GreenBadge;
    public Sprite RedBadge;
    public CurrencyStoreView currencyParent;

    /// <summary>
    /// This is null when data is not a StoreProductData, and SetProduct then leaves the row
    /// untouched.
    /// </summary>
    public StoreProductData Product {
        get {
            return data as StoreProductData;
        }
    }


    #region MonoBehavior Functions

    virtual public void Start()
    {
        this.button.kv.AddValueObserver<BPButton.State>(BPButton.KV.ButtonState, this.OnButtonStateChange);
        this.SetProduct();
    }

    void OnDestroy()
    {
        if (Product != null)
        {
            this.button.kv.RemoveValueObserver<BPButton.State>(BPButton.KV.ButtonState, this.OnButtonStateChange);
        }
    }

    #endregion

    #region Overrides

    public override Vector2 GetSize()
    {
        return button.GetRectTransform().rect.size;
    }

    #endregion

    #region UI Events

    private void OnButtonStateChange(object sender, object key, BPButton.State value, BPButton.State oldValue)
    {
        // Only Disabled versus everything else matters: any state other than Disabled makes the
        // small button interactable.
        if (value == BPButton.State.Disabled)
        {
            smallButton.interactable = false;
        }
        else
        {
            smallButton.interactable = true;
        }

    }

    #endregion

    private void SetProduct()
    {
        if (Product != null)
        {
            this.cost.SetText(Product.formattedPrice);
            // The shown quantity is quantity plus bonus. "tokens" uses the abbreviating formatter,
            // and every other type uses the thousands-spacing one.
            if (Product.productType == "tokens")
            {
                quantity.SetText(TextHelper.AbbreviateQuantityWhenPossible(Product.quantity + Product.bonus));
            }
            else
            {
                quantity.SetText(TextHelper.AddSpaceToThousands(Product.quantity + Product.bonus));
            }
            this.icon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/Products/" + Product.imageName);
            // The untranslated banner text decides whether the badge shows at all. SetBannerType
            // then matches the same text to pick the badge sprite and outline.
            if (Product.GetBannerText(false).IsNullOrEmpty())
            {
                this.banner.gameObject.SetActive(false);
            }
            else
            {
                this.banner.gameObject.SetActive(true);
                SetBannerType(Product.GetBannerText(false));
            }
            if (currencyParent == null)
            {
                currencyParent = (CurrencyStoreView)parent;
            }

            // The scaled amount appears only when the parent is active, scales purchases, and the
            // multiplier for this product type is not 1.
            if (currencyParent != null && currencyParent.isActiveAndEnabled && currencyParent.hasScaledPurchases && currencyParent.scaleData.GetMultiplier(Product.productType) != 1)
            {
                strikeThrough.SetActive(true);
                int actualAmount;
                // The amount uses the coin multiplier, or the cherry multiplier for "tokens". For
                // example, quantity 1000 plus bonus 200 at a multiplier of 1.5 rounds to 1800,
                // which shows as "1 800".
                float scaleMultiplier = currencyParent.scaleData.coinMultiplier;

                if (Product.productType == "tokens")
                {
                    scaleMultiplier = currencyParent.scaleData.cherryMultiplier;
                }

                actualAmount = Mathf.RoundToInt((Product.quantity+Product.bonus) * scaleMultiplier);
                bonusQuanitity.GetComponent<BPText>().SetText(TextHelper.AddSpaceToThousands(actualAmount));
                bonusQuanitity.SetActive(true);
            }

            // The bonus percentage is set only when the parent does not scale purchases.
            // InstantiateWindowView sets hasScaledPurchases to true, so stores built there skip
            // this branch.
            if (Product.bonus > 0 && currencyParent != null && !currencyParent.hasScaledPurchases)
            {
                // The bonus is taken as a rounded share of the base quantity: a bonus of 50 on a
                // quantity of 200 gives 25.
                int bonusPercentage = Mathf.RoundToInt(((float)Product.bonus / (float)Product.quantity) * 100);
                bannerText.SetText(LM.FixArabic(string.Format(LM.TextRoman("BP#{0}% FREE!"), bonusPercentage.ToString())));

                // Re-position the discount text
                if (banner.gameObject.activeSelf)
                {
                    bannerText.GetRectTransform().localPosition = new Vector3(-10, 0, 0);
                }
            }
        }
    }

    private void SetBannerType(string bannerType)
    {
        BPText bannerTextUI = banner.GetComponentInChildren<BPText>();
        // The match is made on the untranslated text. Unknown texts keep the prefab's sprite and
        // outline, but the label is still set below.
        switch (bannerType)
        {
            case "Most Popular!":
                bannerTextUI.OutlineColor = BPColor.BPColors.BlueOutline;
                banner.sprite = this.PurpleBadge;
                break;
            case "Best Value!":
                bannerTextUI.OutlineColor = BPColor.BPColors.GreenOutline;
                banner.sprite = this.GreenBadge;
                break;
            case "Featured":
                bannerTextUI.OutlineColor = BPColor.BPColors.RedOutline;
                banner.sprite = this.RedBadge;
                break;
            default:
                break;
        }
        // The label shows GetBannerText(true), while the case match above used the
        // GetBannerText(false) text.
        bannerTextUI.SetText(Product.GetBannerText(true));

    }
}
