using System;

/// <summary>
/// One recipe: Ingredient1 and Ingredient2 together give the Products.
/// </summary>
[Serializable]
public class RecipesAssetData
{
    public string Ingredient1;
    public string Ingredient2;
    public string[] Products;
}
