/*
 * Set of ingredient names, where HashSet ignores repeated adds, so each name appears once.
 */
using System.Collections.Generic;

public class IngredientList : HashSet<string> { }
