using System.Collections.Generic;
using Ludiq.Reflection;
using UnityEngine;

// The town's snapping, holding and wearing, and its quest: Mia holds the cup or mug in a hand ("Hand" channel)
// and wears a hat ("Hat"); a tray on the table takes several of them; a wall shelf keeps its book, which snaps back;
// the quest board asks to tap the doorbell, then to put the flower in its pot.
public static partial class Scenes
{
    static partial void TownSnapping(Town town)
    {
        MakeCharacter(town, "Mia", new Vector2(-3.5f, -3.2f), new[] { "Hat" });
        SnappableItem(town.Item("Hat", -6.4f, -2.4f, 0.8f, 0.5f), "Hat");
        SnappableItem(town.Item("Cup", -6.4f, -3.6f, 0.5f, 0.6f), "Hand").Set("timeToReachSnapPoint", 0.6f).shouldSetOrderInLayer = true;
        SnappableItem(town.Item("Mug", 5f, 0.5f, 0.5f, 0.6f), "Hand");

        // The tray: a draggable holder whose spot lerps cups to it; the fixer stops that lerp when the tray is picked up.
        var tray = town.Item("Tray", 3.2f, 1f, 1.6f, 0.3f);
        tray.AddComponent<DraggableSnapPointFixer>();
        TownSnapPoint<SnapPoint>(tray.transform, "TraySpot", 0f, 0.45f, "Hand", 1f).canSnapMultiple = true;

        // The shelf on the wall holds the book from the start (the point's saved list); the book snaps back to it.
        var shelf = Decor("Shelf", null, -4f, 2f, 3f, 0.2f);
        var left = TownSnapPoint<SnapPoint>(shelf.transform, "ShelfLeft", -1f, 0.45f, "Book", 1f);
        TownSnapPoint<SnapPoint>(shelf.transform, "ShelfRight", 1f, 0.45f, "Book", 1f);
        var book = SnappableItem(town.Item("Book", -5f, 2.45f, 0.5f, 0.7f), "Book").Set("shouldSnapBack", true);
        left.Set("currentSnappables", new List<Snappable> { book });

        // The quest: its board shows each task's instructions, then its completion.
        var board = Decor("QuestBoard", null, 0f, 3.8f, 4f, 1f).AddComponent<Animator>();
        board.runtimeAnimatorController = new AnimatorController("QuestBoard").State("No quest")
            .State("Tap the doorbell").State("Put the flower in the pot").State("Quest complete!")
            .Transition(null, "Tap the doorbell", "TapHint").Transition(null, "Put the flower in the pot", "SnapHint")
            .Transition(null, "Quest complete!", "Done");

        var bell = Decor("Doorbell", null, -1f, 1.5f, 0.6f, 0.6f);
        bell.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
        var tapTask = QuestTaskOn<TapQuestTask>(bell, board, "TapHint");

        var pot = Decor("FlowerPot", null, 1.2f, -2.6f, 0.8f, 0.8f);
        TownSnapPoint<SnapPoint>(pot.transform, "PotSpot", 0f, 0.6f, "Flower", 1f);
        var flower = town.Item("Flower", -1f, -4.4f, 0.4f, 0.8f);
        var flowerSnappable = SnappableItem(flower, "Flower");
        flower.AddComponent<SnapEventDispatcher>().Set("targetType", SnapEventDispatcher.TargetType.Snappable).Set("targetSnappable", flowerSnappable);
        var snapTask = QuestTaskOn<SnapQuestTask>(flower, board, "SnapHint").Set("canCompleteAnytime", true);

        // The quest sits on the flower: the town rebuilds its items from the saved game, and the quest's references go with it.
        QuestTaskOn<Quest>(flower, board, null, "Done")
            .Set("tasks", new List<QuestTask> { tapTask, snapTask }).Set("shouldStartOnLoad", true);
    }

    // Makes a town item snappable on that channel.
    static Snappable SnappableItem(GameObject item, string channel)
    {
        var snappable = item.AddComponent<Snappable>();
        snappable.snapChannels = new List<SnapChannel> { TownChannel(channel) };
        return snappable;
    }

    // A still sprite of w x h units at (x, y).
    static GameObject Decor(string name, Transform parent, float x, float y, float w, float h)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(name.ToLowerInvariant(), (int)(w * 100), (int)(h * 100));
        return go;
    }

    // A quest task on go whose instructions (and completion) set those triggers on the board's animator.
    static T QuestTaskOn<T>(GameObject go, Animator board, string instructionTrigger, string completedTrigger = null) where T : QuestTask
    {
        return go.AddComponent<T>().Set("instructions", BoardTriggers(board, instructionTrigger))
            .Set("onCompletedInteractions", BoardTriggers(board, completedTrigger));
    }

    static InteractionList BoardTriggers(Animator board, string trigger)
    {
        var interactions = new List<Interaction>();
        if (trigger != null)
            interactions.Add(new Interaction().Set("type", Interaction.Type.Animation).Set("animatorParameter", new AnimatorParameter(board, trigger)));
        return new InteractionList().Set("interactions", interactions);
    }
}
