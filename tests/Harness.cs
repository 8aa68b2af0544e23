global using static Harness;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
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

    // Looks the test files share (the global using above brings them in): an object's place, animator state and text.
    public static Vector2 At(Harness h, string name) => h.Find(name).transform.position;
    public static string State(GameObject go) => go.GetComponent<Animator>().CurrentStateName;
    public static string State(Harness h, string name) => State(h.Find(name));
    public static string Text(Harness h, string name) => h.Find(name).GetComponent<Text>().text;
    public static void Near(Vector2 expected, Vector2 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

    // Answers the grown-up's sum ("a + b" or "a - b") shown by the age gate, rightly or not.
    public static Harness AnswerTheSum(Harness h, bool right)
    {
        var q = Text(h, "Question").Split(' ');
        int sum = int.Parse(q[0]) + (q[1] == "+" ? 1 : -1) * int.Parse(q[2]);
        for (int i = 1; i <= 3; i++)
            if ((h.Find("Option" + i).GetComponentInChildren<Text>().text == sum.ToString()) == right)
                return h.Run("click Option" + i);
        throw new InvalidOperationException("no such option");
    }

    public void Dispose()
    {
        Host.Reset();
    }
}
