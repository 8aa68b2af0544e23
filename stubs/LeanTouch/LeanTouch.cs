// Stand-in for Lean Touch's LeanTouch and LeanFinger (Lean.Touch): one finger from the mouse pointer, with down/set/up/tap events.
using System;
using UnityEngine;

namespace Lean.Touch
{
    /// <summary>
    /// The finger events, raised each frame by a hidden runner from UnityEngine.Input (mouse button 0
    /// and mousePosition, which the host feeds). Order within a frame: Down, Set (while held), Up,
    /// then Tap when the press lasted at most <see cref="TapThreshold"/> seconds (unscaled) and moved
    /// at most <see cref="TapMovement"/> pixels. Subscribing makes the runner if there is none.
    /// </summary>
    public static partial class LeanTouch
    {
        internal const float TapThreshold = 0.5f;
        internal const float TapMovement = 50f;

        private static Action<LeanFinger> fingerDown, fingerSet, fingerUp, fingerTap;

        public static event Action<LeanFinger> OnFingerDown
        {
            add { TouchRunner.Ensure(); fingerDown += value; }
            remove { fingerDown -= value; }
        }

        public static event Action<LeanFinger> OnFingerSet
        {
            add { TouchRunner.Ensure(); fingerSet += value; }
            remove { fingerSet -= value; }
        }

        public static event Action<LeanFinger> OnFingerUp
        {
            add { TouchRunner.Ensure(); fingerUp += value; }
            remove { fingerUp -= value; }
        }

        public static event Action<LeanFinger> OnFingerTap
        {
            add { TouchRunner.Ensure(); fingerTap += value; }
            remove { fingerTap -= value; }
        }

        internal static void Raise(Action<LeanFinger> handlers, LeanFinger finger)
        {
            if (handlers == null) return;
            foreach (Action<LeanFinger> handler in handlers.GetInvocationList())
            {
                try { handler(finger); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal sealed class TouchRunner : HiddenRunner<TouchRunner>
        {
            private LeanFinger finger;

            /// <summary>A new session (after Host.Reset): no finger, and handlers left by the old session are dropped.</summary>
            protected override void Fresh()
            {
                finger = null;
                fingerDown = fingerSet = fingerUp = fingerTap = null;
            }

            protected override void Tick()
            {
                Vector2 position = Input.mousePosition;
                bool down = Input.GetMouseButtonDown(0);
                bool held = Input.GetMouseButton(0);
                bool up = Input.GetMouseButtonUp(0);

                if (down)
                {
                    finger = new LeanFinger(position);
                    Raise(fingerDown, finger);
                }
                if (finger == null) return;
                finger.ScreenPosition = position;
                if (!down) finger.Age += Time.unscaledDeltaTime;
                if (held && !up) Raise(fingerSet, finger);
                if (up || !held)
                {
                    LeanFinger lifted = finger;
                    finger = null;
                    Raise(fingerUp, lifted);
                    if (lifted.Age <= TapThreshold && (lifted.ScreenPosition - lifted.StartScreenPosition).magnitude <= TapMovement)
                        Raise(fingerTap, lifted);
                }
            }
        }
    }

    /// <summary>The pointer, as Lean Touch sees it.</summary>
    public partial class LeanFinger
    {
        internal LeanFinger(Vector2 start)
        {
            StartScreenPosition = start;
            ScreenPosition = start;
        }

        internal Vector2 StartScreenPosition;
        internal float Age;

        public Vector2 ScreenPosition { get; internal set; }

        /// <summary>True when the pointer is over an active, enabled UI Image (raycast target) under an enabled Canvas.</summary>
        public bool IsOverGui => GuiHit.IsOver(ScreenPosition);
    }
}
