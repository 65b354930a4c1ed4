/*
 * Drives the loading screen of the category detail scene. `Start` begins downloading the exercise
 * file into the local category folder with the controller's cancellation token and starts the fake
 * progress coroutine. `Update` watches connectivity, the `DataGameMapper` counters and the
 * progress slider. From these it decides when to switch to slow-network progress, show the
 * lost-connection popup, or ask whether to quit or keep waiting. A successful download leads,
 * after 1.3 s, to setting `DetailController._StartInstantiateGames`, which makes the controller
 * build the game.
 */
using Cysharp.Threading.Tasks;

using Lean.Localization;

using System;
using System.Collections;
using System.Threading;

using UnityEngine;
using UnityEngine.SceneManagement;

public class CategoryDetailLoader : LoadingPanelController
{
    /// <summary>
    /// Supplies the cancellation token and receives the start trigger, so it must be assigned
    /// before `Start` runs.
    /// </summary>
    public CategoryDetailController DetailController;


    void Start()
    {
        var apiInstance = APIRequest.instance;
        if (apiInstance != null)
        {
            // The download runs as a fire-and-forget task. If `APIRequest.instance` is missing,
            // nothing is downloaded.
            DownloadAsset(apiInstance.CategoryExerciseID, apiInstance.CategoryURL).Forget();
        }
        timerNetworkError = timerLoad99 = 0;
        cortinFakeLoading = StartCoroutine(FakeLoading(false));
        timerLoading = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (!CheckInternetConnection.CheckConnectionNow() && panelLoading.gameObject.activeSelf)
        {
            timerNetworkError += Time.deltaTime;
            // The lost-network popup appears once, after 30 s of being offline in total while the
            // panel is visible, and the download is given up.
            if (timerNetworkError >= 30f && !isStopDownload)
            {
                isStopDownload = true;
                ShowMessageLostInternetConnection();
            }
        }
        // Progress checks run only after the controller's `Start` raises `isStartGetResourcesGame`
        // and a file total is known.
        if (isStartGetResourcesGame && DataGameMapper.totalFileLoad != 0)
        {
            timerLoading += Time.deltaTime;
            if (DataGameMapper.fileLoaded < DataGameMapper.totalFileLoad)
            {
                if (!isSlowNetworkSpeed)
                {
                    // After 50 s, if some files other than videos are still missing, the fake
                    // progress restarts once in slow-network mode.
                    if (timerLoading > 50 && DataGameMapper.fileLoaded < DataGameMapper.totalFileLoad - DataGameMapper.videoFilesNumber)
                    {
                        isSlowNetworkSpeed = true;
                        Debug.Log("Chuyen sang fake loading mang cham!!!");
                        StopCoroutine(cortinFakeLoading);
                        cortinFakeLoading = StartCoroutine(FakeLoading(true));
                    }
                }
                if (!isStopDownload)
                {
                    // Gives up once errors exceed twice the file count. For example, 10 files
                    // allow 20 errors, and the 21st stops the download.
                    if (DataGameMapper.errorTimesDownload > DataGameMapper.totalFileLoad * 2)
                    {
                        isStopDownload = true;
                        ShowMessageLostInternetConnection();
                    }
                }

                // Once the slider has stayed at 99% or more for 60 s, the quit-or-wait dialog is
                // shown. The timer then exceeds 60, so the dialog is not shown again.
                if (panelLoading._slider.value >= 0.99 && timerLoad99 <= 60f)
                {
                    timerLoad99 += Time.deltaTime;
                    if (timerLoad99 >= 60f)
                    {
                        ShowPanelQuitOrContinueWaiting();
                    }
                }
            }
            else
            {
                // When every file is loaded, any extra waiting is stopped and
                // `isStartGetResourcesGame` is cleared, so this block stops running.
                if (coroutineContinueWaiting != null)
                {
                    StopCoroutine(coroutineContinueWaiting);
                }
                AuditLoadGamePart.reloadOrLearnAgain = false;
                isSlowNetworkSpeed = false;
                isStartGetResourcesGame = false;
                if (!isLoadding1Lan)
                {
                    isLoadding1Lan = true;
                }
            }
        }

        // The percentage is floored. For example, 0.456 shows "Loading...45%".
        panelLoading.textLoading.text = "Loading..." + (int)(Mathf.Floor(panelLoading._slider.value * 100)) + "%";
    }

    private async UniTaskVoid DownloadAsset(int exerciseID, string url)
    {
        var strSaveAs = LocalPathUtils.GetCategoryDetailItemData(exerciseID.ToString());
        var cancelToken = DetailController.CancellationTokenSource;
        var retry = 0;
        var gameInfo = APIRequest.instance.dicData[exerciseID.ToString()];
        if (string.IsNullOrEmpty(gameInfo.pack_file_window))
        {
            // Without a pack file, the download is saved as `.mp4`, the same path
            // `GetDataGameVideo` points the video at.
            strSaveAs += string.IsNullOrEmpty(gameInfo.pack_file_window) ? ".mp4" : "";
        }

        Downloader.Instance.DownloadFile((LocalPathUtils.domain + url), strSaveAs, cancelToken, FinishedDownloading, retry).Forget();
    }

    /// <summary>
    /// Only success is handled here. A failed download is left to the timers and error counters in
    /// `Update`.
    /// </summary>
    private void FinishedDownloading(bool result, string fileLocalPath, int assetID)
    {
        if (result)
        {
            Debug.Log("[Category] File [" + fileLocalPath + "] loaded.");
            StartCoroutine(FinishedLoading2());
        }
    }

    IEnumerator FinishedLoading2()
    {
        // Waits 1.3 s before triggering the controller. Exceptions thrown while setting the
        // trigger are logged instead of stopping the coroutine.
        yield return new WaitForSeconds(1.3f);
        Debug.Log("[test3]28");
        try
        {
            if (DetailController != null)
            {
                Debug.Log("[test3]29");
                DetailController._StartInstantiateGames = true;
                Debug.Log("[test3]30");
            }
        }
        catch (Exception e)
        {
            Debug.Log($"[test3] 9{e.StackTrace}");
        }
        Debug.Log("[test3]31");
    }

    void ShowMessageLostInternetConnection()
    {
        // Showing the network error also leaves the detail scene, first, so the category canvas
        // (the PopupRoot, hidden while the detail runs) is shown again to hold the popup.
        DetailController.UnloadCategoryDetail();

        // The popup is parented to PopupRoot, which the unload above made active again, and moved
        // to last sibling so it draws on top.
        GameObject popup = Instantiate(HomeManager.instance.PanelPopUpPanelThongBao, GameObject.FindGameObjectWithTag("PopupRoot").transform);
        popup.transform.SetAsLastSibling();
        popup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
        popup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");

        // Falls back to a fixed English text when the translation is empty.
        if (popup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text.Trim().Equals(string.Empty))
        {
            popup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = "Download failed.";
        }
    }

    /// <summary>
    /// "Close" clears the loading flag, cancels the download and loads the Categories scene. "Wait"
    /// gives the download another 120 s before the lost-connection popup is shown.
    /// </summary>
    void ShowPanelQuitOrContinueWaiting()
    {
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                LeanLocalization.GetTranslationText("message/retryConnection"), "",
                LeanLocalization.GetTranslationText("common/close"), LeanLocalization.GetTranslationText("common/wait"),
                PopupManager.DialogType.YesNoDialog, gameplayController.canvas_2,
                new PopupManager.dialogAnswer(() =>
                {
                    isStartGetResourcesGame = false;
                    DetailController.UseCancellationTokenSource();
                    SceneManager.LoadScene("Categories");
                }),
                new PopupManager.dialogAnswer(() =>
                {
                    coroutineContinueWaiting = StartCoroutine(WaitMoreTimesToLoadResource());
                }), null);
    }

    IEnumerator WaitMoreTimesToLoadResource()
    {
        yield return new WaitForSeconds(120f);
        ShowMessageLostInternetConnection();
    }
}
