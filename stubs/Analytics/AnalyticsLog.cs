// Stand-in plumbing for the analytics SDK stand-ins (no library type): prints "[analytics] ..." on the main thread.
using System;
using System.Collections.Concurrent;
using UnityEngine;

/// <summary>
/// Lines written on the thread that made the runner go straight to Debug.Log; lines from other
/// threads (Firebase continuations run on the thread pool) wait for the runner's next Update.
/// </summary>
internal static class AnalyticsLog
{
    private static readonly ConcurrentQueue<string> queued = new ConcurrentQueue<string>();
    private static volatile int mainThread = -1;

    /// <summary>Call on the main thread; makes sure queued lines have a runner to flush them.</summary>
    internal static void Ready()
    {
        mainThread = Environment.CurrentManagedThreadId;
        AnalyticsRunner.Ensure();
    }

    internal static void Write(string line)
    {
        line = "[analytics] " + line;
        if (mainThread == -1 || Environment.CurrentManagedThreadId == mainThread) Debug.Log(line);
        else queued.Enqueue(line);
    }

    private sealed class AnalyticsRunner : HiddenRunner<AnalyticsRunner>
    {
        protected override void Tick()
        {
            while (queued.TryDequeue(out string line)) Debug.Log(line);
        }
    }
}
