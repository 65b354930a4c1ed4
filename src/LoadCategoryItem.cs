/*
 * Opens an item by id. It asks APIRequest for the item's game info and, on success, stores the id
 * and the URL on APIRequest and loads the CategoryDetail scene on top of the current one. A failed
 * request shows a popup with a localized network message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class LoadCategoryItem : MonoBehaviour
{
    public GameObject PopUp;
    public CanvasScaler Canvas;

    public void LoadItem(int exerciseID)
    {
        Debug.Log(string.Format("[Category] Getting item with ID = {0}", exerciseID));
        if (APIRequest.instance != null)
        {
            StartCoroutine(APIRequest.instance.ApiGetGameInfo(exerciseID, CallbackApiGetGameInfo));
        }
    }

    private void CallbackApiGetGameInfo(bool result, int exerciseID, string url)
    {
        if (result)
        {
            // A successful reply with no data or an empty URL only logs a message and leaves the
            // current scene as it is.
            if (APIRequest.instance.dicData[exerciseID.ToString()] != null && !string.IsNullOrEmpty(url))
            {
                Debug.Log("[Category] URL is " + url);
                APIRequest.instance.CategoryExerciseID = exerciseID;
                APIRequest.instance.CategoryURL = url;
                LoadGame();
            }
            else
            {
                Debug.Log("[Category] Getting data failed.");
                return;
            }
        }
        else
        {
            DoPopUp();
        }
    }

    private void LoadGame()
    {
        // Additive loading keeps the category scene underneath, and the background music is paused
        // while the detail is open.
        SceneManager.LoadScene("CategoryDetail", LoadSceneMode.Additive);
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }

    private void DoPopUp()
    {
        GameObject panelPopup = Instantiate(PopUp, Canvas.transform);
        panelPopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
        panelPopup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = Lean.Localization.LeanLocalization.GetTranslationText("message/networkDisconnected", null, true);
        // Falls back to a fixed English message when the translation comes back blank.
        if (panelPopup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text.Trim().Equals(string.Empty))
        {
            panelPopup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = "Download failed.";
        }
    }
}
