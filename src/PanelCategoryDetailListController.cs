/*
 * Shows one page of a category's entries, keeping only those whose unit the user has completed in
 * the current level. InitItem clears the previous page and calls InstantiateListItem1, which
 * filters APIRequest.instance.categoryDataList through FilterByUnitCompleted and cuts one page in
 * TakeAPageByList, which also sets the arrows and page label. It then spawns a CategoryItem per
 * entry into the common or game scroll view and records the list state on the parent
 * CategoryManager. categoryType, categoryName and currentPage persist between calls, so
 * OnClickNextDetail can reload a neighbouring page and OnClickBack can restore the matching main
 * panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System;
using System.IO.Compression;
using PelraTroDemoBasicUtilities;

public class PanelCategoryDetailListController : MonoBehaviour
{
    public TMP_Text title;
    public ScrollRect scrollViewCommon;
    public ScrollRect scrollViewGame;
    public GameObject itemCommon;
    public GameObject itemGame;
    public GameObject contentRealCommon;
    public GameObject contentRealGame;
    public GameObject itemNextCommon;
    public GameObject itemPreviousCommon;
    public GameObject itemNextGames;
    public GameObject itemPreviousGames;
    public TMP_Text txtPage;

    /// <summary>
    /// Optional; when assigned, OnEnable calls SetBlockValue(true) on it each time the panel is
    /// shown.
    /// </summary>
    [SerializeField] private ControlScrollByArrow scrollByArrow;

    /// <summary>
    /// -1 until a page is built; 1, 2 and 3 map to the video, story and games list states, and any
    /// other value goes to the common view with no state change.
    /// </summary>
    private int categoryType = -1;
    private string categoryName = "";
    /// <summary>
    /// Entries per page: 45 completed entries give pages of 20, 20 and 5.
    /// </summary>
    private readonly int pageSize = 20;
    /// <summary>
    /// 1-based; TakeAPageByList skips pageSize * (currentPage - 1) entries.
    /// </summary>
    private int currentPage = 1;
    /// <summary>
    /// Found once in Awake from the parents and used by every build and by OnClickBack, so the
    /// panel must sit under a CategoryManager.
    /// </summary>
    private CategoryManager categoryManager;

    private void Awake()
    {
        categoryManager = GetComponentInParent<CategoryManager>();
    }

    private void OnEnable()
    {
        if (scrollByArrow)
        {
            scrollByArrow.SetBlockValue(true);
        }
    }

    /// <summary>
    /// Old items, arrows and page label are cleared before the new page is built, so pages never
    /// stack.
    /// </summary>
    public void InitItem(int type, string name, int curPage)
    {
        CleanItems();
        InstantiateListItem1(type, name, curPage);
    }

    /// <summary>
    /// Coroutine form of the page build: the content's ContentSizeFitter is off while items spawn
    /// and back on after WaitForEndOfFrame, so the content is sized once for the finished set.
    /// Unlike InstantiateListItem1, it does not check the data list, hide the default list or set
    /// the panel state.
    /// </summary>
    IEnumerator InstantiateListItem(int type, string name, int curPage)
    {
        categoryType = type;
        currentPage = curPage;
        categoryName = name;
        // A null or empty name keeps the title from the previous page.
        if (!string.IsNullOrEmpty(categoryName)) {
            title.text = categoryName;
        }
        

        // Types 1 and 2 share the common view and type 3 uses the game view; any other type leaves
        // both views as they were.
        if (type == 1 || type == 2)
        {
            scrollViewCommon.gameObject.SetActive(true);
            scrollViewCommon.content.GetComponent<ContentSizeFitter>().enabled = false;
            scrollViewGame.gameObject.SetActive(false);
        }
        else if (type == 3)
        {
            scrollViewCommon.gameObject.SetActive(false);
            scrollViewGame.gameObject.SetActive(true);
            scrollViewGame.content.GetComponent<ContentSizeFitter>().enabled = false;
        }

        List<CategoryChildItem> pageItems = FilterByUnitCompleted();
        // Index 0 is always marked.
        List<int> listIndexRandom = new List<int>() { 0 };
        // With three or fewer entries only index 0 is marked.
        if (pageItems.Count > 3)
        {
            listIndexRandom.AddRange(GetListIndexRandom(1, pageItems.Count));
        }

        for (int i = 0; i < pageItems.Count; i++)
        {
            GameObject itemTemp;
            // Only type 3 uses the game prefab; every other type, known or not, spawns into the
            // common content.
            if (type == 3)
            {
                itemTemp = Instantiate(itemGame, contentRealGame.transform);
            }
            else
            {
                itemTemp = Instantiate(itemCommon, contentRealCommon.transform);
            }


            CategoryItem item = itemTemp.GetComponent<CategoryItem>();
            if(listIndexRandom.IndexOf(i) != -1)
            {
                item.isUsingPresentImage = true;
            }
            item.id = pageItems[i].id;
            item.urlImg = pageItems[i].thumbnailPath;
            item.itemName = pageItems[i].name;
            item.ctgType = pageItems[i].categoryType;
            item.ctgStatus = pageItems[i].status;
            // Only video entries (type 1) pass a duration; other items keep the prefab's value.
            if (type == 1)
            {
                item.duration = pageItems[i].duration;
            }
        }


        // Re-enabling the fitter after the frame ends lets it size the content around the new
        // children.
        yield return new WaitForEndOfFrame();
        if (type == 1 || type == 2)
        {
            scrollViewCommon.content.GetComponent<ContentSizeFitter>().enabled = true;
        }
        else if (type == 3)
        {
            scrollViewGame.content.GetComponent<ContentSizeFitter>().enabled = true;
        }
    }

    /// <summary>
    /// Synchronous build used by InitItem. When categoryDataList.data is null or empty it does
    /// nothing, leaving the panel cleared but otherwise unchanged. Otherwise it shows this panel,
    /// hides the manager's default list, picks the view, spawns the page and records the list
    /// state.
    /// </summary>
    void InstantiateListItem1(int type, string name, int curPage)
    {
        if (APIRequest.instance.categoryDataList.data != null)
        {
            if(APIRequest.instance.categoryDataList.data.Count > 0) 
            {
                // If the panel was hidden, activating it also runs OnEnable.
                gameObject.SetActive(true);

                // These must be stored before FilterByUnitCompleted, which reads categoryType to
                // pick the matching key and currentPage to pick the page.
                categoryType = type;
                currentPage = curPage;
                categoryName = name;
                if (!string.IsNullOrEmpty(categoryName)) {
                    title.text = categoryName;
                }
                    

                
                // OnClickBack turns the default list back on.
                categoryManager.listDefault.gameObject.SetActive(false);
 

                if (type == 1 || type == 2)
                {
                    scrollViewCommon.gameObject.SetActive(true);
                    scrollViewGame.gameObject.SetActive(false);
                }
                else if (type == 3)
                {
                    scrollViewCommon.gameObject.SetActive(false);
                    scrollViewGame.gameObject.SetActive(true);
                }

                // At most pageSize entries; an empty result spawns nothing, but the panel still
                // opens.
                List<CategoryChildItem> pageItems = FilterByUnitCompleted();
                List<int> listIndexRandom = new List<int>() { 0 };
                // Beyond three entries, two distinct random indices from 1 to Count-1 are marked
                // as well; for example, 20 entries mark 0 plus two of 1..19, three items in all.
                if (pageItems.Count > 3)
                {
                    listIndexRandom.AddRange(GetListIndexRandom(1, pageItems.Count));
                }

                for (int i = 0; i < pageItems.Count; i++)
                {
                    GameObject itemTemp;
                    if (type == 3)
                    {
                        itemTemp = Instantiate(itemGame, contentRealGame.transform);
                    }
                    else
                    {
                        itemTemp = Instantiate(itemCommon, contentRealCommon.transform);
                    }


                    CategoryItem item = itemTemp.GetComponent<CategoryItem>();
                    // Marked indices get isUsingPresentImage; the rest keep the prefab's value.
                    if(listIndexRandom.IndexOf(i) != -1)
                    {
                        item.isUsingPresentImage = true;
                    }
                    item.id = pageItems[i].id;
                    item.urlImg = pageItems[i].thumbnailPath; 
                    item.itemName = pageItems[i].name;
                    item.ctgType = pageItems[i].categoryType;
                    item.ctgStatus = pageItems[i].status;
                    if (type == 1)
                    {
                        item.duration = pageItems[i].duration;
                    }
                }
  
                // Rebuilding at once sizes the content for the new items in this same frame,
                // instead of waiting for the end of the frame as the coroutine does.
                if (type == 1 || type == 2)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(scrollViewCommon.content);
                }
                else if (type == 3)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(scrollViewGame.content);
                }

                // Records the list state for the type; OnClickBack maps it back to the matching
                // main state.
                if (type == 1)
                {
                    categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListVideo;
                }
                if (type == 2)
                {
                    categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListStory;
                }
                if (type == 3)
                {
                    categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListGames;
                }
            }
        }
    }

    /// <summary>
    /// Two distinct values in min..max-1: the indices after the first item that get a gift too.
    /// </summary>
    List<int> GetListIndexRandom(int min, int max)
    {
        // Only called when Count exceeds 3, so the range always holds at least three values and
        // two distinct ones come back; for example, (1, 5) shuffles 1, 2, 3, 4 and may return 3
        // and 1.
        System.Random rnd = new System.Random();
        // Shuffles the range and keeps two values, the two items marked besides index 0.
        return Enumerable.Range(min,max - min).OrderBy(x => rnd.Next()).Take(2).ToList();
    }

    /// <summary>
    /// Reloads the stored type and name on the neighbouring page. The limits come from the arrows,
    /// which SetTextPagesToLabel shows only where a neighbour exists; a page past the end gives an
    /// empty list, and page 0 gives a negative skip that Skip treats as zero.
    /// </summary>
    public void OnClickNextDetail(bool isNext) {
        if (isNext)
        {
            InitItem(categoryType, categoryName, currentPage + 1);
        }
        else
        {
            InitItem(categoryType, categoryName, currentPage - 1);
        }
    }

    /// <summary>
    /// Shows the default list again, hides this panel and sets the main state for the stored type;
    /// a type outside 1 to 3 leaves the state unchanged. It then sets the manager's
    /// _IsUpdateStatusInPanel flag to true.
    /// </summary>
    public void OnClickBack()
    {
        categoryManager.listDefault.gameObject.SetActive(true);
        gameObject.SetActive(false);
        if (categoryType == 1)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainVideo;
        }
        if (categoryType == 2)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainStory;
        }
        if (categoryType == 3)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainGame;
        }
        categoryManager._IsUpdateStatusInPanel = true;
    }

    /// <summary>
    /// Destroys every spawned item in both contents and hides both arrow pairs and the page label,
    /// so each build starts blank; Destroy takes effect at the end of the frame.
    /// </summary>
    private void CleanItems()
    {
        if(contentRealCommon.transform.childCount > 0)
        {
            foreach (Transform child in contentRealCommon.transform)
            {
                Destroy(child.gameObject);
            }
        }
        itemNextCommon.SetActive(false);
        itemPreviousCommon.SetActive(false);

        if (contentRealGame.transform.childCount > 0)
        {
            foreach (Transform child in contentRealGame.transform)
            {
                Destroy(child.gameObject);
            }
        }
        itemNextGames.SetActive(false);
        itemPreviousGames.SetActive(false);
        txtPage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the entries of the full category list whose unit appears as a key in the user's
    /// unitPoints for HomeManager.idLevel, then cuts the page. A missing or empty map, or an
    /// unknown type, gives an empty list and leaves the paging controls hidden.
    /// </summary>
    private List<CategoryChildItem> FilterByUnitCompleted()
    {
        // A level with no entry in levelInfos has no finished unit yet.
        LevelInfo levelInfo;
        APIRequest.instance.profileUser.data.levelInfos.TryGetValue(HomeManager.idLevel.ToString(), out levelInfo);
        // levelInfo stays null after a failed TryGetValue, so the null-conditional yields a null
        // map instead of throwing.
        Dictionary<string, System.Object> listCompleted = levelInfo?.unitPoints;
        List<CategoryChildItem> listCompletedFilter = new List<CategoryChildItem>();
        if (listCompleted != null)
        {
            if (listCompleted.Count > 0)
            {
                switch (categoryType)
                {
                    case 1:
                    case 2:
                        foreach (var item in APIRequest.instance.categoryDataList.data)
                        {
                            // Video and story entries match on cateUnitId as a string: cateUnitId
                            // 12 is kept when unitPoints has the key "12", and the point value is
                            // not read.
                            if (listCompleted.ContainsKey(item.cateUnitId.ToString()))
                            {
                                listCompletedFilter.Add(item);
                            }
                        }
                        break;
                    case 3:
                        foreach (var item in APIRequest.instance.categoryDataList.data)
                        {
                            // Game entries match on their own id instead.
                            if (listCompleted.ContainsKey(item.id.ToString()))
                            {
                                listCompletedFilter.Add(item);
                            }
                        }
                        break;
                    default:
                        // An unknown type returns the empty list without setting the paging
                        // controls.
                        return listCompletedFilter;
                }
                return TakeAPageByList(listCompletedFilter);
            }
        }
        return listCompletedFilter;
    }

    /// <summary>
    /// Returns the entries of currentPage, up to pageSize. With 45 entries, page 3 skips 40 and
    /// returns 5; page 4 skips 60, which is not below 45, so it returns an empty list and the page
    /// controls stay hidden.
    /// </summary>
    private List<CategoryChildItem> TakeAPageByList(List<CategoryChildItem> inputList)
    {
        int totalItems = inputList.Count;
        int skips = pageSize * (currentPage - 1);
        if (skips < totalItems)
        {
            SetTextPagesToLabel(inputList);
            return inputList.Skip(skips).Take(pageSize).ToList();
        }
        return new List<CategoryChildItem>();
    }

    /// <summary>
    /// Arrows for the game view (type 3) or the common view (all other types) follow the page count
    /// rounded up. For 45 entries there are 3 pages: page 1 shows only Next, page 3 only Previous,
    /// page 2 both; a single page hides both.
    /// </summary>
    private void SetTextPagesToLabel(List<CategoryChildItem> inputList) {
        int totalPage = Mathf.CeilToInt((float)inputList.Count / pageSize);
        if (categoryType == 3)
        {
            if (totalPage > 1)
            {
                if (currentPage == 1)
                {
                    itemNextGames.SetActive(true);
                    itemPreviousGames.SetActive(false);
                }
                else if (currentPage == totalPage)
                {
                    itemNextGames.SetActive(false);
                    itemPreviousGames.SetActive(true);
                }
                else
            {
                    itemNextGames.SetActive(true);
                    itemPreviousGames.SetActive(true);
                }
            }
            else
            {
                itemNextGames.SetActive(false);
                itemPreviousGames.SetActive(false);
            }
        }
        else
        {
            if (totalPage > 1)
            {
                if (currentPage == 1)
                {
                    itemNextCommon.SetActive(true);
                    itemPreviousCommon.SetActive(false);
                }
                else if (currentPage == totalPage)
                {
                    itemNextCommon.SetActive(false);
                    itemPreviousCommon.SetActive(true);
                }
                else
                {
                    itemNextCommon.SetActive(true);
                    itemPreviousCommon.SetActive(true);
                }
            }
            else
            {
                itemNextCommon.SetActive(false);
                itemPreviousCommon.SetActive(false);
            }
        }

        // The label, for example "2/3", shows only when there is more than one page; otherwise it
        // stays hidden from CleanItems.
        if (totalPage > 1)
        {
            txtPage.gameObject.SetActive(true);
            txtPage.text = string.Format("{0}/{1}", currentPage, totalPage);
        }
    }
    /// <summary>
    /// Refreshes the common view only: each item whose id is not -1 and appears in
    /// CategoryPointData.idStepCompleted calls ChangeSpriteStatus. Game items are not visited.
    /// </summary>
    public void ChangeItemsStatusByType()
    {
        if (contentRealCommon.transform.childCount > 0)
        {
            foreach (Transform child in contentRealCommon.transform)
            {
                int idStep = child.GetComponent<CategoryItem>().id;
                if(idStep != -1)
                {
                    if (CategoryPointData.idStepCompleted.Exists(x => x == idStep)) {
                        child.GetComponent<CategoryItem>().ChangeSpriteStatus();
                    }
                }
            }
        }
    }
}
