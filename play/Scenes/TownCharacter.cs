using System.Collections.Generic;
using UnityEngine;

// The town's character prefab data, shared by every part of the town that needs a character.
public static partial class Scenes
{
    static readonly Dictionary<string, SnapChannel> snapChannels = new Dictionary<string, SnapChannel>();

    // The SnapChannel asset of that name (one per name, as the project's channel assets are).
    static SnapChannel TownChannel(string name)
    {
        if (!snapChannels.TryGetValue(name, out var channel) || channel == null)
            snapChannels[name] = channel = new SnapChannel { name = name, channelName = name };
        return channel;
    }

    // A snap point (of type T) named name under parent at local (x, y), a little in front, on that channel.
    static T TownSnapPoint<T>(Transform parent, string name, float x, float y, string channel, float range) where T : SnapPoint
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, -0.1f);
        var point = go.AddComponent<T>();
        point.snapChannel = TownChannel(channel);
        point.snapProximityThreshold = range;
        point.shouldParentSnappable = true;
        return point;
    }

    // A town character at position: Ref, Base (baseName = name), 1.2 x 2.4 collider, Draggable, Character, and an Animator from "Idle" to a
    // state named as each trigger: Hold/Let Go Of Object Left|Right, OnWear<w>, then `triggers` (re-State them to time them); "<name>Art" with
    // body parts Body/Face; HoldPoints "Left Hand"/"Right Hand" (channel "Hand") and a WearPoint "<w> Point" per wearable (channel <w>).
    static Character MakeCharacter(Town town, string name, Vector2 position, string[] wearables = null, params string[] triggers)
    {
        wearables = wearables ?? new string[0];
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<Ref>().Set("id", "");
        go.AddComponent<Base>().Set("shouldAutoSortZIndex", true).baseName = name;
        go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 2.4f);
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;

        var controller = new AnimatorController(name).State("Idle");
        var all = new List<string>();
        foreach (var side in new[] { "Left", "Right" }) all.AddRange(new[] { "Hold Object " + side, "Let Go Of Object " + side });
        foreach (var wearable in wearables) all.Add("OnWear" + wearable);
        all.AddRange(triggers);
        foreach (var trigger in all) controller.State(trigger).Transition(null, trigger, trigger);
        go.AddComponent<Animator>().runtimeAnimatorController = controller;
        go.AddComponent<SFXPlayer>();
        go.AddComponent<Draggable>();
        var character = go.AddComponent<Character>();
        character.charInteractionsMap = town.Interactions;

        var art = new GameObject(name + "Art");
        art.transform.SetParent(go.transform, false);
        int order = 0;
        foreach (var (part, y, h) in new[] { ("Body", -0.3f, 1.8f), ("Face", 0.9f, 0.6f) })
        {
            var piece = new GameObject(part);
            piece.transform.SetParent(art.transform, false);
            piece.transform.localPosition = new Vector3(0f, y, 0f);
            var renderer = piece.AddComponent<SpriteRenderer>();
            renderer.sprite = Sprite.Blank(name.ToLowerInvariant() + "-" + part.ToLowerInvariant(), 120, (int)(h * 100));
            renderer.sortingOrder = order++;
            piece.AddComponent<CharacterBodyPart>();
        }

        TownSnapPoint<HoldPoint>(go.transform, "Left Hand", -0.7f, 0f, "Hand", 1f).hand = HoldPoint.Hand.Left;
        TownSnapPoint<HoldPoint>(go.transform, "Right Hand", 0.7f, 0f, "Hand", 1f).hand = HoldPoint.Hand.Right;
        foreach (var wearable in wearables)
            TownSnapPoint<WearPoint>(go.transform, wearable + " Point", 0f, 1.35f, wearable, 1f).Set("wearableName", wearable);
        return character;
    }
}
