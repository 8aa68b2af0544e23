using System;
using System.Collections.Generic;
using System.IO;
using DordaTor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// The app shell's ads and analytics: the main menu's cross-promotion (PromotionsManager, its display and age
// gate), its interstitial (KidozLoader, MainMenuCheck) and Analytics; the town's timed interstitial (GameCheck).
public static partial class Scenes
{
    // The cross-promotion server's stand-in, a folder of static files (PLAY_PROMO_ROOT points at another one).
    static string AdsPromoRoot => Path.GetFullPath(Environment.GetEnvironmentVariable("PLAY_PROMO_ROOT")
        ?? Path.Combine(Session.PlayRoot(), "..", "stubs", "promo"));

    static partial void MenuAds(GameObject canvas)
    {
        // The store's catalogue entry for the one product the menu sells (the billing stand-in declines it).
        FakeStore.Prices.TryAdd("remove_ads", "$2.99");
        new GameObject("Purchaser").AddComponent<Purchaser>().Set("products", new List<IAPProduct> { RemoveAdsProduct() })
            .Set("analytics", AnalyticsObject());

        // The promotion's canvas: a tint and the image container (shown by PromotionDisplay), and the age gate.
        var promo = new GameObject("PromoCanvas");
        promo.AddComponent<Canvas>();
        var tint = UI("AdsTint", promo.transform);
        tint.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
        var container = UI("AdsContainer", promo.transform);
        container.AddComponent<Image>();
        tint.SetActive(false);
        container.SetActive(false);

        var gate = promo.AddComponent<CrossPromoAgeGate>();
        var verifier = AdsAgeGate(promo.transform);
        gate.Set("ageVerifier", verifier);
        verifier.OnAgeVerificationSuccessfulEvent = new UnityEvent();
        verifier.OnAgeVerificationUnsuccessfulEvent = new UnityEvent();
        verifier.OnAgeVerificationSuccessfulEvent.AddPersistentListener(gate, "OpenURL");
        verifier.OnAgeVerificationSuccessfulEvent.AddPersistentListener(verifier.gameObject, "SetActive", false);
        verifier.OnAgeVerificationUnsuccessfulEvent.AddPersistentListener(verifier.gameObject, "SetActive", false);

        var display = promo.AddComponent<PromotionDisplay>().Set("AdsCanvas", promo.AddComponent<CanvasScaler>())
            .Set("AdsContainer", container.transform).Set("AdsTint", tint.transform).Set("ageGate", gate);

        var promotions = new GameObject("PromotionsManager");
        promotions.AddComponent<DataClient>().Set("DEBUG_ROOT", new Uri(AdsPromoRoot).AbsoluteUri).Set("AD_VERSION", "v1");
        promotions.AddComponent<PromotionsManager>().Set("primaryDisplay", display).Set("utm_source", "{bundleID}")
            .Set("utm_medium", "cross_promo").Set("utm_term", "main_menu").Set("utm_campaign", "house_ads");

        AddKidozLoader();
        new GameObject("MainMenuCheck").AddComponent<MainMenuCheck>();
    }

    // Analytics with its Flurry keys and Google Analytics (the Purchaser logs completed purchases to it).
    static Analytics AnalyticsObject()
    {
        var go = new GameObject("Analytics");
        var flurryKeys = new PlatformKeys { name = "FlurryKeys" }.Set("serviceName", "Flurry")
            .Set("iOSKey", "TOWN-FLURRY-IOS").Set("androidKey", "TOWN-FLURRY-ANDROID")
            .Set("testIOSKey", "TOWN-FLURRY-IOS-TEST").Set("testAndroidKey", "TOWN-FLURRY-ANDROID-TEST");
        return go.AddComponent<Analytics>().Set("flurryKeys", flurryKeys).Set("googleAnalytics", go.AddComponent<GoogleAnalyticsV4>());
    }

    // The remove-ads product (its flag is kept under "RemoveAds").
    static IAPProduct RemoveAdsProduct()
    {
        return new IAPProduct { name = "RemoveAds" }.Set("productName", "Remove Ads").Set("googlePlayKey", "remove_ads")
            .Set("iosKey", "remove_ads").Set("storageKey", "RemoveAds");
    }

    static partial void TownAds(Town town)
    {
        AddKidozLoader();
        new GameObject("GameCheck").AddComponent<GameCheck>();
    }

    // Makes the persistent KidozManager (menu ads on) the first time, relinks it on later scenes.
    static void AddKidozLoader()
    {
        var manager = Host.Prefab("KidozManager");
        manager.AddComponent<KidozManager>().mainMenuAdEnabled = true;
        new GameObject("KidozLoader").AddComponent<KidozLoader>().Set("kidozManagerPrefab", manager);
    }

    // The grown-up check: "a + b" and three answers (inactive until a link is clicked).
    static AgeVerifier AdsAgeGate(Transform parent)
    {
        var gate = UI("AgeGate", parent);
        gate.SetActive(false);
        var question = UI("Question", gate.transform).AddComponent<Text>();
        var options = new Button[3];
        for (int i = 0; i < options.Length; i++)
        {
            var option = UI("Option" + (i + 1), gate.transform);
            option.AddComponent<Image>();
            options[i] = option.AddComponent<Button>();
            UI("Label", option.transform).AddComponent<Text>();
        }
        return gate.AddComponent<AgeVerifier>().Set("questionText", question).Set("optionsButtons", options)
            .Set("operand1MinValue", 10).Set("operand1MaxValue", 30).Set("operand2MinValue", 2).Set("operand2MaxValue", 9);
    }
}
