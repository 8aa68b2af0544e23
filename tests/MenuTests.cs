/*
 * Plays the main scene through the Harness with timed clicks and waits, and checks the menu flow.
 * That flow runs through the intro pages and their Next/Prev buttons, the menu that replaces the
 * intro, the quest page and its Back, and quest buttons that load a scene through the loader. It
 * also covers Escape and the settings reset. AtIntro and AtQuests are the shared starting points,
 * and each later step's wait length decides what the following assertion sees.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    // The intro has shown its first page once the header has landed.
    static Harness AtIntro() => new Harness("main").Run("wait 4");

    /// <summary>
    /// Three Nexts pass the janet, merle and uga pages, the 3 s wait lets the intro close into the
    /// menu, and Play with its wait reaches the quest page.
    /// </summary>
    static Harness AtQuests() => AtIntro().Run("click Next", "click Next", "click Next", "wait 3", "click Play", "wait 2.5");

    /// <summary>
    /// The page on show is the first child of Pages, so its name carries the "(Clone)" suffix that
    /// Unity gives instantiated objects.
    /// </summary>
    static string Page(Harness h) => h.Find("Pages").transform.GetChild(0).name;

    [Fact]
    public void IntroPagesFollowInOrderThenCloseIntoTheMenu()
    {
        using var h = AtIntro();
        Assert.Equal("janet_intro(Clone)", Page(h));
        h.Run("click Next", "wait 1");
        Assert.Equal("merle_intro(Clone)", Page(h));
        h.Run("click Next", "wait 1");
        Assert.Equal("uga_intro(Clone)", Page(h));
        h.Run("click Next", "wait 0.5");
        Assert.NotNull(h.Find("IntroPage"));
        Assert.Null(h.Find("MenuPage(Clone)"));
        h.Run("wait 1.5");
        Assert.Null(h.Find("IntroPage"));
        Assert.Equal(Vector2.one, ((RectTransform)h.Find("MenuPage(Clone)").transform).anchorMax);
    }

    [Fact]
    public void ANextDuringAPagesFadeInSwapsItOnlyOnceItHasFadedOut()
    {
        // The second Next comes 0.45 s after the first, while merle's page is still fading in.
        // Another 0.12 s later merle is still shown, and the swap to uga is seen only after a
        // further 0.2 s.
        using var h = AtIntro().Run("click Next", "wait 0.45", "click Next", "wait 0.12");
        Assert.Equal("merle_intro(Clone)", Page(h));   // its fade-in has ended, its fade-out not yet
        h.Run("wait 0.2");
        Assert.Equal("uga_intro(Clone)", Page(h));
    }

    [Fact]
    public void BackIsClampedAtTheFirstPageAndItsButtonSlidesAway()
    {
        using var h = AtIntro();
        h.Run("click Next", "wait 1", "click Prev", "wait 1");
        Assert.Equal("janet_intro(Clone)", Page(h));
        // The Prev button is checked by position: at the first page it sits at x -150, and after
        // one Next it is back at x 120.
        Assert.Equal(-150f, ((RectTransform)h.Find("Prev").transform).anchoredPosition.x, 3);
        h.Run("click Prev", "wait 1", "click Next", "wait 1");
        Assert.Equal("merle_intro(Clone)", Page(h));
        Assert.Equal(120f, ((RectTransform)h.Find("Prev").transform).anchoredPosition.x, 3);
    }

    [Fact]
    public void TheTownButtonLoadsTheTownWithNoException()
    {
        using var h = AtIntro().Run("click Next", "click Next", "click Next", "wait 3", "click Town", "wait 8",
            "tap 0 0", "tap 0 0", "tap 0 0", "tap 0 0");
        Assert.Equal("Game", Host.ActiveScene);
        Assert.DoesNotContain("Exception", h.Log.ToString());
        Assert.Contains("FTUE Completed", h.Log.ToString());  // a first visit runs the tutorial
        Assert.Null(h.Find("QuestPage(Clone)"));              // spawned by the menu's OnDestroy, it closed with main
    }

    [Fact]
    public void PlayOpensTheQuestPageAndBackReturnsToTheMenu()
    {
        using var h = AtQuests();
        Assert.Null(h.Find("MenuPage(Clone)"));
        Assert.Equal(-65f, ((RectTransform)h.Find("UgaQuest").transform).anchoredPosition.y, 3);
        // The quest page is still present half a second after Back and gone a second after it, by
        // which time the menu page is back.
        h.Run("click Back", "wait 0.5");
        Assert.NotNull(h.Find("QuestPage(Clone)"));
        h.Run("wait 0.5");
        Assert.Null(h.Find("QuestPage(Clone)"));
        Assert.NotNull(h.Find("MenuPage(Clone)"));
    }

    [Theory]
    [InlineData("UgaQuest", "Uga_scene_1")]
    public void AQuestLoadsItsSceneThroughTheLoader(string button, string scene)
    {
        using var h = AtQuests();
        h.Run("click " + button, "wait 1.5");
        Assert.NotNull(h.Find("Loader"));
        Assert.NotNull(h.Find("LoaderCube"));
        // Nothing is requested while the loader shows at 1.5 s. The host logs the request between
        // 1.5 s and 3 s after the click, and the loader is gone by then.
        Assert.DoesNotContain("requested", h.Log.ToString());
        h.Run("wait 1.5");
        Assert.Contains("[host] scene '" + scene + "' requested", h.Log.ToString());
        Assert.Equal(scene, Host.ActiveScene);
        Assert.Null(h.Find("Loader"));
    }

    [Fact]
    public void TheLoaderRestoresTimeScaleWhenTheSceneArrives()
    {
        using var h = AtQuests();
        // The time scale is lowered before the click so the test can see the loader set it back to
        // 1 once merle_scene_1 is active.
        Time.timeScale = 0.5f;
        h.Run("click MerleQuest", "wait 6");
        Assert.Equal("merle_scene_1", Host.ActiveScene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void BackButtonQuitsOrFiresItsEvent()
    {
        using var h = new Harness("main");
        h.Run("key Escape");
        Assert.True(Host.QuitRequested);
        Assert.Contains("[host] Quit", h.Log.ToString());

        using var g = new Harness("main");
        var back = g.Find("BackButton").GetComponent<BackButtonDelegate>();
        back.action = BackButtonDelegate.Action.CustomEvent;
        int fired = 0;
        back.customEvent.AddListener(() => fired++);
        // Escape is held across several frames, yet the custom event must fire once, and Quit must
        // not be requested.
        g.Run("key Escape 0.1");   // held over several frames: one press
        Assert.False(Host.QuitRequested);
        Assert.Equal(1, fired);
    }

    [Fact]
    public void MainSetsNoTutorialKeyAndResetDeletesItsKeysOnConfirm()
    {
        using var h = AtIntro();
        Assert.False(PlayerPrefs.HasKey("FTUECompleted"));   // main's migration list is empty
        PlayerPrefs.SetInt("FTUECompleted", 1);
        PlayerPrefs.SetInt("MusicIsOff", 1);
        PlayerPrefs.SetInt("Other", 1);
        // Reset followed by No must keep the keys. Reset followed by Yes deletes the tutorial and
        // music keys but leaves the unrelated "Other" key.
        h.Run("click Next", "click Next", "click Next", "wait 3", "click Settings", "click Reset", "click No");
        Assert.True(PlayerPrefs.HasKey("MusicIsOff"));
        h.Run("click Reset", "click Yes");
        Assert.False(PlayerPrefs.HasKey("MusicIsOff"));
        Assert.False(PlayerPrefs.HasKey("FTUECompleted"));
        Assert.Equal(1, PlayerPrefs.GetInt("Other"));
        Assert.Null(h.Find("ResetConfirm"));
    }
}
