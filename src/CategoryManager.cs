/*
 * Coordinates the category screen. It picks the starting panel from the categories already loaded
 * into APIRequest, runs the API coroutines that tiles request, and passes each result to the
 * detail list or the unit game list panel. After an action ends, panelState decides which panel
 * parts are refreshed, and setting _IsUpdateStatusInPanel to true triggers that refresh. When the
 * category data is missing or empty, the back-to-home panel replaces the list, but only the first
 * time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CategoryManager : MonoBehaviour
{
    public GameObject panelBackToHome;
    public PanelCategoryListController listDefault;
    public PanelCategoryDetailListController detailList;
	public PanelCategoryListGameUnitController listGameUnit;

    public enum categoryPanelState
    {
        showPanelMainVideo = 1,
        showPanelMainStory = 2,
        showPanelMainGame = 3,
        showPanelListVideo = 4,
        showPanelListStory = 5,
        showPanelListGames = 6,
        showPanelListUnitGames = 7
    }

    private bool isOnStartScene = true;
    private int presentTypeValue = -1;
    public categoryPanelState panelState = categoryPanelState.showPanelMainVideo;

	private bool _isUpdateStatusInPanel;

	/// <summary>
	/// Works as a one-shot trigger: assigning true runs CheckPanelStateAfterEndAction and resets
	/// the flag at once, so the getter reads false after any set.
	/// </summary>
	public bool _IsUpdateStatusInPanel
	{
		get { return _isUpdateStatusInPanel; }
		set
		{
			_isUpdateStatusInPanel = value;
			if(_isUpdateStatusInPanel)
			{
				_isUpdateStatusInPanel = false;
				CheckPanelStateAfterEndAction();
			}
		}
	}

    private void Start()
    {
        // presentTypeValue starts at -1, so this first call always passes the duplicate-click
        // check.
        OnClickBtnCtgType(1);
    }

    private void InitScreenListCategoryByType(int type)
    {
        if (APIRequest.instance.dataCategories != null)
        {
            if (APIRequest.instance.dataCategories.data != null)
            {
                if (APIRequest.instance.dataCategories.data.Count > 0)
                {
                    foreach (CategoryBase it in APIRequest.instance.dataCategories.data)
                    {
                        if (it.items.Count > 0)
                        {
                            // The type lookup below does not depend on the current category. Once
                            // any category has an item with sub-items, the result is fixed: either
                            // the first category of the requested type is set up, or every later
                            // pass fails the same lookup and the loop ends at the failure panel.
                            if (it.items.Exists(x => x.items.Count > 0))
                            {
                                int i = APIRequest.instance.dataCategories.data.FindIndex(a => a.categoryType == type);
                                if (i >= 0)
                                {
                                    listDefault.SetUpPanelByType(APIRequest.instance.dataCategories.data[i].categoryType, i);
                                    return;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                    }
                    ShowPanelLoadDataFailed();
                }
                else
                {
                    ShowPanelLoadDataFailed();
                    return;
                }
            }
            else
            {
                ShowPanelLoadDataFailed();
                return;
            }
        }
        else
        {
            ShowPanelLoadDataFailed();
        }
    }

    public void OnClickBack()
    {
        SceneManager.LoadScene("Home");
    }

    public void OnClickBtnCtgType(int btnType)
    {
        // Clicking the type that is already showing does nothing.
        if (btnType != presentTypeValue)
        {
            presentTypeValue = btnType;
            InitScreenListCategoryByType(btnType);
        }
    }

    private void ShowPanelLoadDataFailed()
    {
        // Only the first failure swaps in the back-to-home panel; later failures change nothing.
        if (isOnStartScene)
        {
            isOnStartScene = false;
            panelBackToHome.SetActive(true);
            listDefault.gameObject.SetActive(false);
        }
    }

    public void StartCallAPIDetail(int categoryid, int categoryType, string categoryGame)
    {
        // The request uses the first user in userInfo and the level held by HomeManager.
        StartCoroutine(APIRequest.instance.ApiGetListCategoryByType(APIRequest.instance.userInfo.users[0].id.ToString(),
            HomeManager.idLevel.ToString(), categoryid.ToString(), categoryType, categoryGame, CallbackGetListDetailMainCategory));
    }

    private void CallbackGetListDetailMainCategory(bool result, int categoryType, string categoryName)
    {
        // The result flag is not checked, so the detail list is initialised even when the request
        // failed.
        detailList.InitItem(categoryType, categoryName, 1);
    }

	public void StartCallAPIListGameUnit(int unitID, string unitName)
	{
		StartCoroutine(APIRequest.instance.ApiGetListCategoryGamesInUnit(APIRequest.instance.userInfo.users[0].id.ToString(),
			unitID, unitName, CallbackGetListGameInUnit));
	}

	private void CallbackGetListGameInUnit(bool result, int unitId, string unitName)
	{
		// The static unit id is set before InitItem so that the controller already has it while it
		// builds the list.
		PanelCategoryListGameUnitController.unitID = unitId;
		listGameUnit.InitItem(unitName);
	}

	public void CheckPanelStateAfterEndAction()
	{
		switch (panelState)
		{
			case categoryPanelState.showPanelMainVideo:
				listDefault.RestartAnimBannerBtnByType(1);
				listDefault.ChangeItemsStatusByType();
				break;
			case categoryPanelState.showPanelMainStory:
				listDefault.RestartAnimBannerBtnByType(2);
				listDefault.ChangeItemsStatusByType();
				break;
			case categoryPanelState.showPanelMainGame:
				listDefault.RestartAnimBannerBtnByType(3);
				break;
			case categoryPanelState.showPanelListVideo:
				detailList.ChangeItemsStatusByType();
				break;
			case categoryPanelState.showPanelListStory:
				detailList.ChangeItemsStatusByType();
				break;
			case categoryPanelState.showPanelListGames:
				break;
			case categoryPanelState.showPanelListUnitGames:
				// The banner animation restarts only when the default list is still active behind
				// the unit list.
				if(listDefault.gameObject.activeInHierarchy)
				{
					listDefault.RestartAnimBannerBtnByType(3);
				}
			break;
		}
	}
}
