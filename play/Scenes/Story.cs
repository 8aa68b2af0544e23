/*
 * Builds the story scenes as code and registers each builder with Host under its scene name, along
 * with a 200 x 200 blank avatar sprite for each of the four characters. The three quest dialogs
 * share StoryDialog, and the two camera intros share JanetIntro with a different hero and next
 * scene. Each builder creates a camera, sprites and a canvas, then wires controllers to them
 * through Set, mirroring the fields the editor would serialize. The nested St helpers make these
 * objects, animators, persistent button listeners and the shared runner and dialog panels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The story scenes: the quests' opening dialogs (janet_scene_1, merle_scene_1, Uga_scene_1), the camera
// intros before Janet's and Merle's runners (janet_scene_3, merle_scene_3), Janet's runner (janet_scene_4)
// and its ending (janet_scene_5). The camera is
// the default 10 units high, x -8.89 .. 8.89.
public static partial class Scenes
{
    static partial void RegisterStory()
    {
        // Arguments run scene, dialog type, hero, friend, next scene, objective; the scene name
        // also picks the dialog file and becomes the replay scene.
        Host.RegisterScene("janet_scene_1", () => StoryDialog("janet_scene_1", QuestDialogType.JANET_DIALOG, "Janet", "Paolo", "janet_scene_2",
            "Find the lost pieces of the map"));
        Host.RegisterScene("merle_scene_1", () => StoryDialog("merle_scene_1", QuestDialogType.MERLE_DIALOG, "Merle", "Janet", "merle_scene_3",
            "Catch the insects in the forest"));
        Host.RegisterScene("Uga_scene_1", () => StoryDialog("Uga_scene_1", QuestDialogType.UGA_DIALOG, "Uga", "Merle", "Uga_scene_2",
            "Collect the bolts for the machine"));
        Host.RegisterScene("janet_scene_3", () => JanetIntro("Janet", "janet_scene_4"));
        // Merle's intro reuses JanetIntro, so only the hero sprite name, the line's name and the
        // loaded scene differ.
        Host.RegisterScene("merle_scene_3", () => JanetIntro("Merle", "merle_scene_4"));
        Host.RegisterScene("janet_scene_4", JanetRunner);
        Host.RegisterScene("janet_scene_5", JanetEnding);
        // Each avatar is registered under UI/Images/<name>, e.g. UI/Images/Uga.
        foreach (var who in new[] { "Janet", "Paolo", "Merle", "Uga" })
            Host.RegisterAsset("UI/Images/" + who, Sprite.Blank(who + "_avatar", 200, 200));
    }

    // Small helpers of this file, kept apart from the other groups' helpers.
    static class St
    {
        /// <summary>
        /// SetParent with worldPositionStays false makes (x, y) local to the parent; with no parent
        /// it is a world position on the z 0 plane.
        /// </summary>
        public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            go.SetActive(active);
            return go;
        }

        public static GameObject Camera()
        {
            var cam = Make("Main Camera");
            // Every sprite here sits at z 0, so the camera is 10 units in front of them; the
            // MainCamera tag lets Camera.main find it.
            cam.transform.position = new Vector3(0, 0, -10);
            cam.tag = "MainCamera";
            cam.AddComponent<UnityEngine.Camera>();
            return cam;
        }

        public static GameObject Sprite(string name, Transform parent, float x, float y, float w, float h, bool active = true)
        {
            var go = Make(name, parent, x, y, active);
            // Sprite pixels are units times 100, truncated: a 1.5 x 3 hero gives 150 x 300, the
            // 17.8 x 10 background 1780 x 1000.
            go.AddComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Blank(name, (int)(w * 100), (int)(h * 100));
            return go;
        }

        public static Animator Animator(GameObject go, params string[] states)
        {
            // The controller is named after the object and gets one state per name, in the order
            // given.
            var controller = new AnimatorController(go.name);
            foreach (var s in states) controller.State(s);
            var animator = go.AddComponent<UnityEngine.Animator>();
            animator.runtimeAnimatorController = controller;
            return animator;
        }

        public static Button Button(string name, Transform parent, Object target, string method, object argument = null)
        {
            var button = Make(name, parent).AddComponent<Button>();
            // The listener is persistent, like one set in the inspector; argument is passed to
            // method, e.g. false for Resume and true for Pause to PlayPauseToggle.
            button.onClick.AddPersistentListener(target, method, argument);
            return button;
        }

        public static Transform Canvas()
        {
            var canvas = Make("Canvas");
            canvas.AddComponent<Canvas>();
            return canvas.transform;
        }

        // A runner's Overlay, hidden on Resume, with its pause panel (Resume) and game-over panel, each with
        // Replay and Back; sets the UI controller's _overlayGo, _pauseGo and _gameoverGo.
        public static void RunnerPanels(Transform canvas, MonoBehaviour ui)
        {
            // The panels start inactive inside an inactive overlay, so a panel shows only once
            // both it and Overlay are activated.
            var overlay = Make("Overlay", canvas, active: false);
            var pause = Make("PausePanel", overlay.transform, active: false);
            var over = Make("GameOverPanel", overlay.transform, active: false);
            Button("Resume", pause.transform, ui, "PlayPauseToggle", false);
            foreach (var panel in new[] { pause, over })
            {
                Button("Replay", panel.transform, ui, "ReplayClick");
                Button("Back", panel.transform, ui, "BackClick");
            }
            ui.Set("_overlayGo", overlay).Set("_pauseGo", pause).Set("_gameoverGo", over);
        }

        // A panel with a typed line and its Next button (SimpleDialogUIController, shown at start).
        public static SimpleDialogUIController SimpleDialog(Transform canvas, string line, string scene, bool buttonAfterText)
        {
            // The controller sits on its own object and the panel starts hidden; the Next button
            // calls back into this same controller.
            var ui = Make("DialogUI", canvas).AddComponent<SimpleDialogUIController>();
            var panel = Make("DialogPanel", canvas, active: false);
            return ui.Set("_autoPlay", true).Set("_dialogPanel", panel).Set("_dialogText", Make("DialogText", panel.transform).AddComponent<Text>())
                .Set("_nextButton", Button("Next", panel.transform, ui, "OnNextClick")).Set("_dialog", line)
                .Set("_activeButtonAfterText", buttonAfterText).Set("_sceneToLoad", scene);
        }
    }

    // The hero waits 2 s, walks in from x -12 to -4 in 8 s, and Next works from then on; the lines are
    // Resources/Dialogs/<scene>.json. After the last line the objective panel's Next loads the next scene.
    static void StoryDialog(string scene, QuestDialogType type, string hero, string friend, string next, string objective)
    {
        St.Camera();
        SceneLoaderObject();
        St.Sprite("Background", null, 0, 0, 17.8f, 10);
        // The hero starts at x -12, beyond the camera's left edge at -8.89, matching fromPos below
        // so the walk-in begins off screen.
        var first = St.Sprite(hero, null, -12, -2, 1.5f, 3);
        St.Animator(first, hero + "_Idle", hero + "_Walk", hero + "_Talk", hero + "_Listen");
        var second = St.Sprite(friend, null, 4, -2, 1.5f, 3);
        St.Animator(second, friend + "_Idle", friend + "_Wave", friend + "_Talk", friend + "_Listen");

        var canvas = St.Canvas();
        var ui = canvas.gameObject.AddComponent<DialogExchangeUIController>();
        var panel = St.Make("DialogPanel", canvas, active: false);
        var avatar = St.Make("Avatar", panel.transform).AddComponent<Image>();
        var line = St.Make("DialogText", panel.transform).AddComponent<Text>();
        var nextLine = St.Button("Next", panel.transform, ui, "OnNextClick");
        var goal = St.Make("ObjectivePanel", canvas, active: false);
        // The objective panel's close animation is a 0.5 s clip with that name.
        goal.AddComponent<Animation>().clip = new AnimationClip("ObjectivePanelCloseAnimation", 0.5f);
        St.Make("ObjectiveText", goal.transform).AddComponent<Text>().text = objective;
        // This Next calls the controller's Next, separate from the dialog panel's OnNextClick that
        // advances lines.
        St.Button("Next", goal.transform, ui, "Next");
        ui.Set("_dialogPanel", panel).Set("_objectivePanel", goal).Set("_dialogBox", line).Set("_avatarIconHolder", avatar)
            .Set("nextSceneName", next).Set("replaySceneName", scene);

        // The hero walks on entry and then idles while the friend waves; nextButton is a plain
        // field, so it is assigned at the end of the Set chain.
        St.Make("DialogManager").AddComponent<DialogExchangeManager>().Set("_type", type).Set("_dialogPath", "Dialogs/" + scene)
            .Set("_firstPerson", first).Set("_secondPerson", second).Set("_entry_Animation_name", hero + "_Walk")
            .Set("_1stPerson_animation_name", hero + "_Idle").Set("_2ndPerson_animation_name", friend + "_Wave")
            .Set("_1stPerson_idle_animation_name", hero + "_Idle").Set("_2ndPerson_idle_animation_name", friend + "_Idle")
            .Set("fromPos", new Vector3(-12, -2, 0)).Set("toPos", new Vector3(-4, -2, 0)).nextButton = nextLine;
    }

    // The camera pans over the valley, zooms in on the hero, then Next (loading the runner) can be clicked.
    static void JanetIntro(string hero, string next)
    {
        var cam = St.Camera();
        // The camera's own MeshFilter, with a renderer so it draws, is handed to CameraBobbing as
        // _meshFilter.
        var mask = cam.AddComponent<MeshFilter>();
        cam.AddComponent<MeshRenderer>();
        SceneLoaderObject();
        St.Sprite("Valley", null, 0, 0, 30, 16);
        St.Sprite(hero, null, 0, -2, 1.5f, 3);
        // The dialog is built before CameraBobbing so the camera can hold it; false keeps Next off
        // while the text types.
        var dialog = St.SimpleDialog(St.Canvas(), "The river is far away. Run, " + hero + "!", next, false);
        // The camera looks at these points in order: left (-6, 2), right (6, -1), then the centre
        // (0, -1).
        cam.AddComponent<CameraBobbing>().Set("_meshFilter", mask).Set("_dialogUIController", dialog)
            .Set("_lookPositions", new[] { new Vector2(-6, 2), new Vector2(6, -1), new Vector2(0, -1) });
    }

    // Janet (x -5) runs on floor tiles scrolling left at 3.5 units/s times the speed. The start tile's enemy
    // reaches her at about 19.4 s (tap about 0.3 s before to jump it); the level ends at 25 s. Later tiles
    // carry an enemy at their centre.
    static void JanetRunner()
    {
        St.Camera();
        var puff = Host.Prefab("Smoke_puff");
        puff.AddComponent<ParticleSystem>();
        // Each smoke puff removes itself 0.5 s after it appears.
        puff.AddComponent<DestroyGameObject>().destroyTimeInterval = 0.5f;
        Host.RegisterAsset("Smoke_puff", puff);
        // Three tile prefabs, floor_0 to floor_2, each with an 80-unit-wide ground at local y -4
        // and one trigger enemy at local y -3.
        for (int i = 0; i < 3; i++)
        {
            var tile = Host.Prefab("floor_" + i).transform;
            var ground = St.Make("Ground", tile, 0, -4);
            ground.tag = "Ground";
            ground.AddComponent<BoxCollider2D>().size = new Vector2(80, 1);
            // Tiles 0 and 1 carry their enemy at local x 0; tile 2 carries it 34 units to the
            // right.
            var enemy = St.Sprite("Enemy", tile, i == 2 ? 34 : 0, -3, 1, 1);
            enemy.tag = "Enemy";
            enemy.AddComponent<BoxCollider2D>().isTrigger = true;
            Host.RegisterAsset("Janet/floor_" + i, tile.gameObject);
        }
        var layout = St.Make("Layout").AddComponent<SceneLayoutManager>();
        var manager = St.Make("GameManager").AddComponent<JanetQuestGameManager>()
            .Set("_tileLayout", layout).Set("_parallaxManager", Rn.Parallax()).Set("_levelCompletionTime", 25f);

        var janet = St.Sprite("Janet", null, -5, -2, 1, 1.5f);
        janet.AddComponent<BoxCollider2D>().size = new Vector2(1, 1.5f);
        var runner = janet.AddComponent<JanetController>();
        // No Rigidbody2D is added in this method; the body is read from Janet after
        // JanetController is attached, then gets gravity scale 4.
        var body = janet.GetComponent<Rigidbody2D>();
        body.gravityScale = 4;
        // Set returns the controller, so Manager is assigned as a property on the same object.
        runner.Set("_rigidbody2D", body).Manager = manager.gameObject;
        runner._animator = St.Animator(janet, "Janet_Run_animation", "Janet_jump_animation", "Janet_jump_InairLoop", "Janet_hit");
        ((AnimatorController)runner._animator.runtimeAnimatorController).Parameter("animMultiplyer", AnimatorControllerParameterType.Float);

        var canvas = St.Canvas();
        var ui = canvas.gameObject.AddComponent<JanetGameUIController>();
        St.RunnerPanels(canvas, ui);
        // Skip sits on the canvas itself, outside the overlay, so it stays visible while the
        // panels are hidden.
        St.Button("Skip", canvas, ui, "SkipClick");
        ui.Set("_progressSlider", St.Make("Progress", canvas).AddComponent<Slider>())
            .Set("_pauseBtn", St.Button("Pause", canvas, ui, "PlayPauseToggle", true));
        SceneLoaderObject();
    }

    // A parallax layer: items w units wide every 8 to 12 units at height y, two of them on screen at start.
    static SpriteParallax ParallaxLayer(Transform parent, string name, float y, float speed)
    {
        var layer = St.Make(name + "Layer", parent);
        var prefab = Host.Prefab(name);
        prefab.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(name, 300, 150);
        prefab.AddComponent<ParallaxItem>();
        var items = new List<ParallaxItem>();
        foreach (var x in new[] { -4f, 6f })
            items.Add(St.Sprite(name, layer.transform, x, y, 3, 1.5f).AddComponent<ParallaxItem>());
        return layer.AddComponent<SpriteParallax>().Set("_parallaxPrefab", new[] { prefab }).Set("_parallaxItems", items)
            .Set("_minDistance", 8f).Set("_maxDistance", 12f).Set("_yPos", y).Set("_parallaxSpeed", speed);
    }

    // Janet reached the hill: Next fades the background, shows the ladder, and Janet walks and climbs;
    // then the end popup (replay, back, and a hint that blinks).
    static void JanetEnding()
    {
        St.Camera();
        SceneLoaderObject();
        var background = St.Sprite("Background", null, 0, 0, 17.8f, 10).GetComponent<SpriteRenderer>();
        // The background starts dimmed to 0.4, 0.4, 0.5.
        background.color = new Color(0.4f, 0.4f, 0.5f, 1);
        var friends = St.Sprite("Friends", null, -2, -3, 3, 2);
        // The ladder and Janet start inactive, to be shown later by JanetQuestEnding.
        var ladder = St.Sprite("Ladder", null, 2, 0, 1, 8, false);
        var janet = St.Sprite("Janet", null, -6, -3.16f, 1, 1.5f, false);
        St.Animator(janet, "Janet_Idle_animation", "Janet_Walking", "Janet_ladder_climming");
        var hint = St.Sprite("HintArrow", null, 2.48f, 3.5f, 2, 1, false);
        // The hint arrow starts with alpha 0, invisible even when activated.
        hint.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

        var canvas = St.Canvas();
        // The empty scene name and true (Next shown after the text) make this a plain opening
        // line; SimpleDialog names its panel DialogPanel under the canvas.
        St.SimpleDialog(canvas, "Look, the ladder to the tree house!", "", true);
        var end = St.Make("EndUI", canvas).AddComponent<GameEndingUIController>();
        var popup = St.Make("EndPopup", canvas, active: false);
        St.Button("Replay", popup.transform, end, "OnReplay");
        St.Button("Back", popup.transform, end, "OnBack");
        // _hintBtn is assigned first because the next line parents the hint mask under its
        // transform.
        end._hintBtn = St.Button("Hint", popup.transform, end, "HintButtonClicked");
        end.Set("_endingGo", popup).Set("_hintGo", hint).Set("_hintBtnMask", St.Make("HintMask", end._hintBtn.transform).AddComponent<Image>());

        // canvas.Find only finds DialogPanel because SimpleDialog ran above; the friends sprite
        // fills the _managerGo field.
        St.Make("Ending").AddComponent<JanetQuestEnding>().Set("_background", background).Set("_managerGo", friends)
            .Set("_ladderGo", ladder).Set("_dialogPanelGo", canvas.Find("DialogPanel").gameObject).Set("_janetGo", janet)
            .Set("_endingUIController", end);
    }
}
