/*
 * Runs the town's locked Workshop section through its purchase flow: tap the lock, confirm, answer
 * the grown-up's sum, then buy against a fake store whose approvals and prices each test sets.
 * Checks cover the unlocked items, the stored flag, analytics log lines, the error overlay on each
 * failure path, and how stored flags affect the Buy All button.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class TownPurchasesTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterward, so an approval queued
    /// but not used by one test cannot approve a purchase in the next.
    /// </summary>
    public void Dispose() => FakeStore.ClearApprovals();

    // The town with its tutorial done (input stays off until then) and these flags stored.
    static Harness Town(params string[] flags)
    {
        var h = new Harness().TutorialDone();
        // The flags are written before the scene loads, so the game reads them at start.
        foreach (var flag in flags) Utility.StorageHelper.SetBool(flag, true);
        return h.Run("load Game", "wait 3");
    }

    // Taps the Workshop's lock, clicks OK and answers the grown-up's sum, rightly or not.
    static Harness ToTheSum(Harness h, bool right)
    {
        h.Run("tap 7.6 1");
        Assert.NotNull(h.Find("CallGrownupOverlay"));
        return AnswerTheSum(h.Run("click OK"), right);
    }

    /// <summary>
    /// A section counts as open when its lock object is gone; every listed item must be present
    /// exactly when it is open, or the assertion fails.
    /// </summary>
    static bool Unlocked(Harness h, string section, params string[] items)
    {
        bool open = h.Find(section + "Lock") == null;
        foreach (var item in items) Assert.Equal(open, h.Find(item) != null);
        return open;
    }

    [Fact]
    public void AnApprovedPurchaseUnlocksTheSectionStoresItsFlagLogsItAndHidesBuyAll()
    {
        using var h = ToTheSum(Town(), true);
        Assert.Equal("$2.99", h.Find("Price").GetComponent<Text>().text);
        // Input stays off while the purchase overlay is up and comes back after the purchase.
        Assert.False(h.Find("InputHandler").GetComponent<InputHandler>().EnableInputs);
        // The approval has to be queued before Buy; with none, the store declines, as the next
        // test shows.
        FakeStore.ApproveNextPurchase("town_workshop");
        h.Run("click Buy", "wait 0.2");

        Assert.True(Unlocked(h, "Workshop", "Workbench", "Hammer", "Saw"));
        Assert.Equal(h.Find("WorkbenchSpot").transform, h.Find("Hammer").transform.parent);  // its snap point is in play
        Assert.True(Utility.StorageHelper.GetBool("WorkshopUnlocked"));
        Assert.Null(h.Find("WorkshopBuyOverlay"));
        // Buying one section removes the Buy All offer.
        Assert.Null(h.Find("BuyAllSections"));
        Assert.True(h.Find("InputHandler").GetComponent<InputHandler>().EnableInputs);
        var log = h.Log.ToString();
        Assert.Contains("LockedSection 'Workshop': purchased and unlocked", log);
        Assert.Contains("Playing Clip: WorkshopUnlocked", log);
        Assert.Contains("Answers LogPurchase town_workshop price=2.99 currency=USD success=True", log);
        Assert.Contains("GoogleAnalytics LogItem name=IAP:town_workshop", log);
        Assert.False(Unlocked(h, "Garden", "Planter", "Gnome"));
        // Pausing saves, and the save must log no error.
        h.Run("pause");                                                     // saves
        Assert.Contains("Serialized", h.Log.ToString());
        Assert.DoesNotContain("Error:", h.Log.ToString());
    }

    [Fact]
    public void ADeclinedPurchaseShowsTheErrorAndClosingLeavesTheSectionLockedAndTappableAgain()
    {
        using var h = ToTheSum(Town(), true);
        h.Run("click Buy", "wait 0.2");
        Assert.Contains("[billing] purchase town_workshop declined", h.Log.ToString());
        Assert.NotNull(h.Find("ErrorOverlay"));
        Assert.Contains("Playing Clip: Oops", h.Log.ToString());

        h.Run("click Close");
        Assert.Null(h.Find("ErrorOverlay"));
        Assert.False(Unlocked(h, "Workshop", "Workbench", "Hammer", "Saw"));
        Assert.False(Utility.StorageHelper.GetBool("WorkshopUnlocked"));
        Assert.NotNull(h.Find("BuyAllSections"));
        h.Run("tap 7.6 1");
        Assert.NotNull(h.Find("CallGrownupOverlay"));
    }

    [Fact]
    public void AWrongAnswerShowsTheErrorOverlayWithTheOopsLine()
    {
        using var h = ToTheSum(Town(), false);
        Assert.NotNull(h.Find("ErrorOverlay"));
        Assert.Null(h.Find("AgeGate"));
        Assert.Null(h.Find("WorkshopBuyOverlay"));
        Assert.Contains("Playing Clip: Oops", h.Log.ToString());
    }

    [Fact]
    public void AProductWithNoPriceInTheStoreGoesToTheErrorOverlay()
    {
        // An empty price string for the product; the finally block removes it so later tests no
        // longer get the empty price.
        FakeStore.Prices["town_workshop"] = "";
        try
        {
            using var h = ToTheSum(Town(), true);
            Assert.NotNull(h.Find("ErrorOverlay"));
            Assert.Null(h.Find("WorkshopBuyOverlay"));
        }
        finally { FakeStore.Prices.Remove("town_workshop"); }
    }

    [Fact]
    public void ASectionBoughtBeforeUnlocksAtStartAndBuyAllGoesButRemoveAdsAloneKeepsIt()
    {
        // With only the RemoveAds flag stored, Buy All stays on offer.
        using (var h = Town("RemoveAds"))
        {
            Assert.NotNull(h.Find("BuyAllSections"));
            Assert.Contains("(remove_ads)=: True", h.Log.ToString());
        }
        string data;
        using (var h = ToTheSum(Town(), true))
        {
            data = h.DataDir;
            FakeStore.ApproveNextPurchase("town_workshop");
            h.Run("click Buy", "wait 0.2", "quit");
        }
        // Reopens the game on the first run's data directory, so the purchase made before quitting
        // is read back at start.
        using (var h = new Harness(null, data).Run("load Game", "wait 3"))
        {
            Assert.True(Unlocked(h, "Workshop", "Workbench", "Hammer", "Saw"));
            Assert.Contains("LockedSection 'Workshop': unlocked (purchased before)", h.Log.ToString());
            Assert.Null(h.Find("BuyAllSections"));
            Assert.False(Unlocked(h, "Garden", "Planter", "Gnome"));
        }
    }
}
