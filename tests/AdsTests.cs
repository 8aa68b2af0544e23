/*
 * xUnit tests that start the game's main scene through a Harness, play timed commands, then check
 * the log and the live objects to pin down the cross-promo, interstitial, force-update and
 * remove-ads behaviour. Every Launch in a test passes the same prefs folder, so anything the game
 * stores there carries over to the next Launch; the launch-count and directory-rotation tests
 * depend on that. Server edits a copy of the shipped promo files and points PLAY_PROMO_ROOT at it.
 * Dispose clears that variable and deletes the test's folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class AdsTests : IDisposable
{
    /// <summary>
    /// xUnit builds one instance per test, so each test gets its own prefs and promo copy.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "play-ads-" + Guid.NewGuid().ToString("N"));
    static readonly string Shipped = Path.Combine(Session.PlayRoot(), "..", "stubs", "promo");

    public void Dispose()
    {
        // The variable is process-wide; clearing it keeps later tests in the same process off this
        // test's copy.
        Environment.SetEnvironmentVariable("PLAY_PROMO_ROOT", null);
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    // A copy of the promo server's stand-in with the config's elements replaced, used by the next launches.
    void Server(params (string element, string value)[] set)
    {
        string root = Path.Combine(data, "promo");
        // Each call recopies the whole shipped tree over the copy, so edits from an earlier call
        // are undone. For example, a later Server(("showHouseAds", "false")) runs with the shipped
        // frequency.
        foreach (var file in Directory.GetFiles(Shipped, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(root, Path.GetRelativePath(Shipped, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to, true);
        }
        string config = Path.Combine(root, "android", "v1", "com.example.town.xml");
        string xml = File.ReadAllText(config);
        // A null value removes the element together with its tags; otherwise only its text
        // changes. `.*` stops at a line break, so an element must open and close on one line, and
        // being greedy it spans from the first open tag to the last close tag on that line.
        foreach (var (element, value) in set)
            xml = value == null ? Regex.Replace(xml, $"<{element}>.*</{element}>", "") : Regex.Replace(xml, $"<{element}>.*</{element}>", $"<{element}>{value}</{element}>");
        File.WriteAllText(config, xml);
        Environment.SetEnvironmentVariable("PLAY_PROMO_ROOT", root);
    }

    // Starts `main` on this test's data folder, plays the commands; `then` looks at the live scene.
    string Launch(string[] commands, Action<Harness> then = null)
    {
        // The Harness is disposed only after `then` has run, so `then` sees the scene as the
        // commands left it.
        using var h = new Harness("main", Path.Combine(data, "prefs"));
        h.Run(commands);
        then?.Invoke(h);
        return h.Log.ToString();
    }

    static string[] Buttons(Harness h)
    {
        var container = h.Find("AdsContainer");
        // Gives child names in sibling order. With no container at all the result is empty, so
        // Assert.Empty passes whether the promo is absent or has no buttons.
        return container == null ? new string[0]
            : Enumerable.Range(0, container.transform.childCount).Select(i => container.transform.GetChild(i).gameObject.name).ToArray();
    }

    [Fact]
    public void EveryThirdLaunchShowsThePromoAfterItsDelayInsteadOfTheMenuInterstitial()
    {
        for (int launch = 1; launch <= 2; launch++)
        {
            string log = Launch(new[] { "wait 7" }, h => Assert.Empty(Buttons(h)));
            Assert.Contains("##### OnWillShowCrossPromo: False", log);
            Assert.Contains("[ads] interstitial shown", log);
        }
        // Waiting 4 s and then 1.5 s brackets the shipped 5 s delay: there is no container before
        // it and three buttons after.
        string third = Launch(new[] { "wait 4" }, h =>
        {
            Assert.Null(h.Find("AdsContainer"));
            h.Run("wait 1.5");
            Assert.Equal(new[] { "close", "market://details?id=com.example.farm", "http://example.com/farm" }, Buttons(h));
            h.Run("click close", "wait 0.1");
            Assert.Null(h.Find("AdsContainer"));
            Assert.Null(h.Find("AdsTint"));
        });
        Assert.Contains("/android/farm/image_landscape_xh.jpg", third);
        Assert.DoesNotContain("[ads] interstitial shown", third);
    }

    [Fact]
    public void APromoLinkOpensOnlyAfterTheGrownUpAnswersTheAgeGateRight()
    {
        Server(("frequency", "1"), ("delay", "0"));
        Launch(new[] { "wait 1", "click market://details?id=com.example.farm" }, h =>
        {
            Assert.NotNull(h.Find("AgeGate"));
            AnswerTheSum(h, right: false);
            Assert.Null(h.Find("AgeGate"));
            Assert.Empty(Host.OpenedUrls);

            // The http link is opened as given, with no referral params, unlike the market link in
            // the next launch.
            h.Run("click http://example.com/farm");
            AnswerTheSum(h, right: true);
            Assert.Null(h.Find("AgeGate"));
            Assert.Equal(new[] { "http://example.com/farm" }, Host.OpenedUrls);
        });
        // The next promo is the next directory's; its store link carries the referral params.
        Launch(new[] { "wait 1", "click market://details?id=com.example.zoo" }, h =>
        {
            AnswerTheSum(h, right: true);
            // Decoded, the referrer is
            // utm_source=com.example.town&utm_medium=cross_promo&utm_term=main_menu&utm_campaign=town_menu;
            // %3D and %26 encode = and &.
            Assert.Equal(new[] { "market://details?id=com.example.zoo&referrer=utm_source%3Dcom.example.town%26utm_medium%3Dcross_promo"
                + "%26utm_term%3Dmain_menu%26utm_campaign%3Dtown_menu" }, Host.OpenedUrls);
        });
    }

    [Fact]
    public void ARequiredVersionAboveTheAppsShowsTheUpdateMessageAndAnEqualOrMissingOneDoesNot()
    {
        Server(("forceupdate", "1.2"));
        Assert.Contains("ShowMessagePopup(\"(singleton) NativeBridge\", \"Update Available\", \"Please update game\", \"Ok\")", Launch(new[] { "wait 1" }));
        Server(("forceupdate", "1.0"));
        Assert.DoesNotContain("Update Available", Launch(new[] { "wait 1" }));
        Server(("forceupdate", null));   // the element is optional
        string missing = Launch(new[] { "wait 1" });
        Assert.DoesNotContain("failed to initialize", missing);
        Assert.DoesNotContain("Update Available", missing);
    }

    [Fact]
    public void TheGameShowsAnInterstitialOnlyOnceItsDelayHasPassed()
    {
        using var h = new Harness("main", Path.Combine(data, "prefs"));
        // The game has no interstitial after 110 s but has one by 125 s, so its delay lies in that
        // range; the 2 s spent on the menu come before it.
        h.Run("wait 2", "load Game", "wait 110");
        // Searching from the game's start skips any menu interstitial logged earlier. IndexOf
        // gives -1 when the line is missing, and the next assert catches that.
        int start = h.Log.ToString().IndexOf("KIDOZ_MANAGER: OnGameStart");
        Assert.True(start > 0);
        Assert.DoesNotContain("[ads] interstitial shown", h.Log.ToString().Substring(start));
        h.Run("wait 15");
        Assert.Contains("[ads] interstitial shown", h.Log.ToString().Substring(start));
    }

    [Fact]
    public void RemoteConfigParsesItsElementsAndClampsFrequencyAndDelay()
    {
        var bare = RemoteConfig.Create("<c><showHouseAds>False</showHouseAds><dir>a</dir><frequency>0</frequency><delay>-4</delay><forceupdate>2.1</forceupdate></c>");
        // Frequency 0 comes out as 1 and delay -4 as 0; forceupdate 2.1 sets ShouldForceUpdate,
        // and the text False parses to false.
        Assert.Equal((false, 1, 0, true), (bare.ShowHouseAds, bare.Frequency, bare.Delay, bare.ShouldForceUpdate));
    }

    [Fact]
    public void APromotionTakesTheButtonRectsOfItsResolutionAndTheReferralParams()
    {
        string xml = File.ReadAllText(Path.Combine(Shipped, "android", "farm", "adinfo.xml"));
        string Close(string resolution) => Promotion.Create(xml, "b.id", "s", "m", "t", "c", resolution).events[0].BtnRect;
        Assert.Equal("206,10,24,24", Close("image_l"));
        Assert.Equal("1340,10,150,150", Close("image_landscape_x"));
        Assert.Equal("1718,10,192,192", Close("image_landscape_xh"));
        Assert.Equal("1718,10,192,192", Close("image_unknown"));

        // The source "{bundleID}" comes out as com.x.y, the bundle id passed first. The empty term
        // still gives "utm_term=" with nothing after it.
        var promotion = Promotion.Create(xml, "com.x.y", "{bundleID}", "promo", "", "c1", "image_m");
        Assert.Equal("&referrer=utm_source%3Dcom.x.y%26utm_medium%3Dpromo%26utm_term%3D%26utm_campaign%3Dc1", promotion.ReferralURLParams);
        Assert.Equal(new[] { "close", "market://details?id=com.example.farm", "http://example.com/farm" }, promotion.events.Select(e => e.Click));
    }

    [Fact]
    public void TheDirectoryIndexAdvancesOnlyAfterAShowAndWrapsAround()
    {
        Server(("frequency", "1"));
        string[] Shown(string wait) => Regex.Matches(Launch(new[] { wait }), @"android/(\w+)/adinfo.xml").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "farm" }, Shown("wait 2"));   // left before the 5 s delay: not shown
        Assert.Equal(new[] { "farm" }, Shown("wait 6"));
        // Only a launch that showed the promo moves the index on, so zoo follows the shown farm
        // and farm comes back after zoo.
        Assert.Equal(new[] { "zoo" }, Shown("wait 6"));
        Assert.Equal(new[] { "farm" }, Shown("wait 6"));
    }

    [Fact]
    public void TheMenuInterstitialWaitsForTheCrossPromoAnswer()
    {
        Server(("frequency", "1"));
        string promo = Launch(new[] { "wait 8" });
        Assert.Matches("(?s)pendingMainMenuAd SET true.*OnWillShowCrossPromo: True", promo);
        Assert.DoesNotContain("[ads] interstitial shown", promo);

        // Recopying restores the shipped frequency. With house ads off, the answer is False and
        // the interstitial follows within 2 s.
        Server(("showHouseAds", "false"));
        Assert.Matches("(?s)pendingMainMenuAd SET true.*OnWillShowCrossPromo: False.*interstitial shown", Launch(new[] { "wait 2" }));

        Server(("frequency", "100"));   // also turns the menu interstitial off
        string off = Launch(new[] { "wait 8" });
        Assert.Contains("OnMainMenuStart: DISABLED", off);
        Assert.DoesNotContain("[ads] interstitial shown", off);

        // This comes after the last Server call, which would have copied the config back. When the
        // config fails to load, the menu still falls back to the interstitial.
        File.Delete(Path.Combine(data, "promo", "android", "v1", "com.example.town.xml"));
        string failed = Launch(new[] { "wait 8" });
        Assert.Contains("Error: AdsManager's DataClient failed to initialize", failed);
        Assert.Contains("[ads] interstitial shown", failed);
    }

    [Fact]
    public void AVisitThatShowsThePromoLeavesTheNextVisitsMenuInterstitialOn()
    {
        Server(("frequency", "2"));
        using var h = new Harness("main", Path.Combine(data, "prefs"));
        h.Run("wait 3", "load Game", "wait 1", "load main", "wait 3", "load Game", "wait 1", "load main", "wait 3");
        string log = h.Log.ToString();
        // visits[0] is the text before the first menu load, so visits[2] and visits[3] are the
        // second and third menu visits. With frequency 2, the second visit shows the promo and the
        // third goes back to the interstitial.
        string[] visits = log.Split("[host] scene 'main' loaded");
        Assert.Contains("OnWillShowCrossPromo: True", visits[2]);
        Assert.Contains("OnWillShowCrossPromo: False", visits[3]);
        Assert.Contains("[ads] interstitial shown", visits[3]);
    }

    // Lines starting with `failing` throw, as a provider whose SDK fails; the rest go to the log.
    sealed class FailingOutput : TextWriter
    {
        readonly TextWriter log; readonly string failing;
        public FailingOutput(TextWriter log, string failing) { this.log = log; this.failing = failing; }
        public override Encoding Encoding => log.Encoding;
        public override void Write(char c) => log.Write(c);
        public override void WriteLine(string line)
        {
            // The exception's message, no connection, is what the provider's warning quotes.
            if (line.StartsWith(failing)) throw new IOException("no connection");
            log.WriteLine(line);
        }
    }

    [Fact]
    public void ABoughtRemoveAdsIsLoggedByTheOtherProvidersWhenOneThrowsAndEndsTheAds()
    {
        Server(("frequency", "1"));
        Launch(new[] { "wait 1" }, h =>
        {
            Host.Output = new FailingOutput(h.Log, "[analytics] Answers");
            FakeStore.ApproveNextPurchase("remove_ads");
            UnityEngine.Object.FindObjectOfType<Purchaser>().Purchase(new IAPProduct().Set("googlePlayKey", "remove_ads"));   // its buy button
            h.Run("wait 0.1");
            string log = h.Log.ToString();
            Assert.Contains("Warning: Analytics 'Fabric.Answers' failed to log ecommerce_purchase - 'no connection'", log);
            Assert.Contains("[analytics] GoogleAnalytics LogItem name=IAP:remove_ads sku=remove_ads price=2.99 currency=USD", log);
            // 1 + 0.1 + 6 s passes the shipped 5 s delay, so the promo would be up by now had the
            // purchase not ended the ads.
            h.Run("wait 6");
            Assert.Null(h.Find("AdsContainer"));   // bought during the delay: the promo is not shown
        });
        string next = Launch(new[] { "wait 8" });
        Assert.DoesNotContain("[ads] interstitial", next);
        Assert.Contains("CanShowAds is FALSE", next);
    }
}
