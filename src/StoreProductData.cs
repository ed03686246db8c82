/*
 * Current store product record. It maps to a payment product for purchase and exposes type,
 * currency code and vendor id through the base getters, plus localized description and banner
 * text.
 */
using UnityEngine;

public class StoreProductData : AbstractProductData
{
    public string currencySymbol;
    public string currencyCode;
    public int quantity;
    public int bonus;
    public string rewardGroupName;
    public string imageName;

    public TalleTec.VelrilixPaymentProduct CreateVelrilixPaymentProduct()
    {
        TalleTec.VelrilixPaymentProduct product = new TalleTec.VelrilixPaymentProduct(
            this.vendorProductId,
            this.currencySymbol,
            this.cost,
            TalleTec.VelrilixPurchaseType.Consumable);

        // The reward group name travels as the custom payload, and every product is built as
        // consumable.
        product.SetCustomPayload(this.rewardGroupName);

        return product;
    }

    public string productType;
    public string currency;
    public string category;

    public int currentClaimed;
    public int viewsPerDay;

    public string description { private get; set; }
    public string descriptionLocalized { private get; set; }
    public string bannerText { private get; set; }
    public string bannerTextLocalized { private get; set; }


    public override string GetProductType()
    {
        return this.productType;
    }

    public override string GetCurrency()
    {
        // Returns currencyCode, not the currency field.
        return this.currencyCode;
    }

    public override string GetProductId()
    {
        // The vendor id also serves as the product id.
        return this.vendorProductId;
    }

    public virtual string GetDescription(bool localized = true)
    {
        // Same rule as GetName: the localized key is used only when non-empty, and the plain text
        // is handed to LM.Text with it.
        if (localized && !descriptionLocalized.IsNullOrEmptyOrTextNull())
        {
            return LM.Text(descriptionLocalized, description);
        }
        else
        {
            return description;
        }
    }

    public virtual string GetBannerText(bool localized = true)
    {
        // Banner text follows the same localized-then-plain rule.
        if (localized && !bannerTextLocalized.IsNullOrEmptyOrTextNull())
        {
            return LM.Text(bannerTextLocalized, bannerText);
        }
        else
        {
            return bannerText;
        }
    }
}
