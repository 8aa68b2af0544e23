/*
 * Builds the town scene "Game" and collects its core objects in a Town, which is then handed to
 * the later hooks. Game wires together the camera with Pan and two edge scrollers, the canvas with
 * an exit button, the loading screen, audio, storage, the recipe book, GameLogic, a floor, a table
 * and three loose items. It then calls the hooks in a fixed order, so each hook sees whatever the
 * earlier ones put on the Town. Dress gives any object the draggable set of components. Item
 * places such an object in the scene, while ItemPrefab registers a prefab and appends its path to
 * the RecipeBook, so ItemPrefab needs Recipes to be set first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

// What the town's builder made, handed to the hooks that add the rest of the town (one file each).
public sealed class Town
{
    public Camera Camera;
    public Pan Pan;
    public SpriteRenderer Background;     // 32 x 10 units around the origin: the pan and world bounds
    public ScreenScroller LeftScroller, RightScroller;
    public GameLogic Logic;
    public InputHandler Input;
    public DragCoordinator Drags;
    public Configuration Config;
    public SnapCoordinator Snaps;
    public Canvas Canvas;                 // the UI canvas GameLogic enables once loaded
    public LoadingScreen Loading;
    public SceneNavigator Exit;           // ExitButton (under Canvas) -> "main"
    public GameSerializer Serializer;
    public FileStorage Storage;
    public GameFabricator Fabricator;
    public AudioPlayer Audio;
    public AudioMixer SfxMixer, MusicMixer;
    public AudioSourcePool AudioPool;
    public CharacterList Characters;
    public RecipeBook Recipes;            // recipesAsset and prefabLocationData empty until a hook fills them
    public CharInteractionsMap Interactions;
    public int FloorLayer, SurfaceLayer;  // layer indexes; GameLogic gets their masks
    public Floor Floor;                   // y -5 .. -2 over the whole width
    public Surface Table;                 // top edge y 0, x 2.5 .. 5.5

    // The Draggable's animator data: a drop plays 0.3 s, then DropAnimationCompleted.
    public static readonly AnimatorController DraggableAnimations = new AnimatorController("Draggable")
        .State("Idle").State("PickedUp").State("Dragged").State("Falling")
        .State("Dropped", 0.3f, eventMethod: "DropAnimationCompleted", next: "Idle")
        .Transition(null, "PickedUp", "OnPickedUp").Transition(null, "Dragged", "OnDragged")
        .Transition(null, "Falling", "OnFalling").Transition(null, "Falling", "OnInitialFall")
        .Transition(null, "Dropped", "OnDropped")
        .Transition("PickedUp", "Idle", "OnStable").Transition("Dragged", "Idle", "OnStable").Transition("Falling", "Idle", "OnStable");

    // Makes go a draggable item of that kind (w x h units): Ref (id ""), Base (baseName = kind, z sorted),
    // box collider, kinematic body, animator, SFXPlayer, Draggable, and a child "<kind>Art" with the sprite.
    public static GameObject Dress(GameObject go, string kind, float w = 1f, float h = 1f)
    {
        go.AddComponent<Ref>().Set("id", "");
        go.AddComponent<Base>().Set("shouldAutoSortZIndex", true).baseName = kind;
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        go.AddComponent<Animator>().runtimeAnimatorController = DraggableAnimations;
        go.AddComponent<SFXPlayer>();
        go.AddComponent<Draggable>();
        // The art sits on a child object, so the sprite is separate from the collider and
        // components on the item itself.
        var art = new GameObject(kind + "Art");
        // Passing false keeps the child's fresh local transform, so the art is centred on the item
        // and moves with it.
        art.transform.SetParent(go.transform, false);
        // Pixels are units times 100, so a 0.8 x 0.8 Ball gets an 80 x 80 sprite; the int cast
        // truncates, so 0.555 units gives 55 pixels.
        art.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(kind.ToLowerInvariant(), (int)(w * 100), (int)(h * 100));
        return go;
    }

    // A draggable item in the scene at (x, y); it falls to what is below when the game starts.
    public GameObject Item(string kind, float x, float y, float w = 1f, float h = 1f)
    {
        var go = new GameObject(kind);
        go.transform.position = new Vector3(x, y, 0f);
        return Dress(go, kind, w, h);
    }

    // A draggable item prefab, registered at "Items/<kind>" and listed in the RecipeBook's prefab locations
    // (what GameFabricator and recipe products load by name).
    public GameObject ItemPrefab(string kind, float w = 1f, float h = 1f)
    {
        // Host.Prefab supplies the object, and Dress adds the same components a scene item gets.
        var prefab = Dress(Host.Prefab(kind), kind, w, h);
        Host.RegisterAsset("Items/" + kind, prefab);
        // The pairs live in a fixed array, so it is copied to a list, one pair appended, and
        // written back. Nothing here checks for an existing key, so the same kind twice leaves two
        // pairs.
        var list = new List<KeyValuePairData>(Recipes.prefabLocationData.serializedKVArray);
        list.Add(new KeyValuePairData { Key = kind, Value = "Items/" + kind });
        Recipes.prefabLocationData.serializedKVArray = list.ToArray();
        return prefab;
    }
}

public static partial class Scenes
{
    static partial void RegisterTown()
    {
        Host.RegisterScene("Game", Game);
    }

    // Each later part of the town adds itself in its own file.
    static partial void TownSnapping(Town town);
    static partial void TownRecipes(Town town);
    static partial void TownCharacters(Town town);
    static partial void TownGenerators(Town town);
    static partial void TownSave(Town town);
    static partial void TownPurchases(Town town);
    static partial void TownTutorial(Town town);
    static partial void TownAds(Town town);

    static void Game()
    {
        // Layer indexes are looked up by name once; GameLogic gets them below as bit masks.
        var t = new Town { FloorLayer = LayerMask.NameToLayer("Floor"), SurfaceLayer = LayerMask.NameToLayer("Surface") };

        var background = new GameObject("Background");
        // At z 10 the background is behind the floor and table at z 5, with the camera at z -10.
        background.transform.position = new Vector3(0f, 0f, 10f);
        t.Background = background.AddComponent<SpriteRenderer>();
        // At 100 pixels per unit, 3200 x 1000 pixels gives the 32 x 10 units Pan uses as its
        // bounds.
        t.Background.sprite = Sprite.Blank("town", 3200, 1000);

        t.Input = new GameObject("InputHandler").AddComponent<InputHandler>();
        t.Drags = new GameObject("DragCoordinator").AddComponent<DragCoordinator>();
        // The drag coordinator and Pan read the same InputHandler that GameLogic gets below.
        t.Drags.inputHandler = t.Input;
        t.Config = new GameObject("Configuration").AddComponent<Configuration>();
        t.Snaps = new GameObject("SnapCoordinator").AddComponent<SnapCoordinator>();

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0f, 0f, -10f);
        t.Camera = camera.AddComponent<Camera>();
        t.Pan = camera.AddComponent<Pan>();
        t.Pan.inputHandler = t.Input;
        t.Pan.target = t.Background;
        t.Pan.panSpeed = 0.2f;
        // Both strips are children of the camera, so they follow it as Pan moves it.
        t.LeftScroller = Scroller(camera, "LeftScroller", Pan.Direction.Left);
        t.RightScroller = Scroller(camera, "RightScroller", Pan.Direction.Right);

        var canvas = new GameObject("Canvas");
        t.Canvas = canvas.AddComponent<Canvas>();
        var exit = new GameObject("ExitButton");
        exit.transform.SetParent(canvas.transform, false);
        t.Exit = exit.AddComponent<SceneNavigator>().Set("sceneName", "main");
        exit.AddComponent<Image>().sprite = Sprite.Blank("exit", 100, 100);
        Rect(exit.transform, -880, 460, 100, 100);   // the top-left corner
        // The persistent listener makes a click call LoadNextScene on the exit navigator, which
        // leads to "main".
        exit.AddComponent<Button>().onClick.AddPersistentListener(t.Exit, "LoadNextScene");

        var loading = new GameObject("LoadingScreen");
        loading.AddComponent<Image>().sprite = Sprite.Blank("loading", 1920, 1080);
        // Start plays 0.5 s and then Loop; End plays 0.5 s and then calls ActuallyHide. Each
        // trigger has no source state, so it switches from wherever the animator is.
        loading.AddComponent<Animator>().runtimeAnimatorController = new AnimatorController("LoadingScreen")
            .State("Loop").State("Start", 0.5f, next: "Loop").State("End", 0.5f, eventMethod: "ActuallyHide")
            .Transition(null, "Start", "Start").Transition(null, "Loop", "Loop").Transition(null, "End", "End");
        t.Loading = loading.AddComponent<LoadingScreen>();

        var audio = new GameObject("AudioPlayer");
        // The SFX mixer supplies both the output group and the mixer itself, while the music mixer
        // only supplies its two snapshots for AudioPlayer.
        t.SfxMixer = new AudioMixer("SFX", "Normal", "Muted");
        t.MusicMixer = new AudioMixer("Music", "Default", "Temporary");
        t.Audio = audio.AddComponent<AudioPlayer>().Set("sfxMixer", t.SfxMixer).Set("sfxMixerGroup", t.SfxMixer.AddGroup("SFX"))
            .Set("defaultBGSnapshot", t.MusicMixer.FindSnapshot("Default")).Set("temporaryBGSnapshot", t.MusicMixer.FindSnapshot("Temporary"));
        t.AudioPool = new GameObject("AudioSourcePool").AddComponent<AudioSourcePool>();
        t.Characters = new GameObject("CharacterList").AddComponent<CharacterList>();

        t.Storage = new FileStorage { name = "FileStorage" };
        // The recipe and interaction arrays start empty, so until hooks add data GameLogic sees no
        // recipes and no character interactions.
        t.Recipes = new RecipeBook { name = "RecipeBook", recipesAsset = new RecipesAsset { dataArray = new RecipesAssetData[0] }, prefabLocationData = new DictionaryData() };
        t.Interactions = new CharInteractionsMap { name = "CharInteractionsMap", characterInteractions = new CharacterInteractions { dataArray = new CharacterInteractionsData[0] } };

        var logic = new GameObject("GameLogic");
        t.Serializer = logic.AddComponent<GameSerializer>().Set("fileStorage", t.Storage);
        t.Fabricator = logic.AddComponent<GameFabricator>();
        t.Logic = logic.AddComponent<GameLogic>();
        t.Logic.recipeBook = t.Recipes;
        t.Logic.characterInteractions = t.Interactions;
        t.Logic.canvas = t.Canvas;
        t.Logic.loadingScreen = t.Loading;
        t.Logic.inputHandler = t.Input;
        t.Logic.gameSerializer = t.Serializer;
        t.Logic.gameFabricator = t.Fabricator;
        t.Logic.audioPlayer = t.Audio;
        t.Logic.rememberGameState = false;
        // A mask has one bit per layer, so layer index 8 becomes 1 << 8 = 256.
        t.Logic.floorsLayer = 1 << t.FloorLayer;
        t.Logic.surfacesLayer = 1 << t.SurfaceLayer;
        t.Logic.screenScrollers = new List<ScreenScroller> { t.LeftScroller, t.RightScroller };
        t.Logic.Set("characterList", t.Characters).Set("ftueInstructions", new FTUEInstruction[0]).Set("ftueCharacterName", "")
            .Set("exitSceneNavigator", t.Exit).Set("dataResetThresholdVersion", "");

        var floor = new GameObject("Floor");
        // A box 3 units high centred at y -3.5 spans y -5 to -2, and at 32 units wide it matches
        // the background.
        floor.transform.position = new Vector3(0f, -3.5f, 5f);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(32f, 3f);
        t.Floor = floor.AddComponent<Floor>();

        var table = new GameObject("Table");
        // The table sprite is 3 x 2 units, spanning y -2 to 0 and x 2.5 to 5.5.
        table.transform.position = new Vector3(4f, -1f, 5f);
        table.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("table", 300, 200);
        var top = table.AddComponent<BoxCollider2D>();
        top.size = new Vector2(3f, 0.5f);
        // The 0.5-high box, offset 0.75 up from y -1, is centred at -0.25, so it covers y -0.5 to
        // 0: only the table's top strip is a surface.
        top.offset = new Vector2(0f, 0.75f);
        t.Table = table.AddComponent<Surface>();

        // These three items are placed directly in the scene; prefabs made with ItemPrefab are
        // loaded by name instead.
        t.Item("Box", -5f, -3f);
        t.Item("Ball", -2f, -3.5f, 0.8f, 0.8f);
        t.Item("Vase", 0f, -3f, 0.6f, 1.2f);

        // Each hook only adds to the scene through t, so a hook can use what an earlier one
        // registered, such as the prefab locations appended to Recipes.
        TownSnapping(t);
        TownRecipes(t);
        TownCharacters(t);
        TownGenerators(t);
        TownPurchases(t);
        TownTutorial(t);
        TownAds(t);
        TownSave(t);      // last: it makes the prefabs of every saved object the parts above placed
    }

    // An edge strip, a child of the camera, 10% of the view in from its side.
    static ScreenScroller Scroller(GameObject camera, string name, Pan.Direction direction)
    {
        var go = new GameObject(name);
        go.transform.SetParent(camera.transform, false);
        // The edge offset of 0.1 is the fraction of the view, here 10%, that each strip reaches in
        // from its side.
        var scroller = go.AddComponent<ScreenScroller>().Set("edgeOffset", 0.1f);
        scroller.direction = direction;
        return scroller;
    }
}
