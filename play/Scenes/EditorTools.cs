/*
 * Registers named editor actions with Session and prints what each one produces through
 * Host.Output. Most actions share one RecipeBook that EditorRecipeBook builds on first use and
 * caches in editorRecipeBook, so map edits made by one action show up in the next.
 * FetchAirtableData moves the working directory for the length of the fetch and then puts it back.
 * The AutomatorContext action uses reflection to list the context's properties and then resolves
 * the section roots for one section.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The editor's tools (`editor <action> [words]`): the Airtable sync and the recipe book's prefab map, as the
// Unity editor runs them on the project's assets; and AutomatorContext's paths.
public static partial class Scenes
{
    // RecipesBook.asset (Assets/Data), made on first use and kept for the session, as the editor keeps it.
    static RecipeBook editorRecipeBook;

    static partial void RegisterEditorTools()
    {
        // Clearing the cache means the first action run after registration builds a new book, so
        // no state from an earlier registration carries over.
        editorRecipeBook = null;
        Session.RegisterEditorAction("FetchAirtableData", FetchAirtableData);
        Session.RegisterEditorAction("ResetPrefabLocationsMap", () => EditorRecipeBook().ResetPrefabLocationsMap());
        Session.RegisterEditorAction("AddPrefabLocation", args =>
        {
            // Both words are required, and any further words are ignored; with fewer than two,
            // only the usage line is printed and the book is left unchanged.
            if (args.Length < 2) { Host.Output.WriteLine("[editor] usage: AddPrefabLocation <ingredient> <prefab location>"); return; }
            EditorRecipeBook().AddPrefabLocation(args[0], args[1]);
        });
        Session.RegisterEditorAction("SerializeAndSavePrefabLocationsMap", () =>
        {
            var book = EditorRecipeBook();
            book.SerializeAndSavePrefabLocationsMap();
            // The pairs are read back after saving, so the output shows what the save put into
            // serializedKVArray.
            Host.Output.WriteLine("[editor] prefabLocationData: " + string.Join(", ", book.prefabLocationData.serializedKVArray.Select(kv => kv.Key + " -> " + kv.Value)));
        });
        Session.RegisterEditorAction("InitializeRecipes", () =>
        {
            var book = EditorRecipeBook();
            book.InitializeRecipes();
            Host.Output.WriteLine("[editor] lastRecompiledAt: " + book.lastRecompiledAt);
        });
        Session.RegisterEditorAction("GetIngredientList", () =>
        {
            var list = EditorRecipeBook().GetIngredientList();
            // A null list prints "(none)" instead of being passed to string.Join.
            Host.Output.WriteLine("[editor] ingredients: " + (list == null ? "(none)" : string.Join(", ", list)));
        });
        Session.RegisterEditorAction("GetIngredientsAndLocationsMap", () =>
        {
            var map = EditorRecipeBook().GetIngredientsAndLocationsMap();
            // A null map is handled the same way, printing "(none)".
            Host.Output.WriteLine("[editor] prefab locations: " + (map == null ? "(none)" : string.Join(", ", map.Select(kv => kv.Key + " -> " + kv.Value))));
        });
        Session.RegisterEditorAction("AutomatorContext", args =>
        {
            // Unity's Application.dataPath: the project's Assets folder.
            var context = new AutomatorContext(args.Length > 0 ? args[0] : Path.Combine(Session.PlayRoot(), "Assets"));
            // Every public property is printed together with its value, so a property added to
            // AutomatorContext appears here without any change to this action.
            foreach (var p in typeof(AutomatorContext).GetProperties())
                Host.Output.WriteLine("[editor] " + p.Name + " = " + p.GetValue(context));
            // The first word replaces the data path and the second picks the section; with no
            // second word the section is "Kitchen".
            string section = args.Length > 1 ? args[1] : "Kitchen";
            Host.Output.WriteLine("[editor] GetSectionRoot(" + section + ") = " + context.GetSectionRoot(section));
            Host.Output.WriteLine("[editor] GetPrefabSectionRoot(" + section + ") = " + context.GetPrefabSectionRoot(section));
        });
    }

    // The Airtable compiler runs from the folder that holds scripts/airtable_compiler: stubs/ here.
    static void FetchAirtableData()
    {
        string previous = Directory.GetCurrentDirectory();
        // The previous directory is saved first so that the finally block can restore it even when
        // the fetch throws.
        Directory.SetCurrentDirectory(Path.GetFullPath(Path.Combine(Session.PlayRoot(), "..", "stubs")));
        try { new Automator { name = "Automator" }.FetchAirtableData(); }
        finally { Directory.SetCurrentDirectory(previous); }
    }

    static RecipeBook EditorRecipeBook()
    {
        // Because of ??=, the book is built only once, and every later call returns the same
        // instance until RegisterEditorTools clears it.
        return editorRecipeBook ??= new RecipeBook
        {
            name = "RecipesBook",
            prefabLocationData = new DictionaryData(),
            recipesAsset = new RecipesAsset
            {
                name = "Recipes",
                dataArray = new[]
                {
                    Recipe("water", "flour", "dough"),
                    Recipe("water", "dirt", "mud"),
                    Recipe("dough", "oven", "bread"),
                    Recipe("water", "bread", ""),
                },
            },
        };
    }

    /// <summary>
    /// The params array becomes Products as given: Recipe("water", "flour", "dough") gives Products
    /// = ["dough"].
    /// </summary>
    static RecipesAssetData Recipe(string a, string b, params string[] products)
    {
        return new RecipesAssetData { Ingredient1 = a, Ingredient2 = b, Products = products };
    }
}
