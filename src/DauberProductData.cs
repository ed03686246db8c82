/*
 * Older product record with its own product id, currency, and section, description and banner
 * text, each readable in plain or localized form.
 */
using System;

[System.Obsolete]
public class DauberProductData : AbstractProductData
{
    public string productId;

    public string section { private get; set; }
    public string sectionLocalized { private get; set; }

    public string description { private get; set; }
    public string descriptionLocalized { private get; set; }

    public string bannerText { private get; set; }
    public string bannerTextLocalized { private get; set; }

    public bool active;
    public string imageName;
    public string currency;
    public string currencyCode;
    public int unlockLevel;
    public string featureName;
    public string minAppVersioniOS;
    public string inventoryName;

    public DauberProductData() { }

    public override string GetCurrency()
    {
        // Returns currency, whereas StoreProductData returns its currency code.
        return currency;
    }

    public override string GetProductId()
    {
        // Uses productId, not the base vendorProductId. GetProductType is not overridden and
        // returns an empty string.
        return productId;
    }

    public virtual string GetSection(bool localized = true)
    {
        // A non-empty localized key is sent to LM.Text with the plain section; otherwise the plain
        // section is returned, which may be null.
        if (localized && !sectionLocalized.IsNullOrEmptyOrTextNull())
        {
            return LM.Text(sectionLocalized, section);
        }
        else
        {
            return section;
        }
    }

    public virtual string GetDescription(bool localized = true)
    {
        // Description and banner text below follow the same rule.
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
