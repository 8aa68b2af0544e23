/*
 * Set of product names for one recipe, built from an array with duplicates merged.
 */
using System.Collections.Generic;

public class Products : HashSet<string>
{
    public Products(string[] productNames) : base(productNames) {}
}
