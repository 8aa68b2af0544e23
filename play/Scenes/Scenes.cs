using UnityEngine;

// Unity's scene and prefab data, written as code: each builder creates the scene's objects and sets their
// serialized fields as the editor would.
public static partial class Scenes
{
    public static void RegisterAll()
    {
        Host.RegisterScene("Splash", Splash);
        RegisterTown();
        RegisterMenu();
        RegisterStory();
        RegisterRunners();
        RegisterPuzzles();
        RegisterEditorTools();
    }

    // Each group of scenes registers itself in its own file.
    static partial void RegisterTown();
    static partial void RegisterMenu();
    static partial void RegisterStory();
    static partial void RegisterRunners();
    static partial void RegisterPuzzles();
    static partial void RegisterEditorTools();

    static void Splash()
    {
        var splash = new GameObject("Splash");
        var navigator = splash.AddComponent<SceneNavigator>().Set("sceneName", "main");
        splash.AddComponent<global::Splash>().Set("sceneNavigator", navigator);
    }
}
