/*
 * Drives editor commands through a fresh Harness session and checks only the text they write to
 * its log. The tests cover the rows a fetch reports, the single error it logs when the export file
 * is missing, and a prefab location map that is saved, extended and rebuilt. The second and third
 * tests depend on what has already been written to the data folder, which each Harness creates
 * empty.
 */
using System;
using System.IO;
using Xunit;

public class EditorToolsTests
{
    [Fact]
    public void FetchLogsTheRowsTheCompilerWouldSync()
    {
        using var h = new Harness();
        h.Run("editor FetchAirtableData");
        var log = h.Log.ToString();
        Assert.Contains("Recipes: 4 rows", log);
        Assert.Contains("Ingredient1=water, Ingredient2=flour, Products=dough", log);
        Assert.Contains("SnapChannels: 3 rows", log);
        Assert.DoesNotContain("Error:", log);
    }

    [Fact]
    public void FetchWithoutTheExportLogsOutputAndErrorsAsOneError()
    {
        using var h = new Harness();
        // The path points inside this test's new data folder, so the export cannot exist there.
        // The finally clears the variable so later tests do not inherit the missing path.
        Environment.SetEnvironmentVariable("AIRTABLE_EXPORT", Path.Combine(h.DataDir, "missing.json"));
        try { h.Run("editor FetchAirtableData"); }
        finally { Environment.SetEnvironmentVariable("AIRTABLE_EXPORT", null); }
        var log = h.Log.ToString();
        // Carriage returns are stripped so the two-line message matches whether the log wrote
        // "\r\n" or "\n".
        Assert.Contains("Error: airtable_compiler: downloading base 'Town'\nairtable_compiler: cannot reach the base: no export at", log.Replace("\r", ""));
        Assert.DoesNotContain("rows", log);
    }

    [Fact]
    public void SavedPrefabMapIsReadBackWithTheDuplicateKeptOnce()
    {
        using var h = new Harness();
        h.Run("editor ResetPrefabLocationsMap",
            "editor AddPrefabLocation water Prefabs/Kitchen/water",
            "editor AddPrefabLocation flour Prefabs/Kitchen/flour",
            "editor AddPrefabLocation water Prefabs/Garden/water",
            "editor SerializeAndSavePrefabLocationsMap",
            "editor AddPrefabLocation mud Prefabs/Garden/mud",
            "editor InitializeRecipes",
            "editor GetIngredientsAndLocationsMap",
            "editor GetIngredientList");
        var log = h.Log.ToString();
        Assert.Contains("Error: Prefabs/Garden/water.prefab already exists!", log);
        // The unsaved location is dropped by the rebuild; the saved map comes back with water's first location.
        Assert.Contains("[editor] prefab locations: water -> Prefabs/Kitchen/water, flour -> Prefabs/Kitchen/flour\n", log.Replace("\r", ""));
        Assert.Contains("[editor] ingredients: water, flour, dirt, dough, oven, bread", log);
    }
}
