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

    // Small helpers of this file (Parallax serves Janet's runner in Story.cs too); the rest come from Story.cs (St,
    // ParallaxLayer) and Menu.cs (SceneLoaderObject).
    static class Rn
    {
        // A w x h units sprite with a box collider of its size, tagged.
        public static GameObject Box(string name, Transform parent, float x, float y, float w, float h, string tag = "Untagged", bool trigger = false)
        {
            var go = St.Sprite(name, parent, x, y, w, h);
            go.tag = tag;
            var box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            box.isTrigger = trigger;
            return go;
        }

        // A particle effect prefab at that path that removes itself after a second.
        public static void Particles(string path)
        {
            var fx = Host.Prefab(path);
            fx.AddComponent<ParticleSystem>();
            fx.AddComponent<DestroyGameObject>().destroyTimeInterval = 1f;
            Host.RegisterAsset(path, fx);
        }

        // Floor tile prefab "<quest>/floor_<index>": 80 units long, its ground's top at y -3.5.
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
            return St.Make("Layout").AddComponent<SceneLayoutManager>().Set("_currentQuestName", quest)
                .Set("_totalFloorTiles", 2).Set("_nextTileIndex", 0);
        }

        public static ParallaxManager Parallax()
        {
            var parallax = St.Make("Parallax").AddComponent<ParallaxManager>();
            parallax._childParallax = new[] { ParallaxLayer(parallax.transform, "Cloud", 3, 0.5f), ParallaxLayer(parallax.transform, "Bush", -2.5f, 2) };
            return parallax;
        }

        // The HUD both runners' UI controllers share: progress, a counter, pause, game-over and completion
        // panels, and buttons named as the player sees them.
        public static T Hud<T>(string counterField, string next) where T : GameInputController
        {
            var canvas = St.Canvas();
            var ui = canvas.gameObject.AddComponent<T>();
            St.RunnerPanels(canvas, ui);
            var done = St.Make("CompletePanel", canvas, active: false);
            done.AddComponent<Animation>().clip = new AnimationClip("ObjectivePanelCloseAnimation", 0.5f);
            St.Button("Next", done.transform, ui, "LoadNextScene");
            St.Button("Skip", canvas, ui, "SkipClick");
            St.Button("Jump", canvas, ui, "OnJumpBttnClick");
            var text = St.Make("Counter", canvas).AddComponent<Text>();
            text.text = "0";
            ui.Set("_progressSlider", St.Make("Progress", canvas).AddComponent<Slider>()).Set(counterField, text)
                .Set("_gameCompleteGo", done)
                .Set("_pauseBtn", St.Button("Pause", canvas, ui, "PlayPauseToggle", true)).Set("_NextSceneName", next);
            SceneLoaderObject();
            return ui;
        }
    }

    // Merle walks with the arrow keys, jumps with Jump or the up arrow, and scrolls the level by holding right
    // at her start x (-4), 3.5 units/s. Scrolled distance s puts a tile part at x = part + 31.11 - s: insects
    // are over her at s = 4.3 .. 5.9 (ground), 13.3 (in the air: jump) and 31.3 .. 32.9 (ground), the moving
    // platform at s = 21 .. 25; 12 s of scrolling (s = 42) with all 3 completes the level; the fire waits at 46.
    static void MerleRunner()
    {
        St.Camera();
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

        var merle = St.Make("Merle", null, -4, -2.5f);
        merle.AddComponent<BoxCollider2D>().size = new Vector2(1, 2);
        var body = St.Make("Body", merle.transform);
        var mesh = new SpriteMesh().Set("m_Sprite", Sprite.Blank("merle", 100, 200));
        var marle = merle.AddComponent<MarleController>();
        marle.GetComponent<Rigidbody2D>().gravityScale = 5;
        marle.Set("_rigidbody2D", marle.GetComponent<Rigidbody2D>()).Set("_spriteRenderer", body.AddComponent<SpriteMeshInstance>().Set("m_SpriteMesh", mesh));
        marle._animator = St.Animator(merle, "Merle_idle", "Merle_run", "Merle_jump", "Merle_jump_inair", "Merle_hit", "Merle_burn");
        marle.idleAnimation = "Merle_idle"; marle.runAnimation = "Merle_run"; marle.burnAnimation = "Merle_burn";
        marle.jumpOuterAnimation = "Merle_jump"; marle.jumpInnerAnimation = "Merle_jump_inair"; marle.hitAnimation = "Merle_hit";

        St.Make("GameManager").AddComponent<MarleQuestGameManager>().Set("_tileLayout", Rn.Layout(QuestName.MERLE_QUEST))
            .Set("_levelCompletionTime", 12f).Set("_marleController", marle).Set("_parallaxManager", Rn.Parallax()).insectCounter = 3;
        Rn.Hud<MarleGameUIController>("_insectCounter", "main").marleController = marle;
    }

    // Uga runs in the lower lane; Tap (the screen-wide button) flies her to the upper lane and back. The
    // level scrolls 3.5 units/s: bolts meet her after 1.2 s (lower lane), 4.7 s and 7 s (upper), 11.5 s
    // (lower); rocks after 4.2 s (lower) and 10.2 s (upper). 12 s and 3 bolts complete the level.
    static void UgaRunner()
    {
        St.Camera();
        Rn.Particles("Smoke_puff");
        Rn.Particles("Bolt_Collection_particles");
        var tile = Rn.Floor("Uga", 0).transform;
        foreach (var (x, upper) in new[] { (-31f, false), (-19f, true), (-11f, true), (5f, false) })
            Rn.Box("Bolt", tile, x, upper ? 0.22f : -4f, 0.6f, 0.6f, "Bolt", true);
        Rn.Box("Rock", tile, -21, -3.8f, 1, 1, "Enemy", true);
        Rn.Box("Rock", tile, 0, 0.22f, 1, 1, "Enemy", true);
        Rn.Floor("Uga", 1);

        var go = St.Make("Uga", null, -5, -3.57f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.5f);
        var uga = go.AddComponent<UgaController>();
        uga.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        uga.Set("_rigidbody2D", uga.GetComponent<Rigidbody2D>()).idleAnimation = "Uga_idle";
        uga._animator = St.Animator(go, "Uga_walk_animation", "Uga_Fly_up", "Uga_Fly_down", "Uga_hit", "Uga_idle");

        var manager = St.Make("GameManager").AddComponent<UgaQuestGameManager>().Set("_tileLayout", Rn.Layout(QuestName.UGA_QUEST))
            .Set("_parallaxManager", Rn.Parallax()).Set("_levelCompletionTime", 12f).Set("_ugaController", uga);
        manager.totalBolt = 3;
        var ui = Rn.Hud<UgaGameUIController>("_boltCounter", "main");
        ui.ugaController = uga;
        St.Button("Tap", ui.transform, ui, "OnTapClicked");
    }

    // Paolo falls under gravity; a tap anywhere sends him up. Columns (a top and a bottom block around a
    // gap of 4 to 5.6 units) enter at x 10 and leave at x -12.
    static void PaoloFlyer()
    {
        St.Camera();
        Rn.Particles("Smoke_puff");
        for (int i = 0; i < 5; i++)
        {
            var column = Host.Prefab("Column " + i);
            column.AddComponent<Column>().Set("_leftRemovePosX", -12f);
            Rn.Box("Top", column.transform, 0, 2 + 3 + i * 0.2f, 1, 6);
            Rn.Box("Bottom", column.transform, 0, -2 - 3 - i * 0.2f, 1, 6);
            Host.RegisterAsset("Column " + i, column);
        }
        St.Make("Columns").AddComponent<PaoloQuestLayoutManager>().Set("_columnAddXPos", 10f);
        Rn.Box("Ground", null, 0, -5.5f, 20, 1, "Ground");

        var paolo = Rn.Box("Paolo", null, -4, 0, 1, 1).AddComponent<PaoloController>();
        paolo.Set("_rigidbody2D", paolo.GetComponent<Rigidbody2D>());
        St.Make("GameManager").AddComponent<PaoloQuestManager>().Set("_parallaxManager", Rn.Parallax());
    }
}
