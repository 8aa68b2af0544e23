using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

/// <summary>
/// The in-app purchase manager of a scene. It initializes the store with its IAPProducts, buys one
/// at a time and hands the store's answers to the product concerned. A product counts as purchased
/// only through IAPProduct.ProcessPurchase, which runs only when the store reports a purchase.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    private const string REMOVE_ADS_KEY = "remove_ads";

    public static Purchaser Instance { get; private set; }

    [Tooltip("Every IAPProduct sold in the game")]
    [SerializeField] private List<IAPProduct> products = new List<IAPProduct>();
    [Tooltip("Completed purchases are logged here")]
    [SerializeField] private Analytics analytics;

    [Tooltip("Raised after the store completes a purchase")]
    public UnityEvent OnPurchaseSuccessfulEvent = new UnityEvent();
    [Tooltip("Raised when a purchase fails")]
    public UnityEvent OnPurchaseFailedEvent = new UnityEvent();

    private IStoreController storeController;

    /// <summary>
    /// True once the store has reported that it could not initialize.
    /// </summary>
    public bool InitializationFailed { get; private set; }

    private void Awake()
    {
        // The latest Purchaser is the one in use; each scene has its own.
        Instance = this;

        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (IAPProduct product in products)
        {
            product.Initialize(this);
            builder.AddProduct(product.GetKey(), ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    private IAPProduct FindProduct(string productKey)
    {
        return products.Find(x => x.GetKey() == productKey);
    }

    public bool IsInitialized()
    {
        return storeController != null;
    }

    public void Purchase(IAPProduct product)
    {
        storeController.InitiatePurchase(product.GetKey());
    }

    /// <summary>
    /// The store's localized price, or an empty string when the store has none.
    /// </summary>
    public string GetPrice(string productKey)
    {
        if (!IsInitialized())
        {
            return string.Empty;
        }

        Product storeProduct = storeController.products.WithID(productKey);
        if (storeProduct == null || storeProduct.metadata == null)
        {
            return string.Empty;
        }
        return storeProduct.metadata.localizedPriceString;
    }

    public bool HasPrice(string productKey)
    {
        return !string.IsNullOrEmpty(GetPrice(productKey));
    }

    public bool PurchasedAdBlock()
    {
        IAPProduct removeAds = FindProduct(REMOVE_ADS_KEY);
        return removeAds != null && removeAds.IsPurchased();
    }

    /// <summary>
    /// Whether any product, other than those whose keys are given, has been purchased.
    /// </summary>
    public bool HasUnlockedAny(List<string> exceptions)
    {
        foreach (IAPProduct product in products)
        {
            if (!exceptions.Contains(product.GetKey()) && product.IsPurchased())
            {
                return true;
            }
        }
        return false;
    }

    #region IStoreListener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        foreach (IAPProduct product in products)
        {
            product.OnInitialized(controller, extensions);
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        InitializationFailed = true;
        Debug.LogErrorFormat("Purchaser: the store failed to initialize: {0}", error);
        foreach (IAPProduct product in products)
        {
            product.OnInitializeFailed(error);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Product storeProduct = e.purchasedProduct;
        PurchaseProcessingResult result = FindProduct(storeProduct.definition.id).ProcessPurchase(e);

        analytics.LogPurchase(storeProduct.definition.id, storeProduct.metadata.localizedPrice, storeProduct.metadata.isoCurrencyCode);

        OnPurchaseSuccessfulEvent.Invoke();
        return result;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
    {
        FindProduct(item.definition.id).OnPurchaseFailed(item, reason);

        OnPurchaseFailedEvent.Invoke();
    }
    #endregion
}
