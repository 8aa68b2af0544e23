using UnityEngine;

/// <summary>
/// The recipe table imported from a spreadsheet (Recipes.asset), one row per recipe.
/// </summary>
public class RecipesAsset : ScriptableObject
{
    public RecipesAssetData[] dataArray;
}
