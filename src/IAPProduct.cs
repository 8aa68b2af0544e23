/*
 * Describes one purchasable product and acts as a Unity IAP store listener. It becomes purchasable
 * once the store initializes and records a completed purchase as a stored boolean under
 * storageKey. Purchase, price and price-availability requests are forwarded to the Purchaser given
 * to Initialize.
 */
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu]
public class IAPProduct : ScriptableObject, IStoreListener
{
    [SerializeField] private string productName;
    [SerializeField] private string googlePlayKey;
    [SerializeField] private string iosKey;
    [SerializeField] private string storageKey;

    private Purchaser purchaser;
    private bool isReadyToBePurchased;


    #region INTERFACE IMPLEMENTATION
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchase refuses to proceed until this callback has set the flag.
        isReadyToBePurchased = true;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogErrorFormat("Failed to initialize IAP '{0}' because: {1}", productName, error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // IsPurchased reads this flag back, and saving at once keeps it if the app closes.
        // Returning Complete tells the store the purchase is handled.
        Utility.StorageHelper.SetBool(storageKey, true);
        PlayerPrefs.Save();
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
    {
        Debug.LogErrorFormat("Failed to purchase IAP '{0}' because: {1}", productName, reason);
    }
    #endregion


    /// <summary>
    /// Must run before Purchase, GetPrice or HasPrice, which all call through purchaser.
    /// </summary>
    public void Initialize(Purchaser _purchaser)
    {
        purchaser = _purchaser;
    }

    public void Purchase()
    {
        if(!isReadyToBePurchased)
        {
            Debug.LogErrorFormat("IAP '{0}' is not ready to be purchased yet!", productName);
            return;
        }
        
        purchaser.Purchase(this);
    }

    public bool IsPurchased()
    {
        return Utility.StorageHelper.GetBool(storageKey, false);
    }

    public string GetKey()
    {
        // Returns the Google Play key on every platform, and prices and unlock checks all use it.
        return googlePlayKey;
    }

    public string GetProductName()
    { 
        return productName;
    }
    
    public string GetPrice()
    { 
        return purchaser.GetPrice(GetKey());
    }

    public bool HasPrice()
    { 
        return purchaser.HasPrice(GetKey());
    }
}
