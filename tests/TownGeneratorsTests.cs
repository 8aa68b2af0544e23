using System.Globalization;
using UnityEngine;
using Xunit;

public class TownGeneratorsTests
{
    // The town with its tutorial done, started, and the view panned to its far left.
    static Harness Town() => Harness.Town().Run("wait 3", "drag -6 -4.5 6 -4.5");

    static Generated[] Made() => Object.FindObjectsOfType<Generated>();
    static string F(float v) => v.ToString(CultureInfo.InvariantCulture);

    // Drags the generated item from where it is to (x, y).
    static void DragMade(Harness h, float x, float y)
    {
        var at = Made()[0].transform.position;
        h.Run($"drag {F(at.x)} {F(at.y)} {F(x)} {F(y)} 1", "wait 0.3");
    }

    [Fact]
    public void TheFridgeArmsThenMakesOneItemThatFallsAndIsEmptyUntilTheBinTakesIt()
    {
        using var h = Town();
        h.Run("tap -8.45 -1");                                  // arms it: the animation plays, nothing is made
        Assert.Equal("Generating", State(h, "Fridge"));
        Assert.Empty(Made());

        h.Run("tap -8.45 -1");
        var item = Assert.Single(Made());
        Assert.Contains("Fridge Generated: " + item.GetComponent<Base>().baseName, h.Log.ToString());
        Assert.Equal("Empty", State(h, "Fridge"));              // its one slot is used

        h.Run("wait 1", "tap -8.45 -1");                        // the limit: no more
        Assert.Equal("Empty", State(h, "Fridge"));
        h.Run("wait 2");
        item = Assert.Single(Made());
        var box = item.GetComponent<BoxCollider2D>();
        Assert.InRange(item.transform.position.x, -7.75f, -7.35f);             // the fridge's shelf, with its spread
        Assert.Equal(-2f, box.bounds.min.y, 2);                                 // then fell to the ground
        Assert.True(item.GetComponent<Draggable>().CanBePickedUp);

        DragMade(h, -11f, -4f);                                 // into the bin: its slot comes back
        Assert.Empty(Made());
        Assert.Contains("Destroyed: " + item.GetComponent<Base>().baseName, h.Log.ToString());
        Assert.Equal("Chomp", State(h, "Bin"));
        h.Run("tap -8.45 -1");
        Assert.Single(Made());
    }

    [Fact]
    public void TheBinLeavesAnItemDraggedOverItAndTakesItOnceDropped()
    {
        using var h = Town();
        h.Run("tap -8.45 -1", "tap -8.45 -1", "wait 2");
        DragMade(h, -13f, -4f);                                 // over the bin and past it, still held
        var item = Assert.Single(Made());
        Assert.InRange(item.transform.position.x, -13.3f, -12.7f);
        Assert.Equal("Idle", State(h, "Bin"));

        DragMade(h, -11f, -4f);
        Assert.Empty(Made());
    }

    [Theory]
    [InlineData(Tappable.OnReachedEndStrategy.Loop)]
    [InlineData(Tappable.OnReachedEndStrategy.DoNothing)]
    [InlineData(Tappable.OnReachedEndStrategy.Destroy)]
    public void TheMailboxRunsItsListsInTurnThenLoopsStopsOrGoes(Tappable.OnReachedEndStrategy end)
    {
        using var h = Town();
        h.Find("Mailbox").GetComponent<Tappable>().Set("onReachedEnd", end);
        h.Run("tap -14.5 -4");                                  // list 1: the trigger
        Assert.Equal("Open", State(h, "Mailbox"));
        Assert.Equal("mailbox", h.Find("Mailbox").GetComponent<SpriteRenderer>().sprite.name);

        h.Run("wait 1", "tap -14.5 -4");                        // list 2: SpriteChanger and the letter's EnableDisable
        Assert.Equal("Closed", State(h, "Mailbox"));
        Assert.Equal("mailbox-flag-up", h.Find("Mailbox").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Null(h.Find("Letter"));

        h.Run("wait 1", "tap -14.5 -4", "wait 0.1");
        if (end == Tappable.OnReachedEndStrategy.Destroy) Assert.Null(h.Find("Mailbox"));
        else Assert.Equal(end == Tappable.OnReachedEndStrategy.Loop ? "Open" : "Closed", State(h, "Mailbox"));
    }

    [Fact]
    public void TheBirdWaitsTakesOffFliesLandsWaitsAndStartsOver()
    {
        using var h = Harness.Town();
        Transform bird = h.Find("Bird").transform, start = h.Find("BirdStart").transform, end = h.Find("BirdEnd").transform;
        h.Run("wait 0.9");
        Assert.Equal(start.position, bird.position);
        Assert.Equal("Perched", State(h, "Bird"));
        h.Run("wait 0.4");                                      // took off, still waiting before it moves
        Assert.Equal(start.position, bird.position);
        Assert.Equal("Flying", State(h, "Bird"));
        h.Run("wait 1");
        Assert.InRange(bird.position.x, start.position.x + 0.5f, end.position.x - 0.5f);
        h.Run("wait 1.5");
        Assert.True(Vector2.Distance(bird.position, end.position) <= 0.01f);
        Assert.Equal("Landed", State(h, "Bird"));
        h.Run("wait 1");                                        // back at the start for the next round
        Assert.Equal(start.position, bird.position);
        Assert.Equal("Landed", State(h, "Bird"));
        h.Run("wait 1");
        Assert.Equal("Flying", State(h, "Bird"));
    }
}
