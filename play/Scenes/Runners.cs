using Anima2D;
using UnityEngine;
using UnityEngine.UI;

// The side-scrolling mini-games: Merle's platformer (merle_scene_4), Uga's lane runner (Uga_scene_2) and
// Paolo's flyer (paolo_scene). The camera is the default 10 units high, x -8.89 .. 8.89.
public static partial class Scenes
{
    static partial void RegisterRunners()
    {
        Host.RegisterScene("merle_scene_4", MerleRunner);
        Host.RegisterScene("Uga_scene_2", UgaRunner);
        Host.RegisterScene("paolo_scene", PaoloFlyer);
    }

    // Small helpers of this file, kept apart from the other groups' helpers.
    static class Rn
    {
        public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.SetActive(active);
            return go;
        }

        public static void Camera()
        {
            var cam = Make("Main Camera");
            cam.transform.position = new Vector3(0, 0, -10);
            cam.tag = "MainCamera";
            cam.AddComponent<UnityEngine.Camera>();
        }

        // A w x h units sprite with a box collider of its size, tagged.
        public static GameObject Box(string name, Transform parent, float x, float y, float w, float h, string tag = "Untagged", bool trigger = false)
        {
            var go = Make(name, parent, x, y);
            go.tag = tag;
            go.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(name, (int)(w * 100), (int)(h * 100));
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            box.isTrigger = trigger;
            return go;
        }

        public static Animator Animator(GameObject go, params string[] states)
        {
            var controller = new AnimatorController(go.name);
            foreach (var s in states) controller.State(s);
            var animator = go.AddComponent<UnityEngine.Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        // A particle effect prefab at that path that removes itself after a second.
        public static void Particles(string path)
        {
            var fx = Host.Prefab(path);
            fx.AddComponent<ParticleSystem>();
            fx.AddComponent<DestroyGameObject>().destroyTimeInterval = 1f;
            Host.RegisterAsset(path, fx);
        }

        // Floor tile prefab "<quest>/floor_<index>": 80 units long, its ground's top at y -3.5, and the
        // parts given (x along the tile from its centre).
        public static GameObject Floor(string quest, int index)
        {
            var tile = Host.Prefab("floor_" + index);
            Box("Ground", tile.transform, 0, -4, 80, 1, "Ground");
            Host.RegisterAsset(quest + "/floor_" + index, tile);
            return tile;
        }

        // A SceneLayoutManager that starts with floor_0 and alternates floor_1 and floor_0.
        public static SceneLayoutManager Layout(QuestName quest)
        {
            return Make("Layout").AddComponent<SceneLayoutManager>().Set("_currentQuestName", quest)
                .Set("_totalFloorTiles", 2).Set("_nextTileIndex", 0);
        }

        // A ParallaxManager with one layer of 3 x 2 unit clouds every 6 units at y 3.
        public static ParallaxManager Parallax(float speed)
        {
            var manager = Make("Parallax").AddComponent<ParallaxManager>();
            var layer = Make("Clouds", manager.transform);
            var cloud = Host.Prefab("Cloud");
            cloud.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("cloud", 300, 200);
            cloud.AddComponent<ParallaxItem>();
            var items = new System.Collections.Generic.List<ParallaxItem>();
            for (int i = -1; i <= 1; i++)
            {
                var item = Make("Cloud", layer.transform, i * 6, 3);
                item.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("cloud", 300, 200);
                items.Add(item.AddComponent<ParallaxItem>());
            }
            manager._childParallax = new[] { layer.AddComponent<SpriteParallax>().Set("_parallaxPrefab", new[] { cloud })
                .Set("_minDistance", 6f).Set("_maxDistance", 6f).Set("_yPos", 3f).Set("_parallaxItems", items).Set("_parallaxSpeed", speed) };
            return manager;
        }

        public static Button Button(string name, Transform parent, Object target, string method, object argument = null)
        {
            var button = Make(name, parent).AddComponent<Button>();
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        // The HUD both runners' UI controllers share: progress, a counter, pause, game-over and completion
        // panels, and buttons named as the player sees them.
        public static T Hud<T>(string counterField, string next) where T : GameInputController
        {
            var canvas = Make("Canvas");
            canvas.AddComponent<Canvas>();
            var ui = canvas.AddComponent<T>();
            var overlay = Make("Overlay", canvas.transform, active: false);
            var pause = Make("PausePanel", canvas.transform, active: false);
            var over = Make("GameOverPanel", canvas.transform, active: false);
            var done = Make("CompletePanel", canvas.transform, active: false);
            var close = done.AddComponent<Animation>();
            close.clip = new AnimationClip("ObjectivePanelCloseAnimation", 0.5f);
            Button("Resume", pause.transform, ui, "PlayPauseToggle", false);
            foreach (var panel in new[] { pause, over })
            {
                Button("Replay", panel.transform, ui, "ReplayClick");
                Button("Back", panel.transform, ui, "BackClick");
            }
            Button("Next", done.transform, ui, "LoadNextScene");
            Button("Skip", canvas.transform, ui, "SkipClick");
            Button("Jump", canvas.transform, ui, "OnJumpBttnClick");
            var text = Make("Counter", canvas.transform).AddComponent<Text>();
            text.text = "0";
            ui.Set("_progressSlider", Make("Progress", canvas.transform).AddComponent<Slider>()).Set(counterField, text)
                .Set("_overlayGo", overlay).Set("_pauseGo", pause).Set("_gameoverGo", over).Set("_gameCompleteGo", done)
                .Set("_pauseBtn", Button("Pause", canvas.transform, ui, "PlayPauseToggle", true)).Set("_NextSceneName", next);
            var loader = Make("SceneLoader");
            loader.AddComponent<SceneLoader>().Set("_loaderParent", Make("LoaderParent", loader.transform))
                .Set("_loaderCube", Make("LoaderCube", loader.transform));
            return ui;
        }
    }

    // Merle walks with the arrow keys, jumps with Jump or the up arrow, and scrolls the level by holding right
    // at her start x (-4), 3.5 units/s. Scrolled distance s puts a tile part at x = part + 31.11 - s: insects
    // are over her at s = 4.3 .. 5.9 (ground), 13.3 (in the air: jump) and 31.3 .. 32.9 (ground), the moving
    // platform at s = 21 .. 25; 12 s of scrolling (s = 42) with all 3 completes the level; the fire waits at 46.
    static void MerleRunner()
    {
        Rn.Camera();
        var platforms = LayerMask.NameToLayer("Platform");
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("PlayerAscend"), platforms);
        Rn.Particles("Smoke_puff");
        Rn.Particles("Insect_collect_ParticlesFX");
        var tile = Rn.Floor("Merle", 0).transform;
        foreach (var (x, y) in new[] { (-30f, -3.2f), (-22f, 0.5f), (-3f, -3.2f) })
            Rn.Box("Insect", tile, x, y, 0.6f, 0.6f, "Collectable", true).AddComponent<InsectMove>().Set("endValue", x + 0.5f).Set("duration", 1f);
        var platform = Rn.Box("Platform", tile, -12, -1, 3, 0.4f, "MoveablePlatform");
        platform.layer = platforms;
        platform.AddComponent<MoveablePlatform>().Set("endValue", -11f).Set("duration", 2f);
        Rn.Box("Fire", tile, 12, -3.1f, 0.8f, 0.8f, "Enemy", true);
        Rn.Floor("Merle", 1);

        var merle = Rn.Make("Merle", null, -4, -2.5f);
        merle.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var body = Rn.Make("Body", merle.transform);
        var mesh = new SpriteMesh().Set("m_Sprite", Sprite.Blank("merle", 100, 200));
        var marle = merle.AddComponent<MarleController>();
        marle.GetComponent<Rigidbody2D>().gravityScale = 5;
        marle.Set("_rigidbody2D", marle.GetComponent<Rigidbody2D>()).Set("_spriteRenderer", body.AddComponent<SpriteMeshInstance>().Set("m_SpriteMesh", mesh));
        marle._animator = Rn.Animator(merle, "Merle_idle", "Merle_run", "Merle_jump", "Merle_jump_inair", "Merle_hit", "Merle_burn");
        marle.idleAnimation = "Merle_idle"; marle.runAnimation = "Merle_run"; marle.burnAnimation = "Merle_burn";
        marle.jumpOuterAnimation = "Merle_jump"; marle.jumpInnerAnimation = "Merle_jump_inair"; marle.hitAnimation = "Merle_hit";

        Rn.Make("GameManager").AddComponent<MarleQuestGameManager>().Set("_tileLayout", Rn.Layout(QuestName.MERLE_QUEST))
            .Set("_levelCompletionTime", 12f).Set("_marleController", marle).Set("_parallaxManager", Rn.Parallax(1f)).insectCounter = 3;
        Rn.Hud<MarleGameUIController>("_insectCounter", "main").marleController = marle;
    }

    // Uga runs in the lower lane; Tap (the screen-wide button) flies her to the upper lane and back. The
    // level scrolls 3.5 units/s: bolts meet her after 1.4 s (lower lane), 4.9 s and 7.2 s (upper), 11.8 s
    // (lower); rocks after 4.1 s (lower) and 10.2 s (upper). 12 s and 3 bolts complete the level.
    static void UgaRunner()
    {
        Rn.Camera();
        Rn.Particles("Smoke_puff");
        Rn.Particles("Bolt_Collection_particles");
        var tile = Rn.Floor("Uga", 0).transform;
        foreach (var (x, upper) in new[] { (-31f, false), (-19f, true), (-11f, true), (5f, false) })
            Rn.Box("Bolt", tile, x, upper ? 0.22f : -4f, 0.6f, 0.6f, "Bolt", true);
        Rn.Box("Rock", tile, -21, -3.8f, 1, 1, "Enemy", true);
        Rn.Box("Rock", tile, 0, 0.22f, 1, 1, "Enemy", true);
        Rn.Floor("Uga", 1);

        var go = Rn.Make("Uga", null, -5, -3.57f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.5f);
        var uga = go.AddComponent<UgaController>();
        uga.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        uga.Set("_rigidbody2D", uga.GetComponent<Rigidbody2D>()).idleAnimation = "Uga_idle";
        uga._animator = Rn.Animator(go, "Uga_walk_animation", "Uga_Fly_up", "Uga_Fly_down", "Uga_hit", "Uga_idle");

        var manager = Rn.Make("GameManager").AddComponent<UgaQuestGameManager>().Set("_tileLayout", Rn.Layout(QuestName.UGA_QUEST))
            .Set("_parallaxManager", Rn.Parallax(1f)).Set("_levelCompletionTime", 12f).Set("_ugaController", uga);
        manager.totalBolt = 3;
        var ui = Rn.Hud<UgaGameUIController>("_boltCounter", "main");
        ui.ugaController = uga;
        Rn.Button("Tap", ui.transform, ui, "OnTapClicked");
    }

    // Paolo falls under gravity; a tap anywhere sends him up. Columns (a top and a bottom block around a
    // 4-unit gap) enter at x 10 and leave at x -12.
    static void PaoloFlyer()
    {
        Rn.Camera();
        Rn.Particles("Smoke_puff");
        for (int i = 0; i < 5; i++)
        {
            var column = Host.Prefab("Column " + i);
            column.AddComponent<Column>().Set("_leftRemovePosX", -12f);
            Rn.Box("Top", column.transform, 0, 2 + 3 + i * 0.2f, 1, 6);
            Rn.Box("Bottom", column.transform, 0, -2 - 3 - i * 0.2f, 1, 6);
            Host.RegisterAsset("Column " + i, column);
        }
        Rn.Make("Columns").AddComponent<PaoloQuestLayoutManager>().Set("_columnAddXPos", 10f);
        Rn.Box("Ground", null, 0, -5.5f, 20, 1, "Ground");

        var paolo = Rn.Box("Paolo", null, -4, 0, 1, 1).AddComponent<PaoloController>();
        paolo.Set("_rigidbody2D", paolo.GetComponent<Rigidbody2D>());
        Rn.Make("GameManager").AddComponent<PaoloQuestManager>().Set("_parallaxManager", Rn.Parallax(1f));
    }
}
