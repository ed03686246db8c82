/*
 * Fills one special store row, the prefab that CurrencyStoreListView uses for entries whose
 * category matches its product type, and copies the main button's disabled state onto a second
 * button. Start registers the observer and fills the row. It then passes the product's currency
 * code to a BDWatchVideoAd component, which must be on the same object.
 */
using UnityEngine;

public class CurrencyStoreSpecialListViewItem : ListViewItem
{
    public BPButton button;
    public BPText cost;
    public BPText quantity;
    public BPDynamicImage icon;
    public BPButton smallButton;
    public BPText header;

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
        this.GetComponent<BDWatchVideoAd>().SetProductType(Product.currencyCode);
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
        // Disabled is always copied to the small button. Other states are copied only when the
        // main button leaves Disabled, so the small button otherwise keeps its own state.
        if (value == BPButton.State.Disabled)
        {
            smallButton.state = BPButton.State.Disabled;
        }
        else if (oldValue == BPButton.State.Disabled)
        {
            smallButton.state = value;
        }

    }

    #endregion

    private void SetProduct()
    {
        if (Product != null)
        {
            // A cost of zero shows a free label instead of the formatted price. Products with
            // "video" currency take their icon from a different folder and also set the header
            // text.
            if (Product.cost == 0)
            {
                this.cost.SetText("BP#FREE", true);
            }
            else
            {
                this.cost.SetText(Product.formattedPrice);
            }
            if (Product.currency == "video")
            {
                this.icon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/SlotMachine/" + Product.imageName);
                this.header.SetText("BP#WATCH AD", true);
            }
            else
            {
                this.icon.image.sprite = Resources.Load<Sprite>("Sprites/Icons/Products/" + Product.imageName);
            }

            this.quantity.SetText(TextHelper.AbbreviateQuantityWhenPossible(Product.quantity));
        }
    }
}
