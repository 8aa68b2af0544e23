/*
 * Map from second-ingredient name to Products, one per first ingredient in Recipes.
 */
using System.Collections.Generic;

public class RecipeFragments : Dictionary<string, Products>
{

}
