/*
 * Checks snapping in the town scene by driving drags and taps at world coordinates, then reading
 * parents, animator states, sorting orders and the log. A snapped item is recognised by its
 * transform parent, the point it took, while an item that fell has no parent. Each test builds its
 * own harness in a using block, so it is disposed when the test ends, and waits 3 seconds before
 * acting. The cases cover the hands, the hat point, the two shelf points, a tray that holds
 * several items, and a quest whose tasks complete by a tap and by a snap.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TownSnappingTests
{
    /// <summary>
    /// The ?. gives null for an object with no parent, so the tests can assert an item fell without
    /// it throwing.
    /// </summary>
    static string Parent(Harness h, string name) => h.Find(name).transform.parent?.name;
    /// <summary>
    /// The sorting checks read the "&lt;name&gt;Art" child's renderer, not the item's root.
    /// </summary>
    static SpriteRenderer Art(Harness h, string name) => h.Find(name + "Art").GetComponent<SpriteRenderer>();

    [Fact]
    public void TheCupSnapsIntoTheNearerHandInMiasBandAndPickingItUpLetsGo()
    {
        using var h = Harness.Town();
        h.Run("wait 3", "drag -6.4 -3.6 -3.3 -3.2 2");   // 0.5 from the right hand, 0.9 from the left: both in range
        // Both hands are in range, so the choice shows that the nearer hand wins.
        Assert.Equal("Right Hand", Parent(h, "Cup"));
        Near(At(h, "Right Hand"), At(h, "Cup"));
        Assert.Equal("Hold Object Right", State(h, "Mia"));
        // The expected order is built from Mia's band start in CharacterList, so the test still
        // holds if her band moves.
        int band = h.Find("CharacterList").GetComponent<CharacterList>().charDataList.Single(d => d.character.GetName() == "Mia").bandwidth.startIndex;
        Assert.Equal(band + 50 + 1, Art(h, "Cup").sortingOrder);    // the character's band offset plus the cup's own snapped order
        Assert.Equal("Characters", Art(h, "Cup").sortingLayerName);

        h.Run("drag -2.8 -3.2 -1 -4.6 1");
        Assert.Null(Parent(h, "Cup"));
        Assert.Equal("Let Go Of Object Right", State(h, "Mia"));
        // On pickup, the order drops back from band + 51 to 0.
        Assert.Equal(0, Art(h, "Cup").sortingOrder);
        Assert.True(h.Find("Right Hand").GetComponent<HoldPoint>().IsAvailable);
    }

    [Fact]
    public void TheHatSnapsOntoTheHeadFiresTheWearTriggerAndMovesWithMia()
    {
        using var h = Harness.Town();
        h.Run("wait 3", "drag -6.4 -2.4 -3.5 -1.9 1");
        Assert.Equal("Hat Point", Parent(h, "Hat"));
        Assert.Equal("OnWearHat", State(h, "Mia"));
        Assert.Contains("Wearing 'Hat' at 'Hat", h.Log.ToString());

        // The hat is parented to the Hat Point, so moving Mia carries it; -1.7..-1.4 brackets her
        // drop at x -1.5.
        h.Run("drag -3.5 -3.6 -1.5 -3.6 1", "wait 2");
        Near(At(h, "Hat Point"), At(h, "Hat"));
        Assert.InRange(At(h, "Hat").x, -1.7f, -1.4f);
    }

    [Fact]
    public void TheBookSnapsBackToItsShelfUnlessDroppedAtTheOtherShelfPoint()
    {
        using var h = Harness.Town();
        h.Run("wait 3");
        Assert.Equal("ShelfLeft", Parent(h, "Book"));       // the point's saved list, snapped when loading ends
        h.Run("drag -5 2.45 -2.8 -3.2 2", "wait 1");        // near a hand, another channel: no fall, back home
        Near(new Vector2(-5f, 2.45f), At(h, "Book"));
        Assert.Equal("Idle", State(h, "Mia"));

        // Once the book is dropped at the right point, that point becomes its home and the left
        // point is freed.
        h.Run("drag -5 2.45 -3 2.6 1", "wait 1");
        Assert.Equal("ShelfRight", Parent(h, "Book"));
        Assert.True(h.Find("ShelfLeft").GetComponent<SnapPoint>().IsAvailable);
        // The far drop takes the book back to (-3, 2.45), its new shelf, not to its first one.
        h.Run("drag -3 2.45 -6 -1 1", "wait 1");
        Near(new Vector2(-3f, 2.45f), At(h, "Book"));
    }

    [Fact]
    public void ItemsFallWhenNoFreePointOfTheirChannelIsInRange()
    {
        using var h = Harness.Town();
        // The book point is free but serves another channel, so the hat does not snap there and
        // falls.
        h.Run("wait 3", "drag -6.4 -2.4 -3 2.6 2", "wait 2");   // the hat at the free book point
        Assert.Null(Parent(h, "Hat"));
        Assert.Equal(-1.75f, At(h, "Hat").y, 2);                // fell to the floor's top edge

        // The cup and the mug are dropped at the same spot; the cup takes the hand first, so the
        // mug finds it taken.
        h.Run("drag -6.4 -3.6 -2.8 -3.2 2", "drag 5 0.3 -2.8 -3.2 2", "wait 2");   // the right hand is taken
        Assert.Equal("Right Hand", Parent(h, "Cup"));
        Assert.Null(Parent(h, "Mug"));
        Assert.Equal("Hold Object Right", State(h, "Mia"));
    }

    [Fact]
    public void TheTrayTakesSeveralAndItsPickupStopsTheirLerp()
    {
        using var h = Harness.Town();
        h.Run("wait 3", "drag 5 0.3 3.3 0.7 1", "wait 1", "drag -6.4 -3.6 2.6 1 2");
        Assert.Equal("TraySpot", Parent(h, "Mug"));
        Assert.Equal("TraySpot", Parent(h, "Cup"));
        var cupOnTray = h.Find("Cup").transform.localPosition;
        // More than 0.3 from the spot's centre means the cup is still gliding toward it.
        Assert.True(((Vector2)cupOnTray).magnitude > 0.3f);     // still gliding to the spot (0.6 s)

        h.Run("drag 3.8 0.15 -0.5 -3 2", "wait 2");              // picked up mid-glide: the cup stays where it was on the tray
        // A change of under 0.3 shows the glide stopped when the cup was picked up.
        Assert.True((h.Find("Cup").transform.localPosition - cupOnTray).magnitude < 0.3f);
        Near(At(h, "TraySpot"), At(h, "Mug"));
    }

    [Fact]
    public void TheQuestShowsEachTaskInTurnAndCompletesAfterTheLast()
    {
        using var h = Harness.Town();
        h.Run("wait 3");
        // The board's state name is the current task's text.
        Assert.Equal("Tap the doorbell", State(h, "QuestBoard"));
        h.Run("tap -1 1.5");
        Assert.Equal("Put the flower in the pot", State(h, "QuestBoard"));
        Assert.DoesNotContain("Quest Completed", h.Log.ToString());
        h.Run("drag -1 -4.4 1.2 -2 1", "wait 1");
        Assert.Equal("Quest complete!", State(h, "QuestBoard"));
        Assert.Equal("PotSpot", Parent(h, "Flower"));
        Assert.Null(h.Find("Flower").GetComponent<Draggable>());        // the snap task keeps it in the pot
        var log = h.Log.ToString();
        Assert.True(h.Find("Flower").GetComponent<Quest>().HasCompleted());      // the quest completes as a task too
        Assert.Equal(3, log.Split('\n').Count(l => l.Trim() == "Quest Task Completed"));   // its two tasks, then itself
        // The tasks' completions are all logged before the quest's own completion.
        Assert.True(log.LastIndexOf("Quest Task Completed") < log.IndexOf("Quest Completed"));
    }

    [Fact]
    public void ASnapTaskDoneOutOfTurnCountsAndTheTapThenCompletesTheQuest()
    {
        using var h = Harness.Town();
        h.Run("wait 3", "drag -1 -4.4 1.2 -2 1", "wait 1");
        Assert.Equal("Tap the doorbell", State(h, "QuestBoard"));    // the instructions stay on the current task
        Assert.DoesNotContain("Quest Completed", h.Log.ToString());
        h.Run("tap -1 1.5");
        Assert.Equal("Quest complete!", State(h, "QuestBoard"));
        Assert.Contains("Quest Completed", h.Log.ToString());
    }
}
