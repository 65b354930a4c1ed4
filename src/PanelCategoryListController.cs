using DG.Tweening;
using System.Collections.Generic;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
#if UNITY_EDITOR
using UEditor = UnityEditor.Editor;
#endif


public class PanelCategoryListController : MonoBehaviour
{
    public GameObject banner;
    public GameObject btnVideo;
    public GameObject btnStory;
    public GameObject btnGame;
    public GameObject typeVideo;
    public GameObject typeStory;
    public GameObject typeGame;
    public List<Sprite> imageBannerCategoryType;
    public List<Sprite> imageBgCategoryType;
    private CategoryManager categoryManager;

    void Awake()
    {
        categoryManager = GetComponentInParent<CategoryManager>();
    }

    void SetBgAndBannerByType(int type)
    {
        switch (type)
        {
            case 1:
                GetComponent<Image>().sprite = imageBgCategoryType[1];
                banner.GetComponent<Image>().sprite = imageBannerCategoryType[1];
                btnVideo.transform.GetChild(0).gameObject.SetActive(true);
                btnVideo.GetComponentInChildren<Animator>().SetInteger("actNumVideo", 2);

                btnStory.transform.GetChild(0).gameObject.SetActive(false);
                btnStory.GetComponentInChildren<Animator>().SetInteger("actNumStory", 1);

                btnGame.transform.GetChild(0).gameObject.SetActive(false);
                btnGame.GetComponentInChildren<Animator>().SetInteger("actNumGame", 1);

                break;
            case 2:
                GetComponent<Image>().sprite = imageBgCategoryType[2];
                banner.GetComponent<Image>().sprite = imageBannerCategoryType[2];

                btnVideo.transform.GetChild(0).gameObject.SetActive(false);
                btnVideo.GetComponentInChildren<Animator>().SetInteger("actNumVideo", 1);

                btnStory.transform.GetChild(0).gameObject.SetActive(true);
                btnStory.GetComponentInChildren<Animator>().SetInteger("actNumStory", 2);

                btnGame.transform.GetChild(0).gameObject.SetActive(false);
                btnGame.GetComponentInChildren<Animator>().SetInteger("actNumGame", 1);
                break;
            case 3:
                GetComponent<Image>().sprite = imageBgCategoryType[3];
                banner.GetComponent<Image>().sprite = imageBannerCategoryType[3];

                btnVideo.transform.GetChild(0).gameObject.SetActive(false);
                btnVideo.GetComponentInChildren<Animator>().SetInteger("actNumVideo", 1);

                btnStory.transform.GetChild(0).gameObject.SetActive(false);
                btnStory.GetComponentInChildren<Animator>().SetInteger("actNumStory", 1);

                btnGame.transform.GetChild(0).gameObject.SetActive(true);
                btnGame.GetComponentInChildren<Animator>().SetInteger("actNumGame", 2);
                break;
            default:
                break;
        }
    }

    public void SetUpPanelByType(int categoryType, int index)
    {
        switch (categoryType)
        {
            case 1:
                SetBgAndBannerByType(1);

                typeVideo.SetActive(true);
                typeStory.SetActive(false);
                typeGame.SetActive(false);

                typeVideo.GetComponent<CategoryControllerByType>().InitItem(1, index);
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainVideo;
                break;
            case 2:
                SetBgAndBannerByType(2);

                typeVideo.SetActive(false);
                typeStory.SetActive(true);
                typeGame.SetActive(false);

                typeStory.GetComponent<CategoryControllerByType>().InitItem(2, index);
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainStory;
                break;
            case 3:
                SetBgAndBannerByType(3);
                typeVideo.SetActive(false);
                typeStory.SetActive(false);
                typeGame.SetActive(true);
                typeGame.GetComponent<CategoryControllerByType>().InitItem(3, index);
                categoryManager.panelState = CategoryManager.categoryPanelState.showPanelMainGame;
                break;
            default:
                break;
        }
    }

    public void RestartAnimBannerBtnByType(int type)
    {
        switch (type)
        {
            case 1:
                btnVideo.GetComponentInChildren<Animator>().SetInteger("actNumVideo", 3);
                btnStory.GetComponentInChildren<Animator>().SetInteger("actNumStory", 1);
                btnGame.GetComponentInChildren<Animator>().SetInteger("actNumGame", 1);
                break;
            case 2:
                btnVideo.GetComponentInChildren<Animator>().SetInteger("actNumVideo", 1);
                btnStory.GetComponentInChildren<Animator>().SetInteger("actNumStory", 3);
                btnGame.GetComponentInChildren<Animator>().SetInteger("actNumGame", 1);
                break;
            case 3:
                btnVideo.GetComponentInChildren<Animator>().SetInteger("actNumVideo", 1);
                btnStory.GetComponentInChildren<Animator>().SetInteger("actNumStory", 1);
                btnGame.GetComponentInChildren<Animator>().SetInteger("actNumGame", 3);
                break;
            default:
                break;
        }
    }

    public void ChangeItemsStatusByType()
    {
        if (typeVideo.activeSelf)
        {
            typeVideo.GetComponent<CategoryControllerByType>().SetItemStatusInLocal();
        }
        if (typeStory.activeSelf)
        {
            typeStory.GetComponent<CategoryControllerByType>().SetItemStatusInLocal();
        }
    }
}
