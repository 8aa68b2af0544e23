using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TownCharactersTests
{
    static SpriteRenderer Sprite(Harness h, string name) => h.Find(name).GetComponent<SpriteRenderer>();
    static int Order(Harness h, string character, string part) => h.Find(character + "Art").transform.Find(part).GetComponent<SpriteRenderer>().sortingOrder;

    // The town with Zoe's tutorial done and the view panned right to the stage.
    static Harness Stage(string dataDir = null)
    {
        var h = Harness.Town(dataDir);
        h.Run("wait 3", "drag 3 -4.5 -5 -4.5", "wait 0.5");
        return h;
    }

    // What the log gained while these commands ran.
    static string Logged(Harness h, params string[] lines)
    {
        int start = h.Log.ToString().Length;
        h.Run(lines);
        return h.Log.ToString().Substring(start);
    }

    [Fact]
    public void TheMicHearsACharactersIntroductionOnceEverThenEachLineBeforeAnyRepeats()
    {
        string dataDir;
        using (var h = Stage())
        {
            dataDir = h.DataDir;
            h.Run("drag 12.4 2.4 10.6 3 1", "wait 1");
            Near(At(h, "MicSpot"), At(h, "Ruby"));
            Assert.Equal("Introduction", State(h, "Ruby"));
            Assert.Equal("Active Mic", Sprite(h, "Mic").sortingLayerName);

            var lines = new HashSet<string>();
            for (int i = 0; i < 3; i++)
            {
                h.Run("drag 11 2.8 10.7 3.1 1", "wait 1");
                lines.Add(State(h, "Ruby"));
            }
            Assert.Equal(new HashSet<string> { "MicDialogueJoke", "MicDialogueSong", "MicDialogueRiddle" }, lines);

            h.Run("drag 11 2.8 13.4 2.4 1", "wait 1");       // picked up, the mic is free again
            Assert.Equal("Foreground", Sprite(h, "Mic").sortingLayerName);
            h.Run("drag 14.2 3.2 10.6 3 1", "wait 1");
            Near(At(h, "MicSpot"), At(h, "Otto"));
            Assert.Equal("Introduction", State(h, "Otto"));
        }
        using (var again = Stage(dataDir))                    // the next visit: Ruby has introduced herself
        {
            again.Run("drag 12.4 2.4 10.6 3 1", "wait 1");
            Assert.StartsWith("MicDialogue", State(again, "Ruby"));
        }
    }

    [Fact]
    public void ACharacterWithoutMicLinesIsDroppedAtTheMicAgainAfterItsIntroduction()
    {
        using var h = Stage();
        h.Run("drag 11.8 -3.6 10.6 3 1", "wait 1", "drag 11 2.8 12.5 -3.6 1", "wait 1");   // Leo has no MicDialogue lines
        var log = Logged(h, "drag 12.5 -3.6 10.6 3 1", "wait 1");
        Assert.DoesNotContain("Exception", log);
        Assert.True(h.Find("Leo").GetComponent<Draggable>().CanBePickedUp);      // the landing ran to its end
    }

    [Fact]
    public void ADroppedCharacterTakesAFreeMicBeforeAPointAndAPointBeforeAnotherCharacter()
    {
        using var h = Stage();
        // Lands 1.16 from the mic (inside 1.2 only with both sides squared), 0.7 from the throne, Otto in reach.
        var log = Logged(h, "drag 12.4 2.4 11.5 3.6 1", "wait 1");
        Near(At(h, "MicSpot"), At(h, "Ruby"));
        Assert.Equal("Introduction", State(h, "Ruby"));
        Assert.DoesNotContain("Nearest", log);

        log = Logged(h, "drag 11 2.8 14.9 2.5 1", "wait 1");   // the stand, Otto in reach
        Assert.Contains("Nearest Interaction Point: MusicStand", log);
        Assert.DoesNotContain("Nearest Character", log);
        Assert.Equal("MusicStand", State(h, "Ruby"));
        Assert.Equal("Idle", State(h, "Otto"));
        Assert.Contains("isPlayingBackgroundTrackTrue", log);
        Assert.False(h.Find("AudioPlayer").GetComponent<AudioSource>().isPlaying);

        log = Logged(h, "drag 14.9 2.5 13.4 2.4 1", "wait 1");  // only Otto
        Assert.Contains("Nearest Character: Otto", log);
        Assert.Equal("Wave", State(h, "Ruby"));
    }

    [Fact]
    public void APairPlaysBothItsTriggersEachWayAndAnUnknownPairLogsQuestionMarks()
    {
        using var h = Stage();
        h.Run("drag 12.4 2.4 10.6 3 1", "wait 1");
        var log = Logged(h, "drag 14.2 3.2 12.4 2.3 1", "wait 1");   // next to Ruby at her (taken) mic
        Assert.Contains("Otto + Ruby => Otto:Bow", log);
        Assert.Contains("Ruby + Otto => Ruby:Wave", log);
        Assert.Equal(("Bow", "Wave"), (State(h, "Otto"), State(h, "Ruby")));

        log = Logged(h, "drag 11 2.8 12.3 3.6 1", "wait 1");         // the throne looks for a character too
        Assert.Contains("Nearest Interaction Point: Santa Throne", log);
        Assert.Contains("Otto + Ruby => Otto:Bow", log);

        log = Logged(h, "drag 12.3 4.2 10 -2.7 1", "wait 1");        // by her head (Otto's is lower) to Leo: no row for them
        Assert.Contains("Ruby + Leo => Ruby:????", log);
        Assert.Contains("Leo + Ruby => Leo:????", log);
    }

    [Fact]
    public void DroppingOttoBelowRubySwapsTheirBandsWithHisMeshAndHerHeldMug()
    {
        using var h = Stage();
        h.Run("drag 5 0.3 13.1 2.4 1", "wait 1");                   // the mug into Ruby's right hand
        Assert.Equal((100, 101, 150), (Order(h, "Ruby", "Body"), Order(h, "Ruby", "Face"), Sprite(h, "MugArt").sortingOrder));
        var hair = h.Find("OttoArt").transform.Find("Hair").GetComponent<Anima2D.SpriteMeshInstance>();
        Assert.Equal((0, 1, 2), (Order(h, "Otto", "Body"), Order(h, "Otto", "Face"), hair.sortingOrder));   // Otto stands higher: behind

        h.Run("drag 14.2 3.2 13.4 2.25 1", "wait 1");
        Assert.Equal((100, 101, 102), (Order(h, "Otto", "Body"), Order(h, "Otto", "Face"), hair.sortingOrder));
        Assert.Equal((0, 1, 50), (Order(h, "Ruby", "Body"), Order(h, "Ruby", "Face"), Sprite(h, "MugArt").sortingOrder));
    }
}
