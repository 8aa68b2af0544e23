// Stand-in for the Google Analytics v4 Unity plugin (global GoogleAnalyticsV4 and ItemHitBuilder): prints the hits it would send.
using System.Globalization;
using UnityEngine;

public partial class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession() => AnalyticsLog.Write("GoogleAnalytics StartSession");

    /// <summary>
    /// Nothing is sent here; only the hit's name, SKU, price and currency are logged.
    /// </summary>
    public void LogItem(ItemHitBuilder builder) =>
        AnalyticsLog.Write("GoogleAnalytics LogItem name=" + builder.name + " sku=" + builder.sku +
                           " price=" + builder.price.ToString(CultureInfo.InvariantCulture) + " currency=" + builder.currencyCode);
}

public partial class ItemHitBuilder
{
    internal string name, sku, currencyCode;
    internal double price;

    public ItemHitBuilder SetName(string name)
    {
        this.name = name;
        return this;
    }

    public ItemHitBuilder SetSKU(string sku)
    {
        this.sku = sku;
        return this;
    }

    public ItemHitBuilder SetPrice(double price)
    {
        this.price = price;
        return this;
    }

    public ItemHitBuilder SetCurrencyCode(string currencyCode)
    {
        this.currencyCode = currencyCode;
        return this;
    }
}
