/*
 * Starts sessions with three analytics services when the component starts and sends each in-app
 * purchase to them. Flurry and Google Analytics start right away in Start when their serialized
 * references are set. Firebase is enabled only after its asynchronous dependency check reports
 * Available, and hasInitializedFirebase records that so LogPurchase skips Firebase until then.
 * LogPurchase reports to each service in its own try block, so a failure in one only logs a
 * warning and the others still run.
 */
using UnityEngine;

public class Analytics : MonoBehaviour
{
    [SerializeField] private PlatformKeys flurryKeys;
    [SerializeField] private GoogleAnalyticsV4 googleAnalytics;

    /// <summary>
    /// Set only by InitializeFirebase, which runs from the dependency-check continuation, so it can
    /// still be false for purchases logged soon after Start.
    /// </summary>
    private bool hasInitializedFirebase;

    private void Start()
    {
        hasInitializedFirebase = false;
        FlurryAnalytics.FlurryAndroid.SetLogEnabled(true);
        FlurryAnalytics.FlurryAndroid.SetReportLocation(false);
        FlurryAnalytics.FlurryIOS.SetDebugLogEnabled(true);
        if (flurryKeys)
        {
            var ios_key = flurryKeys.GetiOSKey();
            var android_key = flurryKeys.GetAndroidKey();
            FlurryAnalytics.Flurry.Instance.StartSession(ios_key, android_key);
        }
        else
        {
            Debug.LogWarning("Flurry Keys not found in Analytics module!");
        }

        if (googleAnalytics)
        {
            googleAnalytics.StartSession();
            Debug.Log("Google Analytics: Session started!");
        }

        // The continuation reads task.Result; any status other than Available logs an error and
        // leaves Firebase uninitialized.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            Firebase.DependencyStatus dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available) {
            InitializeFirebase();
            } else {
            Debug.LogError(
                "Could not resolve all Firebase dependencies: " + dependencyStatus);
            }
        });
    }

    private void InitializeFirebase()
    {
        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLogin);
        hasInitializedFirebase = true;
    }

    public void LogPurchase(string productID, decimal price, string isoCode)
    {
        try
        {
            if (hasInitializedFirebase)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent(
                    Firebase.Analytics.FirebaseAnalytics.EventEcommercePurchase);
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarningFormat("Analytics 'Firebase' failed to log ecommerce_purchase - '{0}'", new object[1] { e.Message });
        }

        try
        {
            Fabric.Answers.Answers.LogPurchase(price, isoCode, true, productID);
        }
        catch (System.Exception e)
        {
            Debug.LogWarningFormat("Analytics 'Fabric.Answers' failed to log ecommerce_purchase - '{0}'", new object[1] { e.Message });
        }

        if (googleAnalytics)
        {
            try
            {
                var purchaseEvent = new ItemHitBuilder();
                // Example: productID "gems_100" gives the item name "IAP:gems_100" with the same
                // SKU; the decimal price is then cast to double for the hit builder.
                purchaseEvent.SetName("IAP:" + productID).SetSKU(productID);
                purchaseEvent.SetPrice((double)price).SetCurrencyCode(isoCode);
                googleAnalytics.LogItem(purchaseEvent);
            }
            catch (System.Exception e)
            {
                Debug.LogWarningFormat("Analytics 'GoogleAnalytics' failed to log ecommerce_purchase - '{0}'", new object[1] { e.Message });
            }
        }
    }
}
