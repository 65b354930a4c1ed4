/*
 * Top-level wrapper holding the list of category bases.
 */
using System.Collections.Generic;

public class DataCategories
{
    public List<CategoryBase> data { set; get; }
}
