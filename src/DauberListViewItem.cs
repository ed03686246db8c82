/*
 * Represents one dauber product cell and the state it shows: owned, active, for sale for coins or
 * cash, awaiting confirmation, waiting, or locked. Each state change goes through kv under
 * KV.State, so DauberListViewStateWatcher objects hear about it. Start fills in the name, the
 * card-back sprite and the price, then works out the state from the inventory. Update turns Active
 * into Owned on any frame where a different dauber is the active one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DauberListViewItem : ListViewItem, IStoreProductView
{
    public KVNotifier kv = new KVNotifier();

    /// <summary>
    /// The state reads as Owned until UpdateState, called from Start, assigns the real state.
    /// </summary>
    State _state = State.Owned;

    public enum State
    {
        Owned,
        Active,
        BuyCoins,
        BuyConfirmation,
        BuyCash,
        Waiting,
        Locked
    }

    public State state
    {
        get
        {
            return _state;
        }

        set
        {
            // Assigning through kv rather than writing _state directly is what informs the state
            // watchers of the change.
            kv.UpdateKV(this, KV.State, ref _state, value, true);
        }
    }

    public Color BackgroundUnselected;
    public Color BackgroundSelected;

    public Image background;
    public Image cardBackImage;
    public BPText coinCost;
    public BPText realMoneyCost;
    public BPText nameText;
    public BPText nameSelectedText;
    public BPText bannerText;
    public GameObject banner;
    DaubView daubView;

    public DauberProductData Dauber {
        get {
            return data as DauberProductData;
        }
    }

    #region Dauber Item

    public void SetState(State state)
    {
        this.state = state;
    }

    public void UpdateState()
    {
        InventoryItem item = Singleton<BingoPop>.Instance.userController.Inventory.GetItem(Dauber.inventoryName);

        // If we got an item recond, determine if it is the active dauber style or just owned
        if (item != null)
        {
            if (item.ContainsKeyAndValueNotNull("active_dauber") && Convert.ToBoolean(item["active_dauber"]))
            {
                state = State.Active;
            }
            else
            {
                state = State.Owned;
            }
        }
        else
        {
            // With no inventory record, a "locked" product becomes Locked and a product with a
            // vendor id is sold for cash. Any other product is bought with coins, unless the cell
            // already shows BuyConfirmation, which is kept.
            if(Dauber.currency == "locked")
            {
                state = State.Locked;
            }
            else if(Dauber.vendorProductId != null)
            {
                state = State.BuyCash;
            }
            else if(state != State.BuyConfirmation)
            {
                state = State.BuyCoins;
            }
        }
    }

    void SetDauber()
    {
        nameText.SetText(Dauber.GetName(true));
        nameSelectedText.SetText(Dauber.GetName(true));

        DauberStyle style = Singleton<BingoPop>.Instance.dauberController.GetStyleByName(Dauber.inventoryName, false);
        // The sprite arrives through a callback, and the card back changes only on success;
        // otherwise the prefab's image stays.
        ResourceHelper.LoadSprite(style.sprite, (bool success, Sprite sprite) =>
        {
            if (success)
            {
                cardBackImage.sprite = sprite;
            }
        }, false);

        // When IsNullOrEmptyOrTextNull rejects the vendor id, the real-money price is shown;
        // otherwise the coin cost is shown.
        if (!Dauber.vendorProductId.IsNullOrEmptyOrTextNull())
        {
            realMoneyCost.SetText(Dauber.formattedPrice);
        }
        else
        {
            coinCost.SetText(Dauber.cost.ToString(), true);
        }

        banner.SetActive(false);
    }

    #endregion

    #region MonoBehavior Callbacks

    virtual public void Start()
    {
        SetDauber();
        SetDauber();
        UpdateState();
    }

    public void Update()
    {
        string activeDauber = Singleton<BingoPop>.Instance.userController.Inventory.ActiveDauber;

        // If item was previously active but user changed active dauber, set to owned
        if (state == State.Active && activeDauber != Dauber.inventoryName)
        {
            SetState(State.Owned);
        }
    }

    void OnDestroy()
    {
    }

    #endregion

    #region Overrides

    public UnityEngine.UI.Image backgroundImage
    {
        get
        {
            return background;
        }
    }

    public AbstractProductData GetViewProductData()
    {
        return Dauber;
    }


    public override UnityEngine.Vector2 GetSize()
    {
        // Each axis is the sprite's bounds times the background's local scale times its parent's
        // local scale. For example, a 2x1 sprite at scale 0.5 under a parent at scale 2 gives 2x1.
        return new UnityEngine.Vector2(backgroundImage.sprite.bounds.size.x * backgroundImage.transform.localScale.x * backgroundImage.transform.parent.localScale.x, backgroundImage.sprite.bounds.size.y * backgroundImage.transform.localScale.y * backgroundImage.transform.parent.localScale.y);
    }

    #endregion

    public enum KV
    {
        State
    }

}
