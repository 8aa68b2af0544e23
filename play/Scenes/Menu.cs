/*
 * Builds the main menu scene and registers the prefabs it loads by path: four intro sub-pages, the
 * menu page and the quest page. MainMenu creates a canvas with an IntroPage, gives it its overlay,
 * panel, header, page parent and prev/next buttons, adds the scene loader and other scene
 * services, and calls MenuAds last. The menu page wires its buttons, a settings modal and a
 * confirmed storage reset through persistent listeners. UI, Img, Btn and Rect are the shared
 * builders: RectTransform objects under a parent, tinted images, buttons with an optional
 * listener, and position plus size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The main menu: the intro pages, the menu and quest pages (prefabs under Resources/UI), the scene loader
// and the small helpers the menu uses.
public static partial class Scenes
{
    static partial void RegisterMenu()
    {
        Host.RegisterScene("main", MainMenu);
        // Each name becomes its own asset path, so "janet" is registered as "UI/janet_intro".
        foreach (var who in new[] { "janet", "merle", "paolo", "uga" })
            Host.RegisterAsset("UI/" + who + "_intro", IntroSubPagePrefab(who));
        Host.RegisterAsset("UI/Pages/MenuPage", MenuPagePrefab());
        Host.RegisterAsset("UI/Pages/QuestPage", QuestPagePrefab());
        Session.RegisterEditorAction("print-rect", () =>
        {
            // Only the RectTransformDebug components that exist when the action runs are flagged;
            // any created later keep their own print value.
            foreach (var debug in Object.FindObjectsOfType<RectTransformDebug>()) debug.print = true;
        });
    }

    // Cross-promotion, interstitials and analytics of the main menu, added in their own file.
    static partial void MenuAds(GameObject canvas);

    static void MainMenu()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);

        var intro = UI("IntroPage", canvas.transform).AddComponent<IntroPage>();
        var overlay = Img("Overlay", intro.transform, 0f);
        var panel = UI("Panel", intro.transform);
        // Rect sets the anchored position and size: the panel sits at (0, 610) and is 809 x 250.
        Rect(panel.transform, 0, 610, 809, 250);
        panel.AddComponent<RectTransformDebug>().rectTransform = (RectTransform)panel.transform;
        var header = Img("Header", panel.transform, 1f).transform;
        Rect(header, 0, 600, 809, 120);
        var pages = UI("Pages", panel.transform);
        // Prev and Next call the intro's OnPrevClick and OnNextClick and sit 150 units to either
        // side of the panel's centre.
        var prev = Btn("Prev", panel.transform, intro, "OnPrevClick");
        Rect(prev, -150, 0, 380, 150);
        var next = Btn("Next", panel.transform, intro, "OnNextClick");
        Rect(next, 150, 0, 380, 150);
        intro.Set("_overlay", overlay).Set("_panelTransform", panel.transform).Set("_headerTransform", header)
            .Set("_leftBtn", prev.transform).Set("_rightBtn", next.transform).Set("_pageParent", pages.transform);

        SceneLoaderObject();
        var back = new GameObject("BackButton").AddComponent<BackButtonDelegate>();
        back.customEvent = new UnityEngine.Events.UnityEvent(); // the serializer never leaves an event null
        new GameObject("Configuration").AddComponent<Configuration>().charToMicProximityThreshold = 2f;
        new GameObject("CompatibilityMigrater").AddComponent<CompatibilityMigrater>()
            .Set("androidKeysToSetTrue", new string[0]).Set("iOSKeysToSetTrue", new string[0]);
        // MenuAds runs after the canvas is complete and receives it as its argument.
        MenuAds(canvas);
    }

    // The loader the quest scenes go through (first instance persists; later copies remove themselves).
    // Every scene whose scripts call SceneLoader.LoadScene should add one, so it also works when started directly.
    internal static GameObject SceneLoaderObject()
    {
        var go = new GameObject("SceneLoader");
        var loader = Img("Loader", go.transform, 1f);
        loader.sprite = Sprite.Blank("loading_screen", 1920, 1080);
        var cube = new GameObject("LoaderCube");
        cube.transform.SetParent(go.transform);
        cube.AddComponent<SpriteRenderer>().sprite = Sprite.Blank("loader_cube", 128, 128);
        go.AddComponent<SceneLoader>().Set("_loaderParent", loader.gameObject).Set("_loaderCube", cube);
        return go;
    }

    static GameObject IntroSubPagePrefab(string who)
    {
        var page = Host.Prefab(who + "_intro");
        page.AddComponent<RectTransform>();
        var portrait = Img("Portrait", page.transform, 0f);
        portrait.sprite = Sprite.Blank(who + "_portrait", 400, 500);
        var story = UI("Story", page.transform).AddComponent<Text>();
        // Only the first letter is capitalised, so "janet" becomes "Janet's story"; the name must
        // not be empty.
        story.text = char.ToUpper(who[0]) + who.Substring(1) + "'s story";
        // The text starts fully transparent, like the portrait's alpha of 0; both are handed to
        // the sub-page as its fade elements.
        story.color = new Color(1, 1, 1, 0);
        page.AddComponent<IntroSubPage>().Set("_fadeElement", new Graphic[] { portrait, story });
        return page;
    }

    static GameObject MenuPagePrefab()
    {
        var page = Host.Prefab("MenuPage");
        page.AddComponent<RectTransform>();
        var menu = page.AddComponent<MenuPage>();
        var ui = page.AddComponent<MainUIcontroller>();
        var title = Img("Title", page.transform, 0f);
        title.sprite = Sprite.Blank("title", 900, 300);
        var play = Btn("Play", page.transform, menu, "OnPlayClicked");
        Rect(play, 0, -210, 300, 300);
        var settings = Btn("Settings", page.transform, menu, "OnSettingsClicked");
        Rect(settings, -150, 0, 150, 150);
        Btn("Puzzle", page.transform, ui, "OnPuzzleClick");
        // Into the town, through the navigator the town's own Exit uses to come back.
        Btn("Town", page.transform, page.AddComponent<SceneNavigator>().Set("sceneName", "Game"), "LoadNextScene");
        menu.Set("_playBtn", play.transform).Set("_settingsBtn", settings.transform).Set("_titleImage", title);

        // The settings modal: sound toggle, privacy link and a confirmed progress reset.
        var modal = UI("SettingsModal", page.transform).AddComponent<Modal>();
        // This adds a second listener to the settings button: Btn already attached
        // MenuPage.OnSettingsClicked, and this one also opens the modal.
        settings.onClick.AddPersistentListener(modal, "Open");
        // Passing a null target means Btn adds no listener, so the close button gets no onClick
        // handler here and is only stored on the modal.
        modal.closeButton = Btn("Close", modal.transform, null, null);
        var toggle = Btn("Sound", modal.transform, null, null).gameObject.AddComponent<Toggle>();
        toggle.GetComponent<Button>().onClick.AddPersistentListener(toggle, "ToggleState");
        toggle.OnImage = Img("SoundOn", toggle.transform, 1f);
        toggle.OffImage = Img("SoundOff", toggle.transform, 1f);
        var link = Btn("Privacy", modal.transform, null, null).gameObject.AddComponent<Hyperlink>();
        link.Set("url", "https://www.example.com/privacy").Set("androidURL", "https://www.example.com/privacy-android");
        link.GetComponent<Button>().onClick.AddPersistentListener(link, "Open");
        var confirm = UI("ResetConfirm", modal.transform).AddComponent<Overlay>();
        Btn("Reset", modal.transform, confirm, "Show");
        // A reset deletes just these three keys.
        var reset = confirm.gameObject.AddComponent<StorageReset>()
            .Set("keysToDelete", new List<string> { "FTUECompleted", "MusicIsOff", "SFXIsOff" });
        // Yes first runs ResetStorage, which Btn attached, and then Dismiss, which is added
        // afterwards; No only dismisses.
        Btn("Yes", confirm.transform, reset, "ResetStorage").onClick.AddPersistentListener(confirm, "Dismiss");
        Btn("No", confirm.transform, confirm, "Dismiss");
        return page;
    }

    static GameObject QuestPagePrefab()
    {
        var page = Host.Prefab("QuestPage");
        page.AddComponent<RectTransform>();
        var quests = page.AddComponent<QuestPage>();
        var overlay = Img("Overlay", page.transform, 0f);
        var header = UI("Header", page.transform).AddComponent<Text>();
        header.text = "Choose a quest";
        header.color = new Color(1, 1, 1, 0);
        var row = UI("Buttons", page.transform);
        row.AddComponent<AspectRatioScaler>().Set("thresholdAspectRatio", 2f).Set("scaleFactor", 0.85f);
        var buttons = new List<RectTransform>();
        foreach (var who in new[] { "Janet", "Merle", "Uga" })
        {
            // The argument is the button's index (0, 1, 2), which is passed to OnQuestClick.
            var button = Btn(who + "Quest", row.transform, quests, "OnQuestClick", buttons.Count);
            // x = (index - 1) * 500 spreads the three buttons to -500, 0 and 500 at y 820.
            Rect(button, (buttons.Count - 1) * 500, 820, 400, 600);
            buttons.Add((RectTransform)button.transform);
        }
        Btn("Back", page.transform, quests, "OnBackBttnClick");
        quests.Set("_headerText", header).Set("_overlay", overlay).Set("_questButtons", buttons.ToArray());
        return page;
    }

    static GameObject UI(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        // Passing false keeps the new object's local values instead of preserving its world
        // position under the new parent.
        go.transform.SetParent(parent, false);
        return go;
    }

    static Image Img(string name, Transform parent, float alpha)
    {
        var image = UI(name, parent).AddComponent<Image>();
        // The tint is white, so alpha alone controls visibility; an alpha of 0 makes the image
        // start invisible.
        image.color = new Color(1, 1, 1, alpha);
        return image;
    }

    static Button Btn(string name, Transform parent, Object target, string method, object argument = null)
    {
        var button = UI(name, parent).AddComponent<Button>();
        // A null target adds no listener, which callers use for buttons that other components wire
        // up.
        if (target != null) button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    static void Rect(Component c, float x, float y, float w, float h)
    {
        // The cast throws for a component without a RectTransform; objects created through UI
        // always have one.
        var rt = (RectTransform)c.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
    }
}
