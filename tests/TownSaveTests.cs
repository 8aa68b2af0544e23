/*
 * Checks the town's save: quitting writes it, and a later load on the same data directory brings
 * back positions, refs, held objects and a generator's used slot. An empty save, a version below
 * "1.0" or no version is replaced by the restore file under Resources. Other tests decode saves
 * with the game's MessagePack formatters, hand-build a short save, and rewrite the restore file
 * through editor commands.
 */
using System;
using System.IO;
using System.Linq;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;
using UnityEngine;
using Xunit;

public class TownSaveTests
{
    static readonly string RestoreFile = Path.Combine(Session.PlayRoot(), "Assets", "Resources", Scenes.RestoreDataPath + ".bytes");
    static string Saved(Harness h) => Path.Combine(h.DataDir, "gameData");
    static string Id(Harness h, string name) => h.Find(name).GetComponent<Ref>().GetID();

    // The game's own resolvers, as GameSerializer registers them.
    sealed class Resolver : IFormatterResolver
    {
        /// <summary>
        /// Generated formatters come first; the builtin resolver serves only types for which the
        /// generated one returns null.
        /// </summary>
        public IMessagePackFormatter<T> GetFormatter<T>() => GeneratedResolver.Instance.GetFormatter<T>() ?? BuiltinResolver.Instance.GetFormatter<T>();
    }

    [Fact]
    public void AQuitTownComesBackWithItsItemsPlacesRefsSnapsAndGeneratorCount()
    {
        string dataDir, boxId, made;
        Vector2 box;
        using (var h = Harness.Town())
        {
            dataDir = h.DataDir;
            // The first drag moves the box to (4, 2); the fridge's first tap arms it and the
            // second makes one item, as in the generator tests.
            h.Run("wait 3", "drag -5 -3 4 2", "wait 2", "drag -6.4 -3.6 -3.3 -3.2 2", "wait 1", "tap -8.45 -1", "tap -8.45 -1", "wait 1");
            // Single fails unless exactly one item was made; "Fridge Generated: " is 18
            // characters, so the rest of the line is the item's name.
            made = h.Log.ToString().Split('\n').Single(l => l.StartsWith("Fridge Generated: ")).Substring(18).Trim();
            (box, boxId) = (At(h, "Box"), Id(h, "Box"));
            Assert.Equal("Right Hand", h.Find("Cup").transform.parent.name);
            h.Run("quit");
            Assert.Contains("Wrote to '" + Saved(h) + "'", h.Log.ToString());
        }

        using (var h = new Harness(null, dataDir).Run("load Game", "wait 3"))
        {
            Assert.Equal(box, At(h, "Box"));
            Assert.Equal(boxId, Id(h, "Box"));
            Assert.Equal("Right Hand", h.Find("Cup").transform.parent.name);
            Assert.Equal(h.Find("Mia"), h.Find("Cup").transform.parent.parent.gameObject);
            Assert.Equal("Hold Object Right", h.Find("Mia").GetComponent<Animator>().CurrentStateName);
            Assert.Equal("ShelfLeft", h.Find("Book").transform.parent.name);     // the restore file's link, kept
            Assert.NotNull(h.Find(made));
            h.Run("tap -8.45 -1");
            // Tapping the fridge leaves it Empty at once, because the saved generator still counts
            // its one item as out.
            Assert.Equal("Empty", h.Find("Fridge").GetComponent<Animator>().CurrentStateName);   // its one item is out
            Assert.DoesNotContain("GameData/restoreData", h.Log.ToString());     // read from the save, not reset
            Assert.DoesNotContain("Could not find", h.Log.ToString());
        }
    }

    [Fact]
    public void AnEmptySaveIsReplacedByTheRestoreFile()
    {
        using var h = new Harness().TutorialDone();
        File.WriteAllBytes(Saved(h), new byte[0]);
        h.Run("load Game", "wait 3");
        // The empty save is overwritten byte for byte with the restore file, whose box starts at
        // (-5, -3).
        Assert.Equal(File.ReadAllBytes(RestoreFile), File.ReadAllBytes(Saved(h)));
        Assert.Equal(new Vector2(-5f, -3f), At(h, "Box"));
        Assert.Equal("Box(Clone)", h.Find("Box").name);
        Assert.Null(h.Find("Workbench"));                          // rebuilt into its locked section, hidden
    }

    [Fact]
    public void WithAnEmptyRestoreFileQuittingTheTownStillSavesIt()
    {
        using var h = new Harness().TutorialDone();
        Host.RegisterAsset(Scenes.RestoreDataPath, new TextAsset(""));
        h.Run("load Game", "wait 3", "quit");
        Assert.NotEmpty(File.ReadAllBytes(Saved(h)));             // the reset left it empty; the quit wrote the town
    }

    [Fact]
    public void ASaveOlderThanTheThresholdVersionOrWithoutOneIsReset()
    {
        using var h = Harness.Town();
        h.Run("wait 3", "drag -5 -3 4 2", "wait 2", "quit");
        var resolver = new Resolver();
        var data = MessagePackSerializer.Deserialize<GameData>(File.ReadAllBytes(Saved(h)), resolver);
        Assert.Equal("1.0", data.version);                          // the threshold itself: kept
        // The box was dragged to x 4 and resets to -5, so x > 2.5 tells a kept save from a reset
        // one: "1.0" is kept, while "0.9" and null are reset.
        foreach (var (version, kept) in new[] { ("1.0", true), ("0.9", false), (null, false) })
        {
            data.version = version;
            File.WriteAllBytes(Saved(h), MessagePackSerializer.Serialize(data, resolver));
            h.Run("load Game", "wait 3");
            Assert.Equal(kept, At(h, "Box").x > 2.5f);
            if (!kept) Assert.Equal(File.ReadAllBytes(RestoreFile), File.ReadAllBytes(Saved(h)));
        }
    }

    [Fact]
    public void TheFormattersReadASaveThatLacksTrailingFields()
    {
        var bytes = new byte[0];
        // Each write returns the bytes it added, so n is the running offset; the payload is a
        // two-element array, objects and lockedSections, holding one three-field object and then a
        // one-entry map.
        int n = MessagePackBinary.WriteArrayHeader(ref bytes, 0, 2);      // objects and lockedSections, no version
        n += MessagePackBinary.WriteArrayHeader(ref bytes, n, 1);
        n += MessagePackBinary.WriteArrayHeader(ref bytes, n, 3);         // name, x, y: no generator, snaps or ref
        n += MessagePackBinary.WriteString(ref bytes, n, "Box");
        n += MessagePackBinary.WriteSingle(ref bytes, n, 1.5f);
        n += MessagePackBinary.WriteSingle(ref bytes, n, -2f);
        n += MessagePackBinary.WriteMapHeader(ref bytes, n, 1);
        n += MessagePackBinary.WriteString(ref bytes, n, "Garden");
        n += MessagePackBinary.WriteArrayHeader(ref bytes, n, 0);         // a section without its items' refs
        // The writes can leave spare capacity past n; trimming gives the deserializer exactly the
        // written bytes.
        Array.Resize(ref bytes, n);

        var data = MessagePackSerializer.Deserialize<GameData>(bytes, new Resolver());
        var box = data.objects.Single();
        Assert.Equal(("Box", 1.5f, -2f), (box.name, box.x, box.y));
        Assert.Null(box.generatorData);
        Assert.Null(box.snapPointData);
        Assert.Null(box.refData);
        Assert.Null(data.lockedSections["Garden"].itemsRefs);
        Assert.Null(data.version);
        Assert.Null(data.GetVersion());
    }

    [Fact]
    public void TheEditorWritesTheRestoreFileFromTheTownAndErasesItsPrefabs()
    {
        // The shipped restore file is kept in memory and written back in finally, since the editor
        // command overwrites it.
        var shipped = File.ReadAllBytes(RestoreFile);
        try
        {
            using var h = Harness.Town();
            h.Run("wait 3", "drag -5 -3 4 2", "wait 2", "editor SaveSceneAsRestoreData", "editor ErasePrefabs");
            Assert.Null(h.Find("Box"));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<Base>());
            Assert.Contains("Wrote to 'Assets/Resources/GameData/restoreData.bytes'", h.Log.ToString());

            // With the save deleted, loading falls back to the new restore file, where the box
            // sits near x 4.
            File.Delete(Saved(h));
            h.Run("load Game", "wait 3");
            Assert.InRange(At(h, "Box").x, 2.5f, 5.5f);            // the new restore layout
            Assert.Null(h.Find("Hammer"));                           // its section's items still known, still hidden
        }
        finally { File.WriteAllBytes(RestoreFile, shipped); }
    }
}
