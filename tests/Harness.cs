using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays a scene through the same commands as `play`, with a fresh persistent-data folder per test.
public sealed class Harness : IDisposable
{
    public readonly StringWriter Log = new StringWriter();
    public readonly Session Session;
    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "play-test-" + Guid.NewGuid().ToString("N"));

    public Harness(string scene = null, string dataDir = null)
    {
        if (dataDir != null) DataDir = dataDir;
        Directory.CreateDirectory(DataDir);
        Environment.SetEnvironmentVariable("PLAY_DATA_DIR", DataDir);
        Host.Reset();
        Session = new Session(Log);
        if (scene != null) Run("load " + scene);
    }

    // The town (`Game`) on a fresh (or that) data folder where the first-time tutorial is already done, so input is on at start.
    public static Harness Town(string dataDir = null) => new Harness(null, dataDir).TutorialDone().Run("load Game");

    // Stores the town's tutorial as completed, as the game itself does (Utility.StorageHelper, saved).
    public Harness TutorialDone()
    {
        Utility.StorageHelper.SetBool(Scenes.TutorialKey, true);
        PlayerPrefs.Save();
        return this;
    }

    public Harness Run(params string[] lines)
    {
        foreach (var line in lines) Session.Run(line);
        return this;
    }

    public GameObject Find(string name)
    {
        return Session.FindObject(name);
    }

    public void Dispose()
    {
        Host.Reset();
    }
}
