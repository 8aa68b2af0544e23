using System.Collections.Generic;
using Ludiq.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The town's far left, around the Garden's lock (x -15..-9, y -3..3): the fridge (a Generator of soda and yogurt, one at
// a time) right of the lock and the bin (a Destroyer) on the ground below it; the mailbox (a Tappable: a tap opens it,
// the next raises its flag and hides its letter, then round again); and the moving decorations: a car driving in along
// the top street, a bird flying its loop, a drifting cloud, a windmill, a poster changed by a tap, a flickering lamp,
// a ladybug walking to and fro, a barking dog and a turning sun on the canvas.
public static partial class Scenes
{
    static partial void TownGenerators(Town town)
    {
        var fridge = Fixture("Fridge", -8.45f, -1f, 0.9f, 2f, new AnimatorController("Fridge").State("Idle")
            .State("Generating", 0.5f, next: "Idle").State("Empty", 0.5f, next: "Idle")
            .Transition(null, "Generating", "OnGenerate").Transition(null, "Empty", "OnCantGenerate"));
        var generator = fridge.AddComponent<Generator>();
        generator.generatedObjects = new List<Generated> { GeneratedItem(town, "Soda", 0.4f, 0.7f), GeneratedItem(town, "Yogurt", 0.5f, 0.4f) };
        generator.generatedStartPosition = Spot("FridgeDoor", fridge.transform, 0f, 0.8f);
        generator.generatedEndPosition = Spot("FridgeShelf", fridge.transform, 0.9f, 0.4f);
        generator.maxObjsGenerated = 1;
        generator.moveTime = 0.5f;
        generator.randomPositionVariability = new Vector2(0.2f, 0.2f);

        var bin = Fixture("Bin", -11f, -4.1f, 1.2f, 1.2f, new AnimatorController("Bin").State("Idle")
            .State("Chomp", 0.5f, next: "Idle").Transition(null, "Chomp", "OnDestroyedSomething"));
        bin.GetComponent<BoxCollider2D>().isTrigger = true;
        bin.AddComponent<Destroyer>();

        // The mailbox: list 1 sets its animator's trigger and shows the letter (EnableDisable), list 2 calls
        // SpriteChanger and hides the letter through SetActive with a bool argument.
        var mailbox = Decor("Mailbox", null, -14.5f, -4f, 0.8f, 1.2f);
        mailbox.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.2f);
        var lid = mailbox.AddComponent<Animator>();
        lid.runtimeAnimatorController = new AnimatorController("Mailbox").State("Closed").State("Open", 0.5f, next: "Closed").Transition(null, "Open", "Open");
        mailbox.AddComponent<SpriteChanger>().Set("sprite01", Sprite.Blank("mailbox-flag-up", 80, 120));
        var letter = Decor("Letter", mailbox.transform, 0f, 0.7f, 0.4f, 0.3f);
        letter.AddComponent<EnableDisable>();
        var open = new List<Interaction> { new Interaction().Set("type", Interaction.Type.Animation)
            .Set("animatorParameter", new AnimatorParameter(lid, "Open")), MethodCall(letter, "Enable") };
        var calls = new List<Interaction> { MethodCall(mailbox, "SetSprite01"),
            MethodCall(letter, "SetActive", new Argument { type = Argument.Type.Bool, boolValue = false }) };
        mailbox.AddComponent<Tappable>().Set("onReachedEnd", Tappable.OnReachedEndStrategy.Loop).Set("interactionsMasterList",
            new List<InteractionList> { new InteractionList().Set("interactions", open), new InteractionList().Set("interactions", calls) });

        // The car drives in from off the left edge and stops its wheels; its exhaust puff goes after 3 s.
        var car = Decor("Car", null, -17.5f, 3.4f, 1.6f, 0.6f).AddComponent<Car>();
        car.xValue = -13.8f;
        car.time = 2.5f;
        foreach (var (wheel, x) in new[] { ("BackWheel", -0.5f), ("FrontWheel", 0.5f) })
            car.wheel.Add(Decor(wheel, car.transform, x, -0.35f, 0.3f, 0.3f).AddComponent<Rotate>().gameObject);
        Decor("Exhaust", car.transform, -0.95f, -0.2f, 0.3f, 0.2f).AddComponent<DestroyGameObject>().destroyTimeInterval = 3f;

        // The bird waits on its start perch, takes off, flies to the end perch, lands, waits, and starts over.
        var bird = Decor("Bird", null, -15.6f, 3.9f, 0.4f, 0.3f);
        bird.AddComponent<Animator>().runtimeAnimatorController = new AnimatorController("Bird").State("Perched").State("Flying").State("Landed")
            .Transition(null, "Flying", "TakeOff").Transition(null, "Landed", "Land");
        bird.AddComponent<MoveWaitLoop>().Set("start", Spot("BirdStart", null, -15.6f, 3.9f))
            .Set("end", Spot("BirdEnd", null, -11.6f, 4.6f)).Set("speed", 2f).Set("waitTimeAtStart", 1f)
            .Set("waitTimeAfterStart", 0.5f).Set("waitTimeAtEnd", 1f).Set("shouldStartMovingOnLoad", true);
        bird.AddComponent<MoveAnimation>().Set("StartTrigger", "TakeOff").Set("EndTrigger", "Land");

        var cloud = Decor("Cloud", null, -14.5f, 4.5f, 1.6f, 0.6f).AddComponent<MoveablePlatform>();
        cloud.endValue = -10.5f;
        cloud.duration = 3f;
        Decor("Sails", Decor("Windmill", null, -9.4f, 4f, 0.3f, 1f).transform, 0f, 0.4f, 0.8f, 0.8f).AddComponent<Rotate>();

        var poster = new GameObject("Poster");
        poster.transform.position = new Vector3(-11f, 3.9f, 0f);
        poster.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1f);
        Decor("PosterArt", poster.transform, 0f, 0f, 0.8f, 1f);
        poster.AddComponent<SpriteChange>().poster = new List<Sprite> { Sprite.Blank("poster-circus", 80, 100), Sprite.Blank("poster-zoo", 80, 100) };

        var lamp = Decor("Lamp", null, -8.4f, 1.2f, 0.4f, 1.6f).AddComponent<SpriteAnimation>();
        lamp.sequences = new List<Sprite> { Sprite.Blank("lamp-dim", 40, 160), Sprite.Blank("lamp-lit", 40, 160) };
        lamp.gap = 0.5f;

        var ladybug = Decor("Ladybug", null, -15.5f, -4.85f, 0.3f, 0.2f).AddComponent<InsectMove>();
        ladybug.endValue = -12.5f;
        ladybug.duration = 2.5f;

        var dog = Decor("Dog", null, -9.6f, -4.3f, 0.8f, 0.6f).AddComponent<Animator>();
        dog.runtimeAnimatorController = new AnimatorController("Dog").State("Idle").State("Dog_barking").State("Dog_barking_01")
            .Parameter("speed", AnimatorControllerParameterType.Float);
        dog.gameObject.AddComponent<DogBarking>().Set("_animator", dog);

        var sun = UI("Sun", town.Canvas.transform);
        sun.AddComponent<Image>().sprite = Sprite.Blank("sun", 120, 120);
        Rect(sun.transform, -400, 440, 120, 120);   // in the sky
        sun.AddComponent<RotateImage>().animationDelay = 1f;
    }

    // A fixed town object at (x, y): Ref, Base, a w x h box collider and sprite, and an animator with that controller.
    static GameObject Fixture(string name, float x, float y, float w, float h, AnimatorController animations)
    {
        var go = Decor(name, null, x, y, w, h);
        go.AddComponent<Ref>().Set("id", "");
        go.AddComponent<Base>().baseName = name;
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.AddComponent<Animator>().runtimeAnimatorController = animations;
        return go;
    }

    // An empty transform marking a place: under parent at local (x, y), or in the scene at (x, y).
    static Transform Spot(string name, Transform parent, float x, float y)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go.transform;
    }

    // A town item prefab that a Generator makes and a Destroyer takes.
    static Generated GeneratedItem(Town town, string kind, float w, float h)
    {
        var prefab = town.ItemPrefab(kind, w, h);
        prefab.AddComponent<Destroyable>();
        return prefab.AddComponent<Generated>();
    }

    // An interaction calling that method (no arguments) on the target's components.
    static Interaction MethodCall(GameObject target, string method, params Argument[] args)
    {
        return new Interaction().Set("type", Interaction.Type.Event).Set("targetObject", target)
            .Set("targetMethod", new UnityMember(target, method)).Set("methodArgs", args);
    }
}
