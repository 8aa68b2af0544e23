/*
 * Plays the story scenes through a Harness driven by scripted wait, click and tap commands, then
 * checks named objects, animator states, the camera, the log and the host's active scene. Waits
 * add up, so each assertion holds at the total time run before it.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    static float Y(Harness h, string name) => h.Find(name).transform.position.y;
    /// <summary>
    /// Regex.Escape makes the text match literally, so brackets and dots in lines like "[host]
    /// scene ..." are not read as pattern syntax; the count covers the whole log since the harness
    /// started.
    /// </summary>
    static int Count(Harness h, string s) => Regex.Matches(h.Log.ToString(), Regex.Escape(s)).Count;

    [Fact]
    public void DialogLinesComeInOrderWithTheSpeakersAvatarThenTheObjectiveLoadsTheNextScene()
    {
        using var h = new Harness("janet_scene_1");
        h.Run("wait 1");
        Assert.False(h.Find("Next").GetComponent<Button>().interactable);
        h.Run("wait 11");
        Assert.Equal(-4.1f, h.Find("Janet").transform.position.x, 1);
        var lines = new[] { ("Paolo", "Janet! The river took"), ("Janet", "Oh no!"), ("Paolo", "The pieces"), ("Janet", "Then let us") };
        for (int i = 0; i < lines.Length; i++)
        {
            // The first line shows without a click; each later one needs Next plus three seconds
            // to appear.
            if (i > 0) h.Run("click Next", "wait 3");
            Assert.StartsWith(lines[i].Item2, Text(h, "DialogText"));
            // The avatar sprite follows the speaker, e.g. "Paolo" expects a sprite named
            // "Paolo_avatar".
            Assert.Equal(lines[i].Item1 + "_avatar", h.Find("Avatar").GetComponent<Image>().sprite.name);
        }
        Assert.Equal("Janet_Talk", h.Find("Janet").GetComponent<Animator>().CurrentStateName);
        h.Run("click Next");
        // A click after the last line removes the dialog panel and shows the objective; a second
        // click requests the next scene, which is checked in the log after 2.6 seconds.
        Assert.Null(h.Find("DialogPanel"));
        Assert.Equal("Find the lost pieces of the map", Text(h, "ObjectiveText"));
        Assert.Equal("Janet_Idle", h.Find("Janet").GetComponent<Animator>().CurrentStateName);
        h.Run("click Next", "wait 2.6");
        Assert.Contains("[host] scene 'janet_scene_2' requested", h.Log.ToString());
    }

    [Fact]
    public void CameraPansZoomsWithItsMaskOnTheViewThenNextLoadsTheRunner()
    {
        using var h = new Harness("janet_scene_3");
        h.Run("wait 3");
        Assert.False(h.Find("Next").GetComponent<Button>().interactable);
        h.Run("wait 5");
        var cam = Camera.main;
        Assert.Equal(0f, cam.transform.position.x, 3);
        Assert.Equal(-1f, cam.transform.position.y, 3);
        Assert.Equal(1.5f, cam.orthographicSize, 3);
        var mask = cam.GetComponent<MeshFilter>().mesh.bounds;
        // The mask matches the view: its height is twice the orthographic size, 2 × 1.5 = 3, and
        // its width is height times aspect, e.g. 3 × 16/9 ≈ 5.333.
        Assert.Equal(3f, mask.size.y, 3);
        Assert.Equal(3f * cam.aspect, mask.size.x, 3);
        h.Run("click Next", "wait 2.1");
        Assert.Equal("janet_scene_4", Host.ActiveScene);
    }

    [Fact]
    public void TapJumpsOnlyFromTheGroundAndLandsBackOnIt()
    {
        using var h = new Harness("janet_scene_4");
        h.Run("wait 1", "tap 0 0", "wait 0.2");
        Assert.Equal("Janet_jump_animation", h.Find("Janet").GetComponent<Animator>().CurrentStateName);
        Assert.Equal(LayerMask.NameToLayer("PlayerAscend"), h.Find("Janet").layer);
        // A second tap while ascending; the peak range below only holds if it starts no new jump.
        h.Run("tap 0 0");
        float top = 0;
        for (int i = 0; i < 10; i++) { h.Run("wait 0.05"); top = Mathf.Max(top, Y(h, "Janet")); }
        Assert.InRange(top, 2f, 2.4f);
        Assert.Equal("Janet_jump_InairLoop", h.Find("Janet").GetComponent<Animator>().CurrentStateName);
        Assert.Equal(LayerMask.NameToLayer("PlayerDescend"), h.Find("Janet").layer);
        h.Run("wait 0.5");
        Assert.Equal(-2.75f, Y(h, "Janet"), 2);
        Assert.Equal("Janet_Run_animation", h.Find("Janet").GetComponent<Animator>().CurrentStateName);
        Assert.Equal(2, Count(h, "On Collision : Ground"));
        // The landing puff sits half a unit below Janet's landed y: -2.75 − 0.5 = -3.25.
        Assert.Equal(-3.25f, Y(h, "Smoke_puff(Clone)"), 2);
    }

    [Fact]
    public void EnemyEndsTheGameAndTheGameOverPopupFollows()
    {
        using var h = new Harness("janet_scene_4");
        while (!h.Log.ToString().Contains("on enemy hit")) h.Run("wait 0.1");
        Assert.Equal("Janet_hit", h.Find("Janet").GetComponent<Animator>().CurrentStateName);
        float tile = h.Find("Ground").transform.position.x;
        Assert.Null(h.Find("GameOverPanel"));
        h.Run("wait 1.5");
        Assert.NotNull(h.Find("GameOverPanel"));
        Assert.Null(h.Find("Pause"));
        // The ground tile has not moved since the hit, so scrolling stopped.
        Assert.Equal(tile, h.Find("Ground").transform.position.x);
        h.Run("tap 0 0", "wait 0.5");
        Assert.Equal(-2.75f, Y(h, "Janet"), 2);
        h.Run("click Back", "wait 2.1");
        Assert.Equal("janet_scene_3", Host.ActiveScene);
    }

    [Fact]
    public void PauseStopsTheRunAndResumeGoesOn()
    {
        using var h = new Harness("janet_scene_4");
        h.Run("wait 3", "click Pause");
        Assert.NotNull(h.Find("PausePanel"));
        Assert.True(Time.timeScale < 0.001f);
        float tile = h.Find("Ground").transform.position.x;
        h.Run("wait 5");
        Assert.Equal(tile, h.Find("Ground").transform.position.x, 2);
        h.Run("click Resume", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(h.Find("Overlay"));
        Assert.InRange(h.Find("Ground").transform.position.x, tile - 3.6f, tile - 3.4f);
        Assert.InRange(h.Find("Progress").GetComponent<Slider>().value, 0.13f, 0.17f);
    }

    [Fact]
    public void SpeedRisesEvery15SecondsUpTo2()
    {
        using var h = new Harness("janet_scene_4");
        h.Run("wait 15.1");
        // The multiplier grows by 0.125 every 15 seconds: at 15.1 seconds it is 1 + 0.125.
        Assert.Equal(1.125f, GameManager.GetCurrentSpeedMultiplyer);
        h.Run("wait 125");
        // Keeps the log lines that are only a number starting with 1 or 2, which are the logged
        // speed values.
        var speeds = h.Log.ToString().Split('\n').Select(l => l.Trim()).Where(l => Regex.IsMatch(l, @"^[12](\.\d+)?$")).ToArray();
        // By 140.1 seconds there were nine 15 second steps; the eighth reaches 1 + 8 × 0.125 = 2
        // and the ninth stays at the cap of 2.
        Assert.Equal(new[] { "1.125", "1.25", "1.375", "1.5", "1.625", "1.75", "1.875", "2", "2" }, speeds);
        Assert.Equal(2f, GameManager.GetCurrentSpeedMultiplyer);
    }

    [Fact]
    public void ReachingTheLevelTimeLoadsTheEndingOnceWhereJanetClimbsToTheEndPopup()
    {
        using var h = new Harness("janet_scene_4");
        while (h.Find("Enemy").transform.position.x > -3.2f) h.Run("wait 0.05");
        h.Run("tap 0 0", "wait 5");
        Assert.Equal(0, Count(h, "Enemy collided"));
        Assert.Equal("janet_scene_4", Host.ActiveScene);
        h.Run("wait 3");
        Assert.Equal("janet_scene_5", Host.ActiveScene);
        h.Run("wait 2");
        // The scene 5 request is logged exactly once, even two seconds after the switch.
        Assert.Equal(1, Count(h, "[host] scene 'janet_scene_5' requested"));

        h.Run("wait 3", "click Next", "wait 1.6");
        Assert.Equal(Color.white, h.Find("Background").GetComponent<SpriteRenderer>().color);
        Assert.NotNull(h.Find("Ladder"));
        Assert.Null(h.Find("DialogPanel"));
        Assert.Equal("Janet_ladder_climming", h.Find("Janet").GetComponent<Animator>().CurrentStateName);
        Assert.Null(h.Find("EndPopup"));
        h.Run("wait 5.2");
        Assert.Equal(2.69f, Y(h, "Janet"), 3);
        Assert.NotNull(h.Find("EndPopup"));
        h.Run("click Hint", "wait 1");
        // The hint arrow is fully shown and the Hint button stays disabled until the arrow goes
        // away 1.6 seconds later.
        Assert.Equal(1f, h.Find("HintArrow").GetComponent<SpriteRenderer>().color.a, 3);
        Assert.False(h.Find("Hint").GetComponent<Button>().interactable);
        h.Run("wait 1.6");
        Assert.Null(h.Find("HintArrow"));
        Assert.True(h.Find("Hint").GetComponent<Button>().interactable);
        h.Run("click Back", "wait 2.1");
        Assert.Equal("main", Host.ActiveScene);
    }
}
