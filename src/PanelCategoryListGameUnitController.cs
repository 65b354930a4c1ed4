/*
 * Shows the games of one unit in a scroll view, built from APIRequest.instance.categoryListGame,
 * with a retry view when that list is null or empty. InitItem sets the upper-cased title, spawns
 * one CategoryItemGameUnit per game with its id and thumbnail, and records the unit-games state on
 * the parent CategoryManager. OnClickBack hides the panel, clears the items and picks the previous
 * state from whether the default list is visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PanelCategoryListGameUnitController : MonoBehaviour
{
    public ScrollRect scrollViewGame;
    public TMP_Text title;
    public GameObject loading;
    public GameObject retry;
    public GameObject itemGame;
    /// <summary>
    /// Both scrollers are optional; OnEnable calls SetBlockValue(true) on whichever are assigned.
    /// </summary>
    [SerializeField] private ControlScrollByArrow scrollByArrow;
    [SerializeField] private ControlScrollByArrow scrollByArrowFullList;
    public static int unitID = -1;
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
        if (scrollByArrowFullList)
        {
            scrollByArrowFullList.SetBlockValue(true);
        }
    }

    /// <summary>
    /// Adds items without clearing the content, so it relies on OnClickBack's CleanItems having run
    /// since the last build. unitName must not be null, since ToUpper is called on it before any
    /// check.
    /// </summary>
    public void InitItem(string unitName)
    {
        title.text = unitName.ToUpper();
        if (APIRequest.instance.categoryListGame.data != null)
        {
            if (APIRequest.instance.categoryListGame.data.Count > 0)
            {
                gameObject.SetActive(true);
                loading.SetActive(true);
                List<CategoryGameItem> games = APIRequest.instance.categoryListGame.data;

                for (int i = 0; i < games.Count; i++)
                {
                    CategoryItemGameUnit item = Instantiate(itemGame, scrollViewGame.content.transform).GetComponent<CategoryItemGameUnit>();
                    item.id = games[i].id;
                    item.urlImg = games[i].thumbnailPath;
                }
                
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListUnitGames;
                loading.SetActive(false);
                return;
            }
            // An empty list shows the retry view, just as a null one does.
            ShowLoadDataFailed();
        }
        else
        {
            ShowLoadDataFailed();
        }
    }

    private void ShowLoadDataFailed()
    {
        gameObject.SetActive(true);
        retry.SetActive(true);
    }

    public void OnClickRetry()
    {

    }

    public void OnClickBack()
    {
        gameObject.SetActive(false);
        CleanItems();
        // The state returned to depends on what lies underneath: the main game state when the
        // default list is visible, the games list state otherwise.
        if (categoryManager.listDefault.gameObject.activeInHierarchy)
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainGame;
        }
        else
        {
            categoryManager.panelState = CategoryManager.categoryPanelState.showPanelListGames;
        }
    }

    private void CleanItems()
    {
        if (scrollViewGame.content.transform.childCount > 0)
        {
            foreach (Transform child in scrollViewGame.content.transform)
            {
                Destroy(child.gameObject);
            }
        }
        // Hiding the retry view here keeps it from showing after a later successful InitItem.
        retry.SetActive(false);
    }
}
