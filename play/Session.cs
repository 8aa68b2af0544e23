using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

// Does the host's part: reads one command a line and turns it into frames and input for the engine stand-in.
public class Session
{
    /// <summary>
    /// Set by `quit`, or after any command once `Host` reports a quit request.
    /// </summary>
    public bool Quit { get; private set; }
    readonly TextWriter output;

    /// <summary>
    /// Static, so actions registered by scene builders outlive any one `Session`; registering a
    /// name again replaces its earlier action.
    /// </summary>
    static readonly Dictionary<string, Action<string[]>> editorActions = new Dictionary<string, Action<string[]>>();

    // Editor-only actions (run with Application.isEditor true), registered by the scene builders.
    public static void RegisterEditorAction(string name, Action action)
    {
        // Wraps the parameterless action so both overloads share one table; any words after the
        // action's name are dropped.
        editorActions[name] = _ => action();
    }

    // An action that reads the command's remaining words as its arguments.
    public static void RegisterEditorAction(string name, Action<string[]> action)
    {
        editorActions[name] = action;
    }

    public Session(TextWriter output)
    {
        this.output = output;
        Host.Output = output;
        // Makes relative paths resolve below the play root.
        Directory.SetCurrentDirectory(PlayRoot());
        Scenes.RegisterAll();
        // The events and handlers are static, so removing before adding keeps a second `Session`
        // from reporting each event twice.
        Host.SceneLoadRequested -= ReportRequest;
        Host.SceneLoadRequested += ReportRequest;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= ReportLoaded;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += ReportLoaded;
    }

    static void ReportRequest(string scene) { Host.Output.WriteLine("[host] scene '" + scene + "' requested"); }

    static void ReportLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        // Formatted with the invariant culture, so 1.5 s prints as "1.50 s" in any locale.
        Host.Output.WriteLine("[host] scene '" + scene.name + "' loaded at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s");
    }

    // The play/ folder: Assets/Resources is read from, and written to, below it.
    public static string PlayRoot()
    {
        // Read from an `AssemblyMetadata` attribute keyed "PlayRoot"; `First` throws if none
        // exists, and `Run` does not catch that.
        return typeof(Session).Assembly.GetCustomAttributes<System.Reflection.AssemblyMetadataAttribute>()
            .First(m => m.Key == "PlayRoot").Value;
    }

    public void Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // A first word starting with `#` marks the line as a comment in a command script.
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        try
        {
            Execute(words[0], words.Skip(1).ToArray());
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            output.WriteLine("? " + line + "  (" + e.Message + "; 'help' lists the commands)");
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same everywhere; bad text throws `FormatException`,
    /// which `Run` reports.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    void Execute(string command, string[] a)
    {
        switch (command)
        {
            case "wait": Host.Step(F(a[0])); break;
            case "tap": Tap(new Vector2(F(a[0]), F(a[1]))); break;
            // With no fifth word, the drag takes 0.5 s.
            case "drag": Drag(new Vector2(F(a[0]), F(a[1])), new Vector2(F(a[2]), F(a[3])), a.Length > 4 ? F(a[4]) : 0.5f); break;
            case "click": Click(string.Join(" ", a)); break;
            case "key":
                // Case-insensitive, so "space" gives `KeyCode.Space`.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), a[0], true);
                Host.KeyDown(key);
                // The key is held for the given seconds (0.1 by default), then released and one
                // more frame is run so the release is seen.
                Host.Step(a.Length > 1 ? F(a[1]) : 0.1f);
                Host.KeyUp(key);
                Host.Frame();
                break;
            case "show": Show(a.Length > 0 ? string.Join(" ", a) : null); break;
            // One frame lets the load request be processed before the next command.
            case "load": Host.LoadScene(a[0]); Host.Frame(); break;
            case "pause": Host.SendToAll("OnApplicationPause", true); break;
            case "resume": Host.SendToAll("OnApplicationPause", false); break;
            // `PlayerPrefs` are written after the quit handlers run, so what they stored reaches
            // disk.
            case "quit": Host.SendToAll("OnApplicationQuit", null); PlayerPrefs.Save(); Quit = true; break;
            case "editor":
                // An unknown name lists the registered actions in the error.
                if (!editorActions.TryGetValue(a[0], out var action)) throw new ArgumentException("no editor action " + a[0] + " (" + string.Join(", ", editorActions.Keys) + ")");
                // `finally` clears the flag even when the action throws, so later commands never
                // run as editor.
                Host.IsEditor = true;
                // The editor logs what an editor action throws, as the engine loop does for scripts.
                try { action(a.Skip(1).ToArray()); } catch (Exception e) { Debug.LogException(e); } finally { Host.IsEditor = false; }
                break;
            case "help":
                output.WriteLine("wait <s> | tap <x> <y> | drag <x1> <y1> <x2> <y2> [s] | click <object> | key <KeyCode> [s] | show [object] | load <scene> | pause | resume | quit | editor <action> [words]");
                break;
            default: throw new ArgumentException("unknown command");
        }
        // Lets a quit requested from inside the game end the session as the `quit` command does.
        if (Host.QuitRequested) Quit = true;
    }

    static Vector2 ToScreen(Vector2 world)
    {
        // Thrown as `ArgumentException` so `Run` reports it as a bad command.
        if (Camera.main == null) throw new ArgumentException("this scene has no camera to point through");
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>
    /// Press, 0.05 s, release, 0.05 s: a tap costs 0.1 s of game time.
    /// </summary>
    void Tap(Vector2 world)
    {
        Host.PointerDown(ToScreen(world));
        Host.Step(0.05f);
        Host.PointerUp();
        Host.Step(0.05f);
    }

    void Drag(Vector2 from, Vector2 to, float seconds)
    {
        // The finger moves on the screen: both ends are taken where the camera is at the press.
        Vector2 a = ToScreen(from), b = ToScreen(to);
        Host.PointerDown(a);
        Host.Step(0.1f);
        // One move per 1/60 s, at least one: 0.5 s gives 30 moves at a/30 steps, the last landing
        // exactly on b; 0 s jumps straight to b.
        int frames = Math.Max(1, (int)(seconds * 60));
        for (int i = 1; i <= frames; i++)
        {
            Host.PointerMove(Vector2.Lerp(a, b, (float)i / frames));
            Host.Frame();
        }
        // A 0.1 s rest at the end, so the release comes with the finger still.
        Host.Step(0.1f);
        Host.PointerUp();
        Host.Step(0.05f);
    }

    // The first active object of that name, searched depth first from the scene's roots; failing that, the first
    // copy of one made by Instantiate ("<name>(Clone)"), such as the town's objects rebuilt from the saved game.
    public static GameObject FindObject(string name)
    {
        // Every root is searched for the exact name before any clone, so an original wins over a
        // copy.
        foreach (var wanted in new[] { name, name + "(Clone)" })
            foreach (var root in Host.Roots())
            {
                var found = Find(root.transform, wanted);
                if (found != null) return found;
            }
        return null;
    }

    static GameObject Find(Transform t, string name)
    {
        // An inactive object hides its whole subtree from the search.
        if (!t.gameObject.activeSelf) return null;
        if (t.gameObject.name == name) return t.gameObject;
        for (int i = 0; i < t.childCount; i++)
        {
            var found = Find(t.GetChild(i), name);
            if (found != null) return found;
        }
        return null;
    }

    void Click(string name)
    {
        // A missing object and an object without a `Button` give the same error.
        var button = FindObject(name)?.GetComponent<Button>();
        if (button == null) throw new ArgumentException("no active button '" + name + "'");
        // `Press` returning false is only reported, with no frame stepped.
        if (!button.Press()) { output.WriteLine("[host] '" + name + "' is not interactable"); return; }
        Host.Frame();
    }

    void Show(string name)
    {
        foreach (var root in Host.Roots())
        {
            // Roots whose names start with "[" are skipped.
            if (!root.activeSelf || root.name.StartsWith("[")) continue; // the stand-ins' hidden runners
            ShowTree(root.transform, 0, name);
        }
    }

    void ShowTree(Transform t, int depth, string only)
    {
        var go = t.gameObject;
        if (!go.activeSelf) return;
        // A clone matches too, so `show Hat` finds a rebuilt "Hat(Clone)".
        bool match = only != null && (go.name == only || go.name == only + "(Clone)");   // a copy too, as FindObject
        if (only == null || match)
        {
            var sb = new StringBuilder();
            sb.Append(new string(' ', depth * 2)).Append(go.name)
              .Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", t.position.x, t.position.y));
            Describe(go, sb);
            output.WriteLine(sb.ToString());
        }
        for (int i = 0; i < t.childCount; i++)
        {
            // While filtering, depth stays 0, so a match prints flush left. Once a node matches,
            // its children also get depth 0 and the filter is dropped, so its whole subtree
            // prints, indented from there.
            ShowTree(t.GetChild(i), only == null ? depth + 1 : 0, match ? null : only);
        }
    }

    static void Describe(GameObject go, StringBuilder sb)
    {
        // Angles within 0.05 of 0 or 360 count as unrotated, so 359.98 prints nothing.
        var turn = go.transform.localEulerAngles.z;
        if (Math.Abs(turn) > 0.05f && Math.Abs(turn - 360f) > 0.05f) sb.Append(" rot=").Append(turn.ToString("0.#", CultureInfo.InvariantCulture));
        var scale = go.transform.localScale;
        if (scale.x != 1f || scale.y != 1f) sb.Append(string.Format(CultureInfo.InvariantCulture, " scale=({0:0.##}, {1:0.##})", scale.x, scale.y));
        var text = go.GetComponent<Text>();
        if (text != null) sb.Append(" text=\"").Append(text.text).Append('"');
        var renderer = go.GetComponent<SpriteRenderer>();
        if (renderer != null && renderer.sprite != null) sb.Append(" sprite=").Append(renderer.sprite.name);
        if (renderer != null && !renderer.color.Equals(Color.white)) sb.Append(" color=").Append(renderer.color);
        var mesh = go.GetComponent<Anima2D.SpriteMeshInstance>();
        if (mesh != null && mesh.spriteMesh != null) sb.Append(" mesh=").Append(mesh.spriteMesh.name);
        // The sorting layer is taken from the `SpriteRenderer`, else the sprite mesh, else
        // "Default"/0, and is printed only when it differs from that.
        var (layer, order) = renderer != null ? (renderer.sortingLayerName, renderer.sortingOrder) : mesh != null ? (mesh.sortingLayerName, mesh.sortingOrder) : ("Default", 0);
        if (layer != "Default" || order != 0) sb.Append(" sorting=").Append(layer).Append('/').Append(order);
        var image = go.GetComponent<Image>();
        if (image != null && image.sprite != null) sb.Append(" image=").Append(image.sprite.name);
        if (image != null && !image.color.Equals(Color.white)) sb.Append(" color=").Append(image.color);
        if (image != null && image.fillAmount < 1f) sb.Append(" fill=").Append(image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
        var animator = go.GetComponent<Animator>();
        if (animator != null && animator.CurrentStateName != null) sb.Append(" state=").Append(animator.CurrentStateName);
        var button = go.GetComponent<Button>();
        if (button != null) sb.Append(button.interactable ? " [button]" : " [button, off]");
        var slider = go.GetComponent<Slider>();
        if (slider != null) sb.Append(" value=").Append(slider.value.ToString("0.##", CultureInfo.InvariantCulture));
        var source = go.GetComponent<AudioSource>();
        // Only sources that are playing a clip are listed.
        if (source != null && source.isPlaying && source.clip != null) sb.Append(" playing=").Append(source.clip.name);
    }
}
