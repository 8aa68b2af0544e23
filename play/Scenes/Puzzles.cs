using UnityEngine;
using UnityEngine.UI;

// The puzzle mini-games: hidden objects (janet_scene_2), the jigsaw (`puzzle`, and janet_scene_6 after Janet's
// ending) and the sliding puzzle.
public static partial class Scenes
{
    static partial void RegisterPuzzles()
    {
        Host.RegisterScene("janet_scene_2", HiddenObjects);
        Host.RegisterScene("puzzle", Jigsaw);
        Host.RegisterScene("janet_scene_6", Jigsaw);
        Host.RegisterScene("sliding_puzzle", SlidingPuzzle);
    }

    // Small helpers of this file; Make, Camera and Canvas come from Story.cs (St).
    static class Pz
    {
        // A sprite on the Tile layer with a box collider of the sprite's size (units).
        public static GameObject Tile(string name, Transform parent, float x, float y, float size)
        {
            var go = St.Make(name, parent, x, y);
            go.layer = LayerMask.NameToLayer("Tile");
            go.AddComponent<SpriteRenderer>().sprite = Sprite.Blank(name, (int)(size * 100), (int)(size * 100));
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            return go;
        }

        public static Button Button(string name, Transform parent, Object target, string method)
        {
            var button = St.Button(name, parent, target, method);
            button.gameObject.AddComponent<Image>();
            return button;
        }
    }

    // HiddenObjectGameManager draws 5 of the 10 objects (id 6 always among them); the UI lists them. Next
    // leads on in Janet's quest to the camera intro.
    static void HiddenObjects()
    {
        const string path = "HiddenObjects";
        St.Camera();
        var items = new HiddenObject[10];
        var ids = new int[10];
        var room = St.Make("Room").transform;
        for (int i = 0; i < items.Length; i++)
        {
            var tile = Pz.Tile("object_" + i, room, -6 + 3 * (i % 5), 1.5f - 3 * (i / 5), 1f);
            items[i] = tile.AddComponent<HiddenObject>().Set("_objectId", i);
            ids[i] = i;
            Host.RegisterAsset(path + "/objects/object_" + i, tile.GetComponent<SpriteRenderer>().sprite);
        }
        var hint = St.Make("HintEffect", null, 0, 0, false).AddComponent<ParticleSystem>();
        var found = St.Make("FoundEffect", null, 0, 0, false);
        St.Make("GameManager").AddComponent<HiddenObjectGameManager>().Set("_allTileItems", items)
            .Set("_allItemIds", ids).Set("_numObjectToFind", 5).Set("_hintEffect", hint).Set("_foundEffect", found);

        var listItem = Host.Prefab("HiddenObjectList");
        listItem.AddComponent<Image>();
        Host.RegisterAsset(path + "/HiddenObjectList", listItem);

        var canvas = St.Canvas();
        var ui = canvas.gameObject.AddComponent<HiddenObjectUIController>();
        var hintButton = Pz.Button("HintButton", canvas, ui, "OnShowHintClick");
        hintButton.interactable = false; // the first recharge enables it
        var mask = St.Make("HintMask", hintButton.transform).AddComponent<Image>();
        var panel = St.Make("ObjectivePanel", canvas, 0, 0, false);
        panel.AddComponent<Animation>().clip = new AnimationClip("ObjectivePanelCloseAnimation", 0.5f);
        Pz.Button("ObjectiveNextButton", panel.transform, ui, "Complete");
        ui.Set("_tileParent", St.Make("ObjectList", canvas).transform).Set("_objectPrefabPath", path)
            .Set("_nextBtn", Pz.Button("NextButton", canvas, ui, "OnNextClick")).Set("_hintBtn", hintButton)
            .Set("_hintBtnMask", mask).Set("_ObjectivePanel", panel).Set("_nextSceneName", "janet_scene_3");
        SceneLoaderObject();
    }

    // PuzzleGameManager scatters the six pieces of a 2x3 picture after 2 s; they snap back home.
    static void Jigsaw()
    {
        St.Camera();
        var board = St.Make("Board").transform;
        var tiles = new PuzzleObject[6];
        for (int i = 0; i < tiles.Length; i++)
        {
            var tile = Pz.Tile("piece_" + i, board, i < 3 ? -0.6f : 0.6f, 1.2f - 1.2f * (i % 3), 1.2f);
            tile.GetComponent<SpriteRenderer>().sortingOrder = 5;
            tile.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            tiles[i] = tile.AddComponent<PuzzleObject>().Set("_objectId", i);
        }
        // The finished picture: faded in when all pieces are home, and blinked by the hint button.
        var picture = St.Make("HintPanel", null, 0, 0, false).AddComponent<SpriteRenderer>();
        picture.sprite = Sprite.Blank("picture", 240, 360);
        picture.color = new Color(1, 1, 1, 0);
        var ending = St.Make("QuestEnding", null, 0, 0, false);

        var canvas = St.Canvas();
        var dialog = St.Make("Dialog", canvas);
        var talk = dialog.AddComponent<SimpleDialogUIController>();
        var end = dialog.AddComponent<GameEndingUIController>();
        var dialogPanel = St.Make("DialogPanel", canvas, 0, 0, false);
        talk.Set("_dialogPanel", dialogPanel).Set("_nextButton", Pz.Button("NextButton", dialogPanel.transform, talk, "OnNextClick"))
            .Set("_dialogText", St.Make("DialogText", dialogPanel.transform).AddComponent<Text>())
            .Set("_dialog", "Well done! The picture is whole again.").Set("_sceneToLoad", "main");
        end._hintBtn = Pz.Button("HintButton", canvas, end, "HintButtonClicked");
        end.Set("_hintGo", picture.gameObject).Set("_endingGo", ending)
            .Set("_hintBtnMask", St.Make("HintMask", end._hintBtn.transform).AddComponent<Image>());

        var manager = St.Make("GameManager").AddComponent<PuzzleGameManager>();
        manager.eventSystem = St.Make("EventSystem");
        manager.Set("_puzzleTiles", tiles).Set("_dialogUiController", talk).Set("_questEndingGo", ending)
            .Set("_hintPanel", picture.gameObject);
        SceneLoaderObject();
    }

    // PuzzleSolver lays out a 4x4 grid of numbered tiles with one gap and shuffles it.
    static void SlidingPuzzle()
    {
        St.Camera();
        var prefab = Host.Prefab("Tile");
        prefab.layer = LayerMask.NameToLayer("Tile");
        prefab.AddComponent<BoxCollider2D>().size = new Vector2(1.33f, 1.33f);
        prefab.AddComponent<PuzzleTile>().Set("_bg", prefab.AddComponent<SpriteRenderer>());
        var sprites = new Sprite[15];
        for (int i = 0; i < sprites.Length; i++) sprites[i] = Sprite.Blank("tile_" + i, 133, 133);
        St.Make("SlidingPuzzle").AddComponent<PuzzleSolver>().Set("_bgSpriteList", sprites).Set("_tilePrefab", prefab);
    }
}
