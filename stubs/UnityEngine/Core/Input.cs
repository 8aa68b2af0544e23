// Stand-in for UnityEngine's Time, Input (pointer, touches and keys fed by the Host), Touch, TouchPhase, KeyCode, Screen and SleepTimeout (engine stub; see README).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Time
    {
        internal static double now, realNow, levelLoadTime;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float timeSinceLevelLoad => (float)(now - levelLoadTime);
        public static float realtimeSinceStartup => (float)realNow;
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float realSeconds)
        {
            frameCount++;
            unscaledDeltaTime = realSeconds;
            deltaTime = realSeconds * timeScale;
            realNow += realSeconds;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = realNow = levelLoadTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    /// <summary>
    /// Unity's TouchPhase also has Canceled, which this enum lacks, so no touch here is ever
    /// reported as canceled.
    /// </summary>
    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public partial struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    /// <summary>
    /// Only these five keys exist here, with the same numbers as in Unity's KeyCode, which names
    /// many more.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27, UpArrow = 273, RightArrow = 275, LeftArrow = 276 }

    // One pointer (mouse button 0, and touch 0 as on a phone) and the keyboard, from the Host's queued events.
    public static partial class Input
    {
        internal enum EventKind { PointerDown, PointerMove, PointerUp, KeyDown, KeyUp }

        static readonly Queue<(EventKind kind, Vector2 pos, KeyCode key)> queue = new Queue<(EventKind, Vector2, KeyCode)>();
        static bool held, wentDown, wentUp, moved;
        static Vector2 pointer = new Vector2(0, 0);
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        internal static bool PointerWentDown => wentDown;

        internal static void Enqueue(EventKind kind, Vector2 pos, KeyCode key) => queue.Enqueue((kind, pos, key));

        // Applies queued events; a press and a release of the same thing fall in different frames.
        internal static void BeginFrame()
        {
            wentDown = wentUp = moved = false;
            keysDown.Clear();
            keysUp.Clear();
            while (queue.Count > 0)
            {
                var (kind, pos, key) = queue.Peek();
                switch (kind)
                {
                    case EventKind.PointerDown:
                        if (wentUp) return;
                        if (!held) held = wentDown = true;
                        pointer = pos;
                        break;
                    case EventKind.PointerMove:
                        if (wentDown || wentUp) return;
                        moved |= pos.x != pointer.x || pos.y != pointer.y;
                        pointer = pos;
                        break;
                    case EventKind.PointerUp:
                        if (wentDown) return;
                        if (held) wentUp = true;
                        held = false;
                        break;
                    case EventKind.KeyDown:
                        if (keysUp.Contains(key)) return;
                        if (keysHeld.Add(key)) keysDown.Add(key);
                        break;
                    case EventKind.KeyUp:
                        if (keysDown.Contains(key)) return;
                        if (keysHeld.Remove(key)) keysUp.Add(key);
                        break;
                }
                queue.Dequeue();
            }
        }

        internal static void Reset()
        {
            queue.Clear();
            held = wentDown = wentUp = moved = false;
            pointer = new Vector2(0, 0);
            keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
        }

        /// <summary>
        /// Stored but ignored: input here stays one pointer and at most one touch whatever this
        /// holds, unlike Unity, where it lets several fingers be reported.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => new Vector3(pointer.x, pointer.y, 0);
        /// <summary>
        /// Any button other than 0 gives false here, while Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && wentDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && wentUp;

        public static int touchCount => held || wentUp ? 1 : 0;
        public static Touch[] touches
        {
            get
            {
                if (touchCount == 0) return new Touch[0];
                TouchPhase phase = wentDown ? TouchPhase.Began : wentUp ? TouchPhase.Ended : moved ? TouchPhase.Moved : TouchPhase.Stationary;
                return new[] { new Touch { fingerId = 0, position = pointer, phase = phase } };
            }
        }

        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    public static partial class Screen
    {
        /// <summary>
        /// Starts at 1920x1080 rather than the real window or display size that Unity reports.
        /// </summary>
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
