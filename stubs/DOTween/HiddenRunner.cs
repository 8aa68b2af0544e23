// Stand-in plumbing (no library type): the hidden runner object the outside-library stand-ins tick from.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One hidden MonoBehaviour per stand-in library, on a DontDestroyOnLoad GameObject made on first
/// use. Host.Reset destroys it; the next use makes a fresh one and calls <see cref="Fresh"/> so the
/// library drops state left from the old session. <see cref="Later"/> runs an action on the next
/// frame (it waits for this runner's LateUpdate, then runs in the following Update).
/// </summary>
internal abstract partial class HiddenRunner<T> : MonoBehaviour where T : HiddenRunner<T>
{
    private static T instance;
    private readonly List<Action> incoming = new List<Action>();
    private readonly List<Action> ready = new List<Action>();

    internal static T Ensure()
    {
        if (instance == null)
        {
            var go = new GameObject("[" + typeof(T).Name + "]");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<T>();
            instance.Fresh();
        }
        return instance;
    }

    /// <summary>True while a live runner exists (no new one is made).</summary>
    internal static bool Alive => instance != null;

    internal static void Later(Action action) => Ensure().incoming.Add(action);

    /// <summary>Called once on a newly made runner, before anything is queued on it.</summary>
    protected virtual void Fresh() { }

    /// <summary>Per-frame work of the library, after the due actions have run.</summary>
    protected virtual void Tick() { }

    private void Update()
    {
        var due = ready.ToArray();
        ready.Clear();
        foreach (var action in due)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        Tick();
    }

    private void LateUpdate()
    {
        ready.AddRange(incoming);
        incoming.Clear();
    }
}
