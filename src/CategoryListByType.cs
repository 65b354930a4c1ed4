/*
 * Data shapes for a flat list of category entries; the detail panel matches each entry's
 * cateUnitId or id against the user's completed units.
 */
using System.Collections.Generic;

public class CategoryListByType
{
    public List<CategoryChildItem> data { set; get; }
}

public class CategoryChildItem
{
    public int id { set; get; }
    public string thumbnailPath { set; get; }
    public string name { set; get; }
    public int duration { set; get; }
    public int cateUnitId { set; get; }
    public int categoryType { set; get; }
    public int status { set; get; }
}
