using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// The town's sections bought in-app: the Workshop (right, in view) and the Garden (the far left), each under a lock
// until its product is bought. A tap on a lock runs IAPFlow: call a grown-up, the grown-up's sum, the price, Buy.
// The Purchaser sells both and remove_ads; a buy-all button goes once any section is bought.
public static partial class Scenes
{
    static partial void TownPurchases(Town town)
    {
        // The store's catalogue (the billing stand-in declines every purchase); an entry a test has set stays.
        foreach (var (key, price) in new[] { ("town_workshop", "$2.99"), ("town_garden", "$1.99"), ("remove_ads", "$2.99") })
            FakeStore.Prices.TryAdd(key, price);
        var workshop = SectionProduct("Workshop", "town_workshop");
        var garden = SectionProduct("Garden", "town_garden");
        var removeAds = RemoveAdsProduct();

        var analytics = AnalyticsObject();
        var purchaser = new GameObject("Purchaser").AddComponent<Purchaser>()
            .Set("products", new List<IAPProduct> { workshop, garden, removeAds }).Set("analytics", analytics);

        // IAPFlow and its overlays on the town's canvas, one shown at a time; buttons are named as the player sees them.
        var flow = new GameObject("IAPFlow").AddComponent<IAPFlow>();
        flow.gameObject.AddComponent<SFXPlayer>();
        flow.inputHandler = town.Input;
        var ui = town.Canvas.transform;
        flow.callGrownupOverlay = Overlay("CallGrownupOverlay", ui, "Please call a grown-up!", flow, ("OK", "ShowAgeVerificationOverlay"), ("Close", "Terminate"));
        var verifier = AdsAgeGate(ui);
        Btn("Close", verifier.transform, flow, "Terminate").gameObject.AddComponent<Image>();
        verifier.OnAgeVerificationSuccessfulEvent = new UnityEvent();
        verifier.OnAgeVerificationUnsuccessfulEvent = new UnityEvent();
        verifier.OnAgeVerificationSuccessfulEvent.AddPersistentListener(flow, "ShowBuyOverlay");
        verifier.OnAgeVerificationUnsuccessfulEvent.AddPersistentListener(flow, "ShowErrorOverlay");
        flow.ageVerificationOverlay = verifier.gameObject;
        flow.errorOverlay = Overlay("ErrorOverlay", ui, "Oops! That didn't work.", flow, ("Close", "Terminate"));
        flow.sectionBuyOverlayList = new List<SectionBuyOverlayData>();
        purchaser.OnPurchaseSuccessfulEvent.AddPersistentListener(flow, "OnSuccessfulPurchase");
        purchaser.OnPurchaseFailedEvent.AddPersistentListener(flow, "OnUnsuccessfulPurchase");

        // The Workshop: a workbench with the hammer on its spot (a "Tool" point), and a saw.
        var bench = town.Item("Workbench", 7.4f, -1.5f, 1.6f, 1f);
        var spot = TownSnapPoint<SnapPoint>(bench.transform, "WorkbenchSpot", 0f, 0.65f, "Tool", 1f);
        var hammer = town.Item("Hammer", 7.4f, -0.85f, 0.6f, 0.3f);
        spot.Set("currentSnappables", new List<Snappable> { SnappableItem(hammer, "Tool") });
        LockedSection(flow, workshop, "Workshop", 7.6f, 2.5f, bench, hammer, town.Item("Saw", 8.2f, -1.75f, 0.8f, 0.5f));

        // The Garden: a planter whose spot takes the town's flower, and a gnome.
        var planter = town.Item("Planter", -12.5f, -1.6f, 1f, 0.8f);
        TownSnapPoint<SnapPoint>(planter.transform, "PlanterSpot", 0f, 0.6f, "Flower", 1f);
        LockedSection(flow, garden, "Garden", -12f, 6f, planter, town.Item("Gnome", -10.5f, -1.6f, 0.6f, 0.8f));

        // Buy-all: gone at start once a section is bought (remove_ads does not count), and on a purchase.
        var buyAll = Btn("BuyAllSections", ui, null, null);
        buyAll.gameObject.AddComponent<Image>().sprite = Sprite.Blank("buyall", 200, 100);
        Rect(buyAll, 820, 460, 200, 100);   // the top-right corner
        var buyAllSections = buyAll.gameObject.AddComponent<BuyAllSections>().Set("purchaser", purchaser)
            .Set("productExceptions", new List<IAPProduct> { removeAds });
        purchaser.OnPurchaseSuccessfulEvent.AddPersistentListener(buyAllSections, "Destroy");
    }

    // A section's product: its flag is kept under "<name>Unlocked".
    static IAPProduct SectionProduct(string name, string key)
    {
        return new IAPProduct { name = name + "Product" }.Set("productName", name).Set("googlePlayKey", key)
            .Set("iosKey", key).Set("storageKey", name + "Unlocked");
    }

    // A locked section: its lock (a w x 6 cover at (x, 0), in front of the items, with the tapped collider), its items,
    // its buy overlay on the flow's list, and its audio lines.
    static void LockedSection(IAPFlow flow, IAPProduct product, string name, float x, float w, params GameObject[] items)
    {
        var section = new GameObject(name + "Section");
        var cover = Decor(name + "Lock", section.transform, x, 0f, w, 6f);
        cover.transform.position = new Vector3(x, 0f, -1f);
        cover.AddComponent<BoxCollider2D>().size = new Vector2(w, 6f);

        var buy = Overlay(name + "BuyOverlay", flow.callGrownupOverlay.transform.parent, "Unlock the " + name + "!", flow, ("Buy", "InvokeIAP"), ("Close", "Terminate"));
        var price = UI("Price", buy.transform).AddComponent<Text>();
        flow.sectionBuyOverlayList.Add(new SectionBuyOverlayData { sectionName = name, buyOverlay = buy, priceText = price });

        section.AddComponent<LockedSection>().Set("sectionName", name).Set("product", product).Set("iapFlow", flow)
            .Set("lockObject", cover).Set("lockedItems", new List<GameObject>(items))
            .Set("callGrownupAudioClip", Clip("CallGrownup", 2f)).Set("oopsAudioClip", Clip("Oops", 1f))
            .Set("sectionUnlockedClip", Clip(name + "Unlocked", 1.5f));
    }

    // An inactive overlay panel with a title and buttons calling the flow's methods.
    static GameObject Overlay(string name, Transform parent, string title, IAPFlow flow, params (string button, string method)[] buttons)
    {
        var overlay = UI(name, parent);
        overlay.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
        UI("Title", overlay.transform).AddComponent<Text>().text = title;
        foreach (var (button, method) in buttons) Btn(button, overlay.transform, flow, method).gameObject.AddComponent<Image>();
        overlay.SetActive(false);
        return overlay;
    }

    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
}
