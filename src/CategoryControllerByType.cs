/*
 * Builds the horizontal rows of one category page from
 * `APIRequest.instance.dataCategories.data[index].items`. `InitItem` first destroys the tiles in
 * every row, then fills rows in order, one `ScrollRect` per sub-category, and writes the row title
 * into the `TMP_Text` of the row's first child. A sub-category with fewer than six items gets one
 * tile per item. One with six or more gets its first six items plus a trailing show-detail tile.
 * The game prefab is used when type is 3, and the video/story prefab otherwise.
 * `SetItemStatusInLocal` later walks the same tiles and updates those whose id is in
 * `CategoryPointData.idStepCompleted`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CategoryControllerByType : MonoBehaviour
{
    public int categoryType;
    public ScrollRect scrollVer;
    /// <summary>
    /// One row per sub-category, matched by position. Each row's first child must carry a
    /// `TMP_Text` for the title. Rows past the number of sub-categories are neither activated nor
    /// hidden here, so they keep their previous active state.
    /// </summary>
    public List<ScrollRect> listChildScrollHor;
    public GameObject itemVideoAndStory;
    public GameObject itemGame;
    public GameObject itemShowDetail;

    /// <summary>
    /// `type` chooses the tile prefab (3 for games) and whether durations are copied (1). `index`
    /// selects the category in `APIRequest.instance.dataCategories.data` and must be in range.
    /// </summary>
    public void InitItem(int type, int index)
    {
        // Tiles are destroyed before the new ones are added. Without this, a second call would
        // append a second set of tiles to every row.
        ClearOldItems();

        SetItemToShow(type, index);
    }

    void SetItemToShow(int type, int index)
    {
        var data = APIRequest.instance.dataCategories.data[index].items;
        // Nothing is built when there are no sub-categories or there are more sub-categories than
        // rows. For example, 4 sub-categories with 3 rows leaves every row empty after the clear.
        if (data.Count > 0 && data.Count <= listChildScrollHor.Count)
        {
            for (int j = 0; j < data.Count; j++)
            {
                listChildScrollHor[j].gameObject.SetActive(true);
                listChildScrollHor[j].transform.GetChild(0).GetComponent<TMP_Text>().text = data[j].categoryName;
                if (data[j].items.Count > 0)
                {
                    // Below six items, every item gets its own tile and no show-detail tile is
                    // added.
                    if (data[j].items.Count < 6)
                    {
                        var listIndexRandom = new List<int>();
                        listIndexRandom.Add(0);
                        // With 1 to 3 items, only index 0 uses the preset image. With 4 items, two
                        // of indices 1..3 are picked, so three of the four tiles are flagged.
                        if (data[j].items.Count > 3)
                        {
                            // The candidates are 1..Count-1, so with 5 items they are 1..4.
                            listIndexRandom.AddRange(GetListIndexRandom(1, data[j].items.Count));
                        }
                        for (int i = 0; i < data[j].items.Count; i++)
                        {
                            GameObject bodyItem;
                            if (type == 3)
                            {
                                bodyItem = Instantiate(itemGame, listChildScrollHor[j].content.transform);
                            }
                            else
                            {
                                bodyItem = Instantiate(itemVideoAndStory, listChildScrollHor[j].content.transform);
                            }
                            // A tile uses the preset image when its position is one of the chosen
                            // indices.
                            if (listIndexRandom.IndexOf(i) != -1)
                            {
                                bodyItem.GetComponent<CategoryItem>().isUsingPresentImage = true;
                            }
                            bodyItem.GetComponent<CategoryItem>().categoryId = data[j].categoryId;
                            bodyItem.GetComponent<CategoryItem>().id = data[j].items[i].id;
                            bodyItem.GetComponent<CategoryItem>().urlImg = data[j].items[i].thumbnailPath;
                            bodyItem.GetComponent<CategoryItem>().itemName = data[j].items[i].name;
                            bodyItem.GetComponent<CategoryItem>().ctgType = type;
                            bodyItem.GetComponent<CategoryItem>().ctgStatus = data[j].items[i].status;
                            // Only type 1 copies the item's duration into the tile.
                            if (type == 1)
                            {
                                bodyItem.GetComponent<CategoryItem>().duration = data[j].items[i].duration;
                            }
                        }
                    }
                    else
                    {
                        // Six or more items: only the first six are shown, whatever the real
                        // count, followed by a tile that opens the full sub-category.
                        List<int> listIndexRandom = new List<int>();
                        listIndexRandom.Add(0);
                        // The candidates are 1..5, the item tiles after the first.
                        listIndexRandom.AddRange(GetListIndexRandom(1, 6));
                        // Iterations 0 to 5 create item tiles, and iteration 6 creates the
                        // show-detail tile. `data[j].items[i]` is therefore only read for i below
                        // 6.
                        for (int i = 0; i < 7; i++)
                        {
                            GameObject bodyItem;
                            if (i < 6)
                            {
                                if (type == 3)
                                {
                                    bodyItem = Instantiate(itemGame, listChildScrollHor[j].content.transform);
                                }
                                else
                                {
                                    bodyItem = Instantiate(itemVideoAndStory, listChildScrollHor[j].content.transform);
                                }
                                if (listIndexRandom.IndexOf(i) != -1)
                                {
                                    bodyItem.GetComponent<CategoryItem>().isUsingPresentImage = true;
                                }
                                bodyItem.GetComponent<CategoryItem>().categoryId = data[j].categoryId;
                                bodyItem.GetComponent<CategoryItem>().id = data[j].items[i].id;
                                bodyItem.GetComponent<CategoryItem>().urlImg = data[j].items[i].thumbnailPath;
                                bodyItem.GetComponent<CategoryItem>().itemName = data[j].items[i].name;
                                bodyItem.GetComponent<CategoryItem>().ctgType = type;
                                bodyItem.GetComponent<CategoryItem>().ctgStatus = data[j].items[i].status;
                                if (type == 1)
                                {
                                    bodyItem.GetComponent<CategoryItem>().duration = data[j].items[i].duration;
                                }
                            }
                            else
                            {
                                // The show-detail tile gets the category id, type and sub-category
                                // name, but no item fields.
                                bodyItem = Instantiate(itemShowDetail, listChildScrollHor[j].content.transform);
                                bodyItem.GetComponent<CategoryItem>().categoryId = data[j].categoryId;
                                bodyItem.GetComponent<CategoryItem>().ctgType = type;
                                bodyItem.GetComponent<CategoryItem>().categoryTypeName = data[j].categoryName;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Create list Ramdom not duplication
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    List<int> GetListIndexRandom(int min, int max)
    {
        // Shuffles the range by sorting it on random keys, then keeps the first two values. With
        // `Range(1, 6)` that is two distinct values from 1 to 5. A range holding fewer than two
        // values returns fewer.
        var rnd = new System.Random();

        // Two distinct values in min..max-1.
        return Enumerable.Range(min, max - min)
           .OrderBy(x => rnd.Next())
           .Take(2)
           .ToList();
    }

    /// <summary>
    /// Unity's `Destroy` takes effect at the end of the frame, so enumerating a transform's
    /// children while destroying them does not skip any. The old children still count in
    /// `childCount` for the rest of this frame.
    /// </summary>
    void ClearOldItems()
    {
        foreach (var scroll in listChildScrollHor)
        {
            if (scroll.content.transform.childCount > 0)
            {
                foreach (Transform item in scroll.content.transform)
                {
                    Destroy(item.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Tiles with id -1 are skipped. Every other tile whose id is in the completed-step list gets
    /// `ChangeSpriteStatus`, and this is done again on each call.
    /// </summary>
    public void SetItemStatusInLocal()
    {
        foreach (var scroll in listChildScrollHor)
        {
            if (scroll.content.transform.childCount > 0)
            {
                foreach (Transform item in scroll.content.transform)
                {
                    int idStep = item.GetComponent<CategoryItem>().id;

                    // `Exists` is a linear scan of the completed list for each tile.
                    if ((idStep != -1) && CategoryPointData.idStepCompleted.Exists(x => { return (x == idStep); }))
                    {
                        item.GetComponent<CategoryItem>().ChangeSpriteStatus();
                    }
                }
            }
        }
    }
}
