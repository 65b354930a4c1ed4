/*
 * Holds one category type number together with its list of named groups of child items.
 */
using System.Collections.Generic;

public class CategoryBase
{
    public int categoryType { set; get; }
    public List<CategoryTypeGroup> items { set; get; }
}
