/*
 * A named category group holding its own list of child items.
 */
using System.Collections.Generic;

public class CategoryTypeGroup
{
    public int categoryId { set; get; }
    public string categoryName { set; get; }
    public List<CategoryChildItem> items { set; get; }
}
