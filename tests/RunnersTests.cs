/*
 * Plays the runner scenes merle_scene_4, Uga_scene_2 and paolo_scene through held keys, taps and
 * clicks. The tests check positions, counter text, animator states and panels. The speed
 * multiplier and the completion events are static, so the constructor resets the speed and each
 * counting handler is removed again within its test. A change in floor_0's x is the tests' measure
 * of the level scrolling.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunnersTests
{
    // The scroll speed multiplier is a static of the scripts that another runner's test may have raised;
    // a fresh game starts at 1.
    public RunnersTests() { GameManager.GetCurrentSpeedMultiplyer = 1; }

    static float FloorX(Harness h) => h.Find("floor_0(Clone)").transform.position.x;

    // Completion is raised once, not again every frame after it.
    [Fact]
    public void MerleCollectsInsectsAndCompletesOnlyWithTheTimeAndAllInsects()
    {
        using var h = new Harness("merle_scene_4");
        int completions = 0;
        System.Action completed = () => completions++;
        MarleQuestGameManager.OnCompletion += completed;
        // Right, a jump and more right bring the counter to 3 without completion. Two more seconds
        // of right complete the run, and the handler must count that completion once.
        h.Run("key RightArrow 3.8", "key UpArrow", "wait 1", "key RightArrow 6.5");
        Assert.Equal("3", Text(h, "Counter"));
        Assert.Null(h.Find("CompletePanel"));
        h.Run("key RightArrow 2");
        MarleQuestGameManager.OnCompletion -= completed;
        Assert.NotNull(h.Find("CompletePanel"));
        Assert.Equal(1, completions);
        Assert.Equal("Merle_idle", h.Find("Merle").GetComponent<Animator>().CurrentStateName);
        h.Run("click Next", "wait 2.6");
        Assert.Equal("main", Host.ActiveScene);
    }

    [Fact]
    public void MerleWithoutTheAirborneInsectScrollsOnIntoTheFire()
    {
        using var h = new Harness("merle_scene_4");
        // Without the jump the counter reaches only 2, and one more second runs Merle into the
        // fire. The result is the burn state, a logged hit, and the game-over panel 1.6 s later
        // with Pause gone.
        h.Run("key RightArrow 12.5");
        Assert.Equal("2", Text(h, "Counter"));
        Assert.Null(h.Find("CompletePanel"));
        h.Run("key RightArrow 1");
        Assert.Equal("Merle_burn", h.Find("Merle").GetComponent<Animator>().CurrentStateName);
        Assert.Contains("on enemy hit", h.Log.ToString());
        h.Run("wait 1.6");
        Assert.NotNull(h.Find("GameOverPanel"));
        Assert.Null(h.Find("Pause"));
    }

    [Fact]
    public void MerleStopsAtTheLeftEdgeThenWalksBackToHerStartBeforeScrolling()
    {
        using var h = new Harness("merle_scene_4");
        var merle = h.Find("Merle").transform;
        h.Run("key LeftArrow 3");
        // Held left stops Merle near x -8.39. Right first walks her back to about x -5.9 with the
        // floor still, and the floor moves more than a unit only once she is near x -4.
        Assert.Equal(-8.39f, merle.position.x, 1);
        float floor = FloorX(h);
        h.Run("key RightArrow 1");
        Assert.Equal(-5.9f, merle.position.x, 1);
        Assert.Equal(floor, FloorX(h));
        h.Run("key RightArrow 1.2");
        Assert.Equal(-4f, merle.position.x, 1);
        Assert.True(FloorX(h) < floor - 1);
    }

    // A jump from the moving platform lets go of it, and back on the ground the level scrolls only while
    // right is held.
    [Fact]
    public void MerleJumpsOntoTheMovingPlatformAndOffItAgain()
    {
        using var h = new Harness("merle_scene_4");
        var merle = h.Find("Merle").transform;
        h.Run("key RightArrow 6.6", "click Jump", "wait 1");
        Assert.Equal("Platform", merle.parent.name);
        h.Run("click Jump");
        Assert.Null(merle.parent);
        h.Run("key LeftArrow 1", "wait 0.5");
        // Stepping left and waiting lands Merle at y -2.5. After right is released, the floor must
        // not move over the next second.
        Assert.Equal(-2.5f, merle.position.y, 1);
        h.Run("key RightArrow 1");
        float floor = FloorX(h);
        h.Run("wait 1");
        Assert.Equal(floor, FloorX(h));
    }

    // Pause holds the moving platform and the level still; Resume hides the pause panel and moves them again,
    // and Replay on the pause panel loads the runner again.
    [Fact]
    public void MerlePausesResumesAndReplaysFromThePausePanel()
    {
        using var h = new Harness("merle_scene_4");
        var platform = h.Find("Platform").transform;
        h.Run("wait 2", "click Pause");
        float x = platform.position.x, floor = FloorX(h);
        h.Run("key RightArrow 5");
        Assert.Equal(x, platform.position.x, 2);
        Assert.Equal(floor, FloorX(h), 2);
        h.Run("click Resume", "wait 1");
        Assert.Null(h.Find("PausePanel"));
        Assert.NotEqual(x, platform.position.x, 2);
        h.Run("click Pause", "click Replay", "wait 2.2");
        // Splitting the log on the loaded message counts the loads, the first one plus Replay's,
        // and Replay must leave the time scale at 1.
        Assert.Equal(2, h.Log.ToString().Split("'merle_scene_4' loaded").Length - 1);
        Assert.Equal(1f, Time.timeScale);
    }

    // Completion is raised once; the speed rise after 15 s reaches Uga's animator.
    [Fact]
    public void UgaChangesLaneOnTapCollectsBoltsAndCompletes()
    {
        using var h = new Harness("Uga_scene_2");
        var uga = h.Find("Uga").transform;
        int completions = 0;
        System.Action completed = () => completions++;
        UgaQuestGameManager.OnCompletion += completed;
        h.Run("wait 1.5");
        // The first bolt counts within 1.5 s. Each Tap switches lanes, first to y 0.22 and then to
        // y -4.2, and the counter rises to 3 and then 4 with the complete panel.
        Assert.Equal("1", Text(h, "Counter"));
        Assert.Contains(h.Find("Bolt").GetComponentsInChildren<ParticleSystem>(), p => p != null);
        h.Run("click Tap", "wait 0.5");
        Assert.Equal(0.22f, uga.position.y, 2);
        h.Run("wait 5.5", "click Tap", "wait 0.5");
        Assert.Equal(-4.2f, uga.position.y, 2);
        Assert.Equal("3", Text(h, "Counter"));
        h.Run("wait 5");
        Assert.Equal("4", Text(h, "Counter"));
        Assert.NotNull(h.Find("CompletePanel"));
        h.Run("wait 2.5");
        UgaQuestGameManager.OnCompletion -= completed;
        Assert.Equal(1, completions);
        Assert.Equal(1.125f, uga.GetComponent<Animator>().GetFloat("animMultiplyer"));
    }

    // The speed that Janet's run raised is not where the next runner starts.
    [Fact]
    public void MerleAndUgaStartAtTheirOwnSpeedAfterJanetsRunRaisedIt()
    {
        using var h = new Harness();
        float[] Floors()
        {
            // The floor position after fixed play in each runner acts as its speed measure. It
            // must be the same before and after 25 s of janet_scene_4.
            h.Run("load merle_scene_4", "wait 1", "key RightArrow 2");
            float merle = FloorX(h);
            h.Run("load Uga_scene_2", "wait 3");
            return new[] { merle, FloorX(h) };
        }
        var fresh = Floors();
        h.Run("load janet_scene_4", "wait 25");
        Assert.Equal(fresh, Floors());
    }

    [Fact]
    public void UgaIgnoresATapMidChangeAndARockEndsTheRun()
    {
        using var h = new Harness("Uga_scene_2");
        var uga = h.Find("Uga").transform;
        // The second Tap arrives during the first lane change and is ignored, leaving Uga at y
        // 0.22. A third Tap and 4 s later, Uga runs into a rock.
        h.Run("click Tap", "click Tap", "wait 0.5");
        Assert.Equal(0.22f, uga.position.y, 2);
        h.Run("click Tap", "wait 4");
        Assert.Equal("Uga_hit", uga.GetComponent<Animator>().CurrentStateName);
        h.Run("wait 1.6");
        Assert.NotNull(h.Find("GameOverPanel"));
    }

    [Fact]
    public void PaoloRisesOnTapsAndColumnsAreReused()
    {
        using var h = new Harness("paolo_scene");
        var paolo = h.Find("Paolo").transform;
        var columns = h.Find("Columns").transform;
        var first = columns.GetChild(0).gameObject;
        h.Run("tap 0 0", "tap 0 0");
        Assert.True(paolo.position.y > 0.5f);
        // Waits up to 12 s for the first column to switch off past x -12. It then waits up to 6 s
        // for that column to return past x 9, while the column count stays the same.
        for (int i = 0; i < 120 && first.activeSelf; i++) h.Run("wait 0.1");
        Assert.False(first.activeSelf);
        Assert.True(first.transform.position.x < -12);
        int count = columns.childCount;
        for (int i = 0; i < 60 && !first.activeSelf; i++) h.Run("wait 0.1");
        Assert.True(first.transform.position.x > 9);
        Assert.Equal(count, columns.childCount);
    }
}
