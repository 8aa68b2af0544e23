// Stand-in for UnityEngine's coroutines and yield instructions, and the runner behind StartCoroutine and Invoke (engine stub; see README).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }

    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Counts unscaled (real) time, so it runs out while the time scale pauses the game.
    public sealed partial class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        /// <summary>
        /// Here this derives from YieldInstruction and its wait is fixed at construction; Unity's
        /// WaitForSecondsRealtime is a CustomYieldInstruction whose waitTime can still be changed.
        /// </summary>
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public sealed partial class WaitForFixedUpdate : YieldInstruction { }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool finished, stopped, nested;
        internal object wait;
        internal int waitFrame;
        internal long waitTick;
        internal double waitUntil;
        internal Coroutine() { }
    }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    internal static partial class Engine
    {
        internal enum Phase { Fixed, Update, EndOfFrame }

        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static long tick;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.destroyed || owner.go == null || owner.go.isAsset || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine, methodName = name };
            coroutines.Add(co);
            owner.running.Add(co);
            Advance(co);
            return co;
        }

        // Runs the routine to its next yield and records what it waits for.
        static void Advance(Coroutine co)
        {
            while (!co.finished && !co.stopped)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (co.stopped) return;
                if (!more) { Finish(co); return; }
                object y = co.routine.Current;
                co.wait = y;
                co.waitFrame = Time.frameCount;
                co.waitTick = tick;
                if (y is WaitForSeconds w) co.waitUntil = Time.now + w.seconds;
                else if (y is WaitForSecondsRealtime r) co.waitUntil = Time.realNow + r.seconds;
                else if (y is IEnumerator inner)
                {
                    Coroutine child = StartCoroutine(co.owner, inner, null);
                    if (child != null) child.nested = true;
                    co.wait = child;
                }
                if (co.wait is Coroutine c && c.finished) continue;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.finished = true;
            co.owner.running.Remove(co);
            foreach (Coroutine waiter in coroutines.ToArray())
                if (waiter.wait == co && !waiter.finished && !waiter.stopped) Advance(waiter);
        }

        internal static void Stop(Coroutine co)
        {
            if (co.finished || co.stopped) return;
            co.stopped = true;
            co.owner.running.Remove(co);
            if (co.wait is Coroutine child && child.nested) Stop(child);
        }

        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.running.ToArray()) Stop(co);
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            bool nextUpdate = phase == Phase.Update && co.waitFrame < Time.frameCount;
            switch (co.wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed && co.waitTick < tick;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame && co.waitTick < tick;
                case WaitForSeconds _: return nextUpdate && Time.now >= co.waitUntil;
                case WaitForSecondsRealtime _: return nextUpdate && Time.realNow >= co.waitUntil;
                case Coroutine c: return phase == Phase.Update && c.finished;
                case WWW www: return nextUpdate && www.isDone;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                default: return nextUpdate;
            }
        }

        static void RunCoroutines(Phase phase)
        {
            tick++;
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.finished && !co.stopped && Ready(co, phase)) Advance(co);
            coroutines.RemoveAll(c => c.finished || c.stopped);
        }

        // ---- Invoke ---------------------------------------------------------------------------

        sealed class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
        }

        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay) =>
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.now + delay });

        static void RunInvokes()
        {
            foreach (PendingInvoke p in invokes.ToArray())
            {
                if (Time.now < p.due) continue;
                invokes.Remove(p);
                if (p.owner.destroyed) continue;
                if (FindMethod(p.owner.GetType(), p.method, null) == null)
                    Debug.LogError("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
                else Send(p.owner, p.method);
            }
        }
    }
}
