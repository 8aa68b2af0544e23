/*
 * Tests that drive the game scene through a harness and check the first-time tutorial, the music
 * toggle and the audio source pool by reading animator states, the audio player's clip, the log
 * and the stored preferences file. Each test builds its own harness, and Harness.Town() starts
 * with the tutorial already completed, as the skip test shows. The restart test reuses the first
 * harness's data directory so a stored choice carries over.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class TownTutorialTests
{
    static string Zoe(Harness h) => h.Find("Zoe").GetComponent<Animator>().CurrentStateName;
    static bool Inputs(Harness h) => h.Find("InputHandler").GetComponent<InputHandler>().EnableInputs;
    /// <summary>
    /// Returns null unless the audio player's source is playing, so silence can be asserted with
    /// Assert.Null.
    /// </summary>
    static string Playing(Harness h) => h.Find("AudioPlayer").GetComponent<AudioSource>() is var s && s.isPlaying ? s.clip.name : null;
    /// <summary>
    /// The preferences file holds tab-separated type, key and value lines, which the assertions
    /// match as text.
    /// </summary>
    static string Prefs(Harness h) => File.ReadAllText(Path.Combine(h.DataDir, "prefs.txt"));

    [Fact]
    public void OnAFreshStartTheTutorialIgnoresInputStepsOnEachReleaseToItsEndAndIsStored()
    {
        using var h = new Harness();
        // Muting SFX before the scene loads lets the test show that the tutorial's voice still
        // plays, and that the preference comes back at the end.
        Utility.StorageHelper.SetBool("SFXIsOff", true);
        h.Run("load Game", "wait 3");
        Assert.Equal("Hello", Zoe(h));                       // the first step shows with no tap
        Assert.False(Inputs(h));
        Assert.Null(h.Find("ExitButton"));                   // the home button waits for the end
        Assert.Contains("[audio] SFX snapshot Normal", h.Log.ToString());   // voiced though SFX are off
        Assert.Contains("Playing Clip: ZoeHello", h.Log.ToString());

        // While the tutorial runs, a drag only counts as a release, so the box stays at x -5.
        h.Run("drag -5 -3 4 2");                             // not a drag: one more step
        Assert.Equal(-5f, h.Find("Box").transform.position.x);
        Assert.Equal("Point At Town", Zoe(h));
        h.Run("tap 0 0");
        Assert.Equal("Drag Hint", Zoe(h));                   // the first instruction done, the second begun
        h.Run("tap 0 0", "tap 0 0");
        Assert.Equal("Bye", Zoe(h));
        Assert.Contains("FTUE Completed", h.Log.ToString());
        Assert.Contains("int\tFTUECompleted\t1", Prefs(h));
        Assert.NotNull(h.Find("ExitButton"));
        Assert.True(Inputs(h));
        Assert.EndsWith("[audio] SFX snapshot Muted", h.Log.ToString().Trim());  // the preference again

        h.Run("wait 0.2");
        Assert.Equal("TutorialDone", Playing(h));            // Zoe's one-shot track, then the loop again
        h.Run("wait 2");
        Assert.Equal("TownTheme", Playing(h));
        // Stripping carriage returns lets the two consecutive log lines match on any line ending.
        Assert.Contains("[audio] Music snapshot Temporary\n[audio] Music snapshot Default", h.Log.ToString().Replace("\r", ""));
        h.Run("drag -5 -3 4 2", "wait 2");
        Assert.Equal(0.5f, h.Find("Box").transform.position.y, 3);
    }

    [Fact]
    public void ACompletedTutorialIsSkippedAndSfxAreMutedOnlyWhileLoading()
    {
        using var h = Harness.Town();
        h.Run("wait 3");
        Assert.Equal("Idle", Zoe(h));
        Assert.True(Inputs(h));
        Assert.NotNull(h.Find("ExitButton"));
        var log = h.Log.ToString();
        Assert.DoesNotContain("ZoeHello", log);
        // Muting has to be logged before the host reports the scene as loaded.
        Assert.True(log.IndexOf("[audio] SFX snapshot Muted") < log.IndexOf("[host] scene 'Game' loaded"));
        Assert.EndsWith("[audio] SFX snapshot Normal", log.Trim());
    }

    [Fact]
    public void TheMusicToggleStopsTheTrackAndTheChoiceHoldsAfterARestart()
    {
        string dir;
        using (var h = Harness.Town())
        {
            h.Run("wait 3");
            Assert.Equal("TownTheme", Playing(h));
            Assert.NotNull(h.Find("MusicToggleOn"));
            h.Run("click MusicToggle");
            Assert.Null(Playing(h));
            Assert.NotNull(h.Find("MusicToggleOff"));
            Assert.Contains("int\tMusicIsOff\t1", Prefs(h));
            dir = h.DataDir;
        }
        // A new harness on the same data directory stands for a restart of the game.
        using (var h = new Harness("Game", dir))
        {
            h.Run("wait 3");
            Assert.Null(Playing(h));
            Assert.NotNull(h.Find("MusicToggleOff"));
            h.Run("click MusicToggle");
            Assert.Equal("TownTheme", Playing(h));
            Assert.NotNull(h.Find("MusicToggleOn"));
        }
    }

    [Fact]
    public void APooledSourceGoesBackToThePoolOnceItsClipHasPlayed()
    {
        using var h = Harness.Town();
        // Run returns the harness, so Find can be chained onto it.
        var pool = h.Run("wait 3", "click SFXToggle", "wait 0.5", "click MusicToggle").Find("AudioSourcePool");
        Assert.Single(pool.GetComponents<AudioSource>());            // the SFX toggle's click came back for the music one
        Assert.Contains("[audio] SFX snapshot Muted", h.Log.ToString());
        Assert.NotNull(h.Find("SFXToggleOff"));
        h.Run("click SFXToggle");
        // The music toggle's click is still playing, so the pool adds a second source rather than
        // reusing it.
        Assert.Equal(2, pool.GetComponents<AudioSource>().Length);   // one still playing is not handed out again
    }
}
