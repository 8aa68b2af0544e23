/*
 * Map from first-ingredient name to RecipeFragments, forming the two-level recipe lookup.
 */
using System.Collections.Generic;

public class Recipes : Dictionary<string, RecipeFragments> {
}
