/*
 * Builds and queries a recipe lookup from a RecipesAsset. InitializeRecipes reads every asset row
 * into a two-level map (first ingredient, then second ingredient, then a Products set) stored in
 * both orders, collects all ingredient names, and rebuilds the name-to-prefab-path map from its
 * serialized form. HasRecipeFor and GetProducts read recipes, so InitializeRecipes must run first.
 * The path map is edited with ResetPrefabLocationsMap and AddPrefabLocation and persisted into
 * prefabLocationData by SerializeAndSavePrefabLocationsMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RecipeBook : ScriptableObject
{
    /* This private map essentially is a graph
     * that maps all possible pairwise combinations
     * for a given pair of ingredients. You can lookup
     * the result of an operation like so:
     *  this.recipes["water"]["flour" (or "air" )] = "mud"
     */
    private Recipes recipes;

    private IngredientList allIngredients;

    [Tooltip("Wire up the Recipes.asset from /Assets/Data here")]
    public RecipesAsset recipesAsset;

    [HideInInspector]
    public string lastRecompiledAt;

    // Stores serialized [ingrName, prefabLocation] data
    [SerializeField]
    public DictionaryData prefabLocationData;

    // Intermediary map to convert prefabLocationData into prefabLocationMap
    private Dictionary<string, string> prefabLocationMap;

    [SerializeField]
    public bool isIngredientListVisible = true;

    /// <summary>
    /// Each successful call replaces all three maps with new ones, so entries added through
    /// AddPrefabLocation are lost unless they were first saved into prefabLocationData.
    /// </summary>
    public void InitializeRecipes()
    {
        if (recipesAsset)
        {
            recipes = new Recipes();
            allIngredients = new IngredientList();
            prefabLocationMap = new Dictionary<string, string>();

            foreach (RecipesAssetData dataItem in recipesAsset.dataArray)
            {
                string a = dataItem.Ingredient1;
                string b = dataItem.Ingredient2;
                Products products = new Products(dataItem.Products);

                allIngredients.Add(a);
                allIngredients.Add(b);

                // A + B = C and
                // B + A = C
                InsertHelper(a, b, products, recipes);
                InsertHelper(b, a, products, recipes);
            }

            // Generating prefabLocationMap at runtime
            foreach(KeyValuePairData kv in prefabLocationData.serializedKVArray)
            {
                // Dictionary.Add throws on a repeated key, so the serialized data must hold each
                // ingredient name once.
                prefabLocationMap.Add(kv.Key, kv.Value);
            }

            lastRecompiledAt = TimeHelper.ParseableFormatDateTime(DateTime.Now);
            Debug.Log("RecipeBook: Recompiled Successfully!");
        }
        else
        {
            Debug.LogError("RecipeBook: Cannot find RecipesAsset.asset");
        }
    }

    /// <summary>
    /// Adds val1 + val2 = products only when that ordered pair is new, so when rows repeat a pair
    /// the first row wins.
    /// </summary>
    private void InsertHelper(string val1, string val2, Products products, Recipes _recipes)
    {
        RecipeFragments recipeFragments;
        if (!_recipes.ContainsKey(val1))
        {
            recipeFragments = new RecipeFragments();
        }
        else
        {
            recipeFragments = _recipes[val1];
        }

        if (!recipeFragments.ContainsKey(val2))
        {
            // A single empty product name means the pair yields nothing and is stored as an empty
            // set; for example, a row water + sand with products [""] stores an empty set.
            if (products.Count == 1 && products.ElementAt(0).Equals(string.Empty))
            {
                products = new Products(new string[0]);
            }
                

            recipeFragments.Add(val2, products);
            // Writing the fragment map back is what adds it to _recipes when val1 was new.
            _recipes[val1] = recipeFragments;
        }
    }

    /// <summary>
    /// Also returns true for pairs that produce nothing, since those are stored with an empty set.
    /// </summary>
    public bool HasRecipeFor(Ingredient first, Ingredient second)
    {
        if (recipes.ContainsKey(first.ingredientName))
        {
            RecipeFragments recipeFragments = recipes[first.ingredientName];

            if (recipeFragments.ContainsKey(second.ingredientName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null when the pair has no recipe and an empty set when it produces nothing. The
    /// result is the stored set itself, not a copy, and every lookup is logged.
    /// </summary>
    public Products GetProducts(Ingredient first, Ingredient second)
    {
        Products products = null;
        if (recipes.ContainsKey(first.ingredientName))
        {
            RecipeFragments recipeFragments = recipes[first.ingredientName];

            if (recipeFragments.ContainsKey(second.ingredientName))
            {
                products = recipeFragments[second.ingredientName];
            }
        }

        string debugOut = "???";
        if (products != null)
        {
            if (products.Count == 0)
            {
                debugOut = "<nothing>";
            }
            else
            {
                debugOut = products.Aggregate((a, b) => a + ", " + b);
            }
        }

        Debug.Log("RecipeBook Lookup: " + first.ingredientName + " + " + second.ingredientName + " = " + debugOut);

        return products;
    }

    /// <summary>
    /// Loads each product's prefab from Resources by its path in prefabLocationMap. A product with
    /// no entry throws KeyNotFoundException, and an empty set is returned when there is no recipe.
    /// </summary>
    public HashSet<GameObject> GetProductsAsGameObjects(Ingredient first, Ingredient second)
    {
        Products products = GetProducts(first, second);
        HashSet<GameObject> productGameObjects = new HashSet<GameObject>();
        if(products != null)
        {
            foreach(string product in products)
            {
                GameObject prefab = Resources.Load(prefabLocationMap[product]) as GameObject;
                productGameObjects.Add(prefab);
            }
        }
        return productGameObjects;
    }
    

    public IngredientList GetIngredientList()
    {
        return this.allIngredients;
    }

    public Dictionary<string, string> GetIngredientsAndLocationsMap()
    {
        return prefabLocationMap;
    }

    public void ResetPrefabLocationsMap()
    {
        prefabLocationMap = new Dictionary<string, string>();
    }

    /// <summary>
    /// On a duplicate name the first path is kept and an error is logged.
    /// </summary>
    public void AddPrefabLocation(string ingredientName, string prefabLocation)
    {
        if(prefabLocationMap.ContainsKey(ingredientName))
        {
            string message = string.Format("{0}.prefab already exists!\n" +
                "Looks like '{1}.png' is assigned to multiple Assets\n\n", prefabLocation, ingredientName);
            Debug.LogError(message);
        }
        else
        {
            prefabLocationMap.Add(ingredientName, prefabLocation);
        }
    }

    /*
     * MessagePack does not advertise serialization of unity Dictionaries
     * at runtime; recommends to use serialized list with key/value pairings.
     */
    public void SerializeAndSavePrefabLocationsMap()
    {
        // Array order follows the dictionary's enumeration order, and the array replaces
        // prefabLocationData's previous contents.
        KeyValuePairData[] serializedKVArray = new KeyValuePairData[prefabLocationMap.Count];
        int i = 0;

        foreach (KeyValuePair<string, string> kv in prefabLocationMap)
        {
            var serializedKV = new KeyValuePairData();
            serializedKV.Key = kv.Key;
            serializedKV.Value = kv.Value;
            serializedKVArray[i] = serializedKV;
            ++i;
        }
        prefabLocationData.serializedKVArray = serializedKVArray;
    }
}
