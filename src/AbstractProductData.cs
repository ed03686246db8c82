/*
 * Base for store product records. Price text goes through a KVNotifier, and names are set publicly
 * but read only through GetName.
 */
using UnityEngine;

[System.Obsolete]
public abstract class AbstractProductData
{
    private string _formattedPrice;
    public float cost;
    public string vendorProductId;
    public string refName;
    public KVNotifier kv = new KVNotifier();

    protected AbstractProductData() { }

    public string formattedPrice
    {
        get { return _formattedPrice; }
        // Routes the change through the notifier under KV.FormattedPrice instead of assigning the
        // field directly.
        set { kv.UpdateKV(this, KV.FormattedPrice, ref _formattedPrice, value); }
    }

    public string name { private get; set; }
    public string nameLocalized { private get; set; }

    public virtual string GetProductType()
    {
        return string.Empty;
    }

    public virtual string GetProductId()
    {
        return string.Empty;
    }

    public virtual string GetCurrency()
    {
        return string.Empty;
    }
        
    public virtual string GetName(bool localized = true)
    {
        if (localized && !nameLocalized.IsNullOrEmptyOrTextNull())
        {
            // The plain name is passed to LM.Text along with the localized key. A null or empty
            // localized key, or localized set to false, returns the plain name.
            return LM.Text(nameLocalized, name);
        }
        else
        {
            return name;
        }
    }

    public enum KV
    {
        FormattedPrice,
    }
}
