using UnityEngine;
using Xunit;

public class TownTests
{
    [Fact]
    public void TownStartsHidesTheLoadingScreenThroughItsEndEventAndEnablesInput()
    {
        using var h = Harness.Town().Run("wait 0.1");    // a few frames: the town is rebuilt from its saved game first
        Assert.Equal("End", h.Find("LoadingScreen").GetComponent<Animator>().CurrentStateName);
        Assert.False(h.Find("Canvas").GetComponent<Canvas>().enabled);
        h.Run("wait 3");
        Assert.Null(h.Find("LoadingScreen"));
        Assert.True(h.Find("Canvas").GetComponent<Canvas>().enabled);
        Assert.True(h.Find("InputHandler").GetComponent<InputHandler>().EnableInputs);
        Assert.True(h.Find("Box").GetComponent<Draggable>().CanBePickedUp);
    }

    [Fact]
    public void DroppedItemsFallAndLandOnTheTableOrTheFloorSortedByTheirBottomEdge()
    {
        using var h = Harness.Town();
        h.Run("wait 3", "drag -5 -3 4 2", "wait 2", "drag -2 -3.5 -6 3", "wait 2");

        var box = h.Find("Box").transform.position;
        Assert.Equal(0.5f, box.y, 3);                 // bottom edge on the table's top edge (y 0)
        Assert.InRange(box.x, 2.5f, 5.5f);
        Assert.Equal(0.5f, box.z, 3);                 // z for a bottom edge at 0 in -5..5 mapped to -3..4
        Assert.True(h.Find("Box").GetComponent<Draggable>().CanBePickedUp);

        var ball = h.Find("Ball").transform.position;
        Assert.Equal(-1.6f, ball.y, 3);               // nothing below but the floor: its top edge is y -2
        Assert.Equal(-0.9f, ball.z, 3);
        Assert.True(h.Find("Ball").GetComponent<Draggable>().CanBePickedUp);
    }

    [Fact]
    public void AQuickTapLeavesAnItemButAStillHeldPressPicksItUp()
    {
        using var h = Harness.Town();
        h.Run("wait 3", "tap 0 -3", "wait 1");
        Assert.Equal((0f, -3f), (At(h, "Vase").x, At(h, "Vase").y));
        Assert.Equal("Idle", h.Find("Vase").GetComponent<Animator>().CurrentStateName);

        h.Run("drag 0 -3 0 -3 0.5");                  // no movement, held past the 0.15 s tap timeout
        Assert.Equal("Dropped", h.Find("Vase").GetComponent<Animator>().CurrentStateName);
        Assert.Equal(0f, Camera.main.transform.position.x);
    }

    [Fact]
    public void EdgeScrollingAndPanningStopAtTheBackgroundsEdges()
    {
        using var h = Harness.Town();
        h.Run("wait 3", "drag 0 -3 16 -3 1.5", "wait 2");
        Assert.Equal(16f - 8.889f, Camera.main.transform.position.x, 2);   // view's right edge on the background's
        Assert.Equal(15.7f, At(h, "Vase").x, 3);                            // dropped past it: clamped inside

        h.Run("drag 2 -4.5 5 -4.5");
        Assert.InRange(Camera.main.transform.position.x, 3.9f, 4.5f);       // empty ground: the view follows the finger
        h.Run("drag -6 -4.5 6 -4.5");
        Assert.Equal(-16f + 8.889f, Camera.main.transform.position.x, 2);
        Assert.Equal(0f, Camera.main.transform.position.y);
    }
}
