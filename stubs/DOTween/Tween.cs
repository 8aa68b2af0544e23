// Stand-in for DOTween's Tween, Tweener, Sequence and TweenCallback (DG.Tweening): a small working tween engine.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A tween is driven by its position on its own timeline (delay, then loops of duration).
    /// Start values are read when the delay is over. A standalone tween is advanced by the hidden
    /// runner each frame by Time.deltaTime; a tween appended to a Sequence is moved by it instead.
    /// </summary>
    public abstract partial class Tween
    {
        internal Object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool relative;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal Sequence owner;
        internal bool started, completed, killed;
        private float position;
        private int loopIndex;

        internal Tween() { }

        internal bool TargetGone => !ReferenceEquals(target, null) && target == null;
        internal virtual bool AnyTargetGone => TargetGone;
        internal float FullDuration => delay + duration * Math.Max(1, loops);

        internal abstract void Startup();
        internal abstract void Render(float easedFraction);
        internal virtual void OnNewLoop() { }

        internal void Advance(float dt)
        {
            position += dt;
            Goto(position);
        }

        internal void Goto(float pos)
        {
            if (killed || (pos < delay && !started)) return;
            float t = Math.Max(0f, pos - delay);
            bool finished = false;
            int loop = 0;
            float local;
            if (duration <= 0f)
            {
                finished = true;
                local = 0f;
            }
            else if (loops >= 0 && t >= duration * Math.Max(1, loops))
            {
                finished = true;
                loop = Math.Max(1, loops) - 1;
                local = duration;
            }
            else
            {
                loop = (int)(t / duration);
                local = t - loop * duration;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            if (loop != loopIndex)
            {
                loopIndex = loop;
                OnNewLoop();
            }
            Render(duration <= 0f ? 1f : Eases.Evaluate(ease, local / duration));
            Call(onUpdate);
            if (finished && !completed)
            {
                completed = true;
                Call(onComplete);
            }
        }

        internal void KillTween(bool complete)
        {
            if (killed) return;
            if (complete && !completed)
            {
                if (!started)
                {
                    started = true;
                    Startup();
                }
                Render(1f);
                completed = true;
                Call(onComplete);
            }
            killed = true;
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>A tween of one value: <c>setup</c> reads the start value and returns the setter for an eased fraction.</summary>
    public partial class Tweener : Tween
    {
        internal Func<Tweener, Action<float>> setup;
        private Action<float> apply;

        internal Tweener() { }

        internal override void Startup() => apply = setup(this);
        internal override void Render(float easedFraction) => apply?.Invoke(easedFraction);
    }

    /// <summary>Tweens placed on a timeline; the sequence's own ease (Linear) maps its time.</summary>
    public partial class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence() { ease = Ease.Linear; }

        internal void AppendItem(Tween tween)
        {
            if (tween == null || tween.owner != null || tween.killed) return;
            tween.owner = this;
            TweenRunner.Remove(tween);
            items.Add(new KeyValuePair<float, Tween>(duration, tween));
            duration += tween.FullDuration;
        }

        internal override bool AnyTargetGone => items.Exists(i => i.Value.TargetGone);
        internal override void Startup() { }

        internal override void OnNewLoop()
        {
            foreach (var item in items) item.Value.completed = false;
        }

        internal override void Render(float easedFraction)
        {
            float time = easedFraction * duration;
            foreach (var item in items)
            {
                if (time >= item.Key || item.Value.started) item.Value.Goto(time - item.Key);
            }
        }
    }

    /// <summary>The hidden runner that advances every standalone tween by the frame's game time.</summary>
    internal sealed class TweenRunner : HiddenRunner<TweenRunner>
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static T Add<T>(T tween) where T : Tween
        {
            Ensure();
            tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) => tweens.Remove(tween);

        internal static void Kill(Object target)
        {
            foreach (var tween in tweens.FindAll(t => ReferenceEquals(t.target, target) && !t.killed && !t.completed))
                tween.KillTween(false);
        }

        protected override void Fresh() => tweens.Clear();

        protected override void Tick()
        {
            float dt = Time.deltaTime;
            foreach (var tween in tweens.ToArray())
            {
                if (tween.killed || tween.completed) continue;
                if (tween.AnyTargetGone)
                {
                    tween.killed = true;
                    continue;
                }
                try { tween.Advance(dt); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    tween.killed = true;
                }
            }
            tweens.RemoveAll(t => t.killed || t.completed);
        }
    }
}
