/*
 * Data shapes for a list of game entries; the game unit panel reads only each entry's id and
 * thumbnail path.
 */
using System.Collections.Generic;

public class CategoryListGame
{
    public List<CategoryGameItem> data { set; get; }

}

public class CategoryGameItem
{
    public int id { set; get; }
    public string thumbnailPath { set; get; }
    public string name { set; get; }
    public int cateUnitId { set; get; }
    public int categoryType { set; get; }
    public int status { set; get; }
}
