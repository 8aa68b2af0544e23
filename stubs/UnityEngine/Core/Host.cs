// The driver that plays Unity's part for play/ and tests/: scenes, assets, prefabs, frames and input (engine stub; see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static bool IsEditor { get; set; }
        public static TextWriter Output { get; set; } = Console.Out;
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static bool QuitRequested { get; set; }
        public static string ActiveScene => Engine.activeScene;

        // Raised when a script asks for a scene (the load itself happens at the end of that frame).
        public static event Action<string> SceneLoadRequested;
        internal static void RaiseLoadRequested(string name) => SceneLoadRequested?.Invoke(name);

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
        public static void RegisterAsset(string path, Object asset) => Engine.assets[path] = asset;

        // A prefab asset: outside the scene, no messages, survives loads. Children parented to it become assets too.
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            Engine.MakeAsset(go);
            return go;
        }

        // Loads now: destroys the non-persistent objects, runs the builder (Awake/OnEnable deferred until
        // it returns), then raises SceneManager.sceneLoaded.
        public static void LoadScene(string name) => Engine.LoadScene(name);

        static double stepCarry;

        // Runs frames of 1/60 s of real time (game time is that times Time.timeScale).
        public static void Step(float seconds)
        {
            stepCarry += seconds / (double)Engine.FrameTime;
            int frames = (int)Math.Floor(stepCarry + 1e-6);
            stepCarry -= frames;
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        public static void Frame() => Engine.Frame();

        // Pointer positions are screen pixels; events apply at the start of the next frame.
        public static void PointerDown(Vector2 screen) => Input.Enqueue(Input.EventKind.PointerDown, screen, KeyCode.None);
        public static void PointerMove(Vector2 screen) => Input.Enqueue(Input.EventKind.PointerMove, screen, KeyCode.None);
        public static void PointerUp() => Input.Enqueue(Input.EventKind.PointerUp, new Vector2(0, 0), KeyCode.None);
        public static void KeyDown(KeyCode key) => Input.Enqueue(Input.EventKind.KeyDown, new Vector2(0, 0), key);
        public static void KeyUp(KeyCode key) => Input.Enqueue(Input.EventKind.KeyUp, new Vector2(0, 0), key);

        // Sends a message (e.g. OnApplicationPause with true/false, OnApplicationQuit with null) to every
        // enabled component of every active object.
        public static void SendToAll(string method, object arg) => Engine.BroadcastAll(method, arg);

        // Live root objects, active or not.
        public static IEnumerable<GameObject> Roots()
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) yield return go;
        }

        // Destroys everything (persistent objects too) and clears registrations, time, input and the prefs cache.
        public static void Reset()
        {
            Engine.Reset();
            stepCarry = 0;
            IsEditor = false;
            OpenedUrls.Clear();
            QuitRequested = false;
            SceneLoadRequested = null;
        }
    }

    public static class HostExtensions
    {
        // Sets a field or property (any visibility, declared on the type or a base) for scene builders.
        public static T Set<T>(this T target, string field, object value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, all);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return target; }
                PropertyInfo p = t.GetProperty(field, all);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return target; }
            }
            throw new MissingMemberException(target.GetType().Name, field);
        }

        // Lets builders pass a GameObject for a component field (its component of that type) and ints for floats.
        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (value is Component c && type == typeof(GameObject)) return c.gameObject;
            if (value is IConvertible && (type.IsPrimitive || type.IsEnum))
                return type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type);
            return value;
        }
    }
}
