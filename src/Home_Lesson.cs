/*
 * Drives one lesson button on the home roadmap: it shows the lesson's stars, and on a click it
 * decides whether to open the lesson, block it, or show an unlock or upgrade popup. FillStar reads
 * the score from HomeManager.dicTotalLesson. OnClickLesson checks connectivity and copies the
 * lesson ids into HomeManager statics. It then applies the config-driven lesson limit and tries
 * the VIP, parent-gate, trial and completed checks in that order, handing the remaining cases to
 * GioiHanViecHoc. Every open path ends the same way: type 4 lessons go through CheckPermission and
 * OpenBabiCall to the video-call scene, and other types call CallApiListPart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lean.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Home_Lesson : MonoBehaviour
{
    public Image imgLesson;

    public Text nameLesson;

    public Text DesLesson;

    /// <summary>
    /// These three ids are copied into HomeManager's static fields on click and form keyLesson in
    /// FillStar.
    /// </summary>
    public int idLesson;

    public int idLevel;

    public int idUnit;

    public int idTopic;

    public int mStickerId;

    public GameObject PanelPopUpPanelThongBao;

    public GameObject panelToCategory;

    public GameObject LockAndStar;

    public GameObject lockOrPhone;

    public GameObject StarEnable;

    /// <summary>
    /// Set by FillStar by joining the level, unit and lesson ids as text with no separator, e.g.
    /// level 1, unit 12, lesson 3 gives "1123".
    /// </summary>
    public string keyLesson;

    /// <summary>
    /// Holds the parsed score from dicTotalLesson, and only after FillStar has found this lesson's
    /// key.
    /// </summary>
    public float scoreLesson;

    public bool isLessonCompleted;

    public GameObject banTayHuongDan;

    public String lesson_code;

    public int mTypeLesson; //0 normal, 1-game mix, 2-babicall,3-arplus, 4-babicall-file, 5 - big game
    public int indexLesson; //vị trí bài học trong unit, trừ bài 1 (lúc mở khóa) => từ 0.
    public string nameActivity;
    public int mPreviousClickedLesson = -1;

    public string urlSticker;

    private void Start()
    {
        // Hides child 0 of the parent when the parent is the last sibling under its own parent,
        // e.g. at sibling index 4 of 5 children. It is shown for every other position.
        if (transform.parent.GetSiblingIndex() + 1 == transform.parent.parent.childCount)
        {
            transform.parent.GetChild(0).gameObject.SetActive(false);
            return;
        }
        transform.parent.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// Does nothing when the key is absent from dicTotalLesson, so locked or unplayed lessons keep
    /// their prefab look.
    /// </summary>
    public void FillStar()
    {
        keyLesson = idLevel + "" + idUnit + "" + idLesson;
        if (HomeManager.instance.dicTotalLesson.ContainsKey(keyLesson))
        {
            if (banTayHuongDan != null)
            {
                banTayHuongDan.SetActive(false);
            }

            LockAndStar.SetActive(true);
            LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
            LockAndStar.transform.GetChild(1).gameObject.SetActive(false);

            nameLesson.color = new Color32(53, 74, 84, 255);
            DesLesson.color = new Color32(53, 74, 84, 255);

            // Stars by score: 30 or below gives one star, above 30 and below 80 gives two, and 80
            // or more gives three. E.g. "55" gives two stars and "80" gives three. A non-numeric
            // stored value makes float.Parse throw.
            if (float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]) <= 30f)
            {
                StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                StarEnable.transform.GetChild(1).gameObject.SetActive(false);
                StarEnable.transform.GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                if (float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]) > 30f && float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]) < 80f)
                {
                    StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                    StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                    StarEnable.transform.GetChild(2).gameObject.SetActive(false);
                }
                else
                {
                    StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                    StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                    StarEnable.transform.GetChild(2).gameObject.SetActive(true);
                }
            }

            scoreLesson = float.Parse(HomeManager.instance.dicTotalLesson[keyLesson]);

        }
    }

    public void OnClickLesson()
    {
        Debug.Log("[OCL]start");
        // Without a connection nothing is stored or opened; only the network popup at the end of
        // the method is shown.
        if (CheckInternetConnection.CheckConnectionNow())
        {
            SoundManager.instance.PlayFxSound("roadmap_onclick");

            HomeManager.instance.urlSticker = urlSticker;
            HomeManager.instance.idTopic = idTopic;
            HomeManager.instance.idSticker = mStickerId;

            Debug.Log("[OCL] mTypeLesson: " + mTypeLesson);
            // The ancestor depth used for indexMoveBackPart depends on type: three levels up for
            // types 2 and 3, and four levels up for the rest. This assumes the hierarchy depth
            // that each lesson prefab places the button at.
            if (mTypeLesson == 2 || mTypeLesson == 3) //babicall, panel lúc mở khóa
            {
                HomeManager.indexMoveBackPart = gameObject.transform.parent.parent.parent.GetSiblingIndex();
            }
            else //bài thường
            {
                HomeManager.indexMoveBackPart = gameObject.transform.parent.parent.parent.parent.GetSiblingIndex();
            }


            AppConfig.GetInstance().indexSessionSelected = HomeManager.indexMoveBackPart;

            Debug.Log("[OCL] mTypeLesson2: " + mTypeLesson);
            HomeManager.mTypeLesson = mTypeLesson;

            int maxLessToStudy = GetMaxLessonToStudy(HomeManager.level);
            int levelLockLesson = GetLevelLockLesson();
            UnityEngine.Debug.Log("[maxLess] num" + maxLessToStudy);
            UnityEngine.Debug.Log("[maxLess] levelLockLesson" + levelLockLesson);
            UnityEngine.Debug.Log("[maxLess] indexLesson" + indexLesson);

            // The limit gate applies only when the config gives a limit (not -1), this lesson's
            // position is at or past it, and LEVEL_LOCK_LESSON is at least the current level. E.g.
            // limit 3, indexLesson 3, lock level 2, level 1 blocks, and the method returns before
            // any id is stored.
            if (maxLessToStudy != -1 && indexLesson >= maxLessToStudy && (levelLockLesson >= HomeManager.level))//chỉ cần số bài lock nhiều hơn hoặc mở khóa thì bị lock.
            {
                UnityEngine.Debug.Log("[maxLess]2 num");
                Instantiate(panelToCategory, HomeManager.instance.transform);
                if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
                {
                    SoundManager.instance.StopfxSource();
                    SoundManager.instance.PlayFxSound(SoundManager.instance.GO_TO_CATEGORY_NOW);
                }
                HomeManager.instance.Loadding1.SetActive(false);
                return;
            }
            UnityEngine.Debug.Log("[maxLess]3 num");
            DateTime homNay = DateTime.Now.Date;
            {
                // Reads the previously clicked id before the branches below, so the "different
                // lesson" checks compare against the last click. It is overwritten only after the
                // branches finish.
                HomeManager.idLessonPreviousClicked = PlayerPrefs.GetInt("PreviousLessonClick", -1);

                // These statics are set here, before GioiHanViecHoc can run, which also makes its
                // PlayerPrefs key use this lesson's level.
                HomeManager.idLevel = idLevel;
                HomeManager.idLesson = idLesson;
                HomeManager.idUnit = idUnit;

                SoundManager.instance.PlayFxSound("roadmap_onclick");
                // The branches are tried in order: VIP days, then the parent gate, then the trial
                // check on indexLesson 5, then plain completion. Only the first matching branch
                // runs.
                if (HomeManager.vipDay > 0)
                {
                    if (isLessonCompleted)
                    {
                        if (banTayHuongDan != null)
                        {
                            banTayHuongDan.SetActive(false);
                        }

                        if (mTypeLesson != 4)
                        {
                            HomeManager.instance.Loadding1.SetActive(true);
                            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);

                            // Only when switching to a different lesson are the downloaded game
                            // assets of other lessons cleared; reopening the same lesson keeps
                            // them.
                            if (idLesson != HomeManager.idLessonPreviousClicked) // open other lesson -> Delete downloaded asset in last lesson
                            {
                                Debug.Log("[download] ClearAllDataGamesWithout:" + idLesson);
                                HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                            }
                        }
                        else
                        {
                            StartCoroutine(CheckPermission((result) =>

                            {
                                OpenBabiCall(result);
                            }));
                        }
                    }
                    else
                    {
                        GioiHanViecHoc();
                    }
                }
                else if (HomeManager.checkParentGate)
                {
                    if (!isLessonCompleted) //lock
                    {
                        // With the parent gate on, an incomplete lesson goes to the parent info
                        // screen instead of GioiHanViecHoc.
                        HomeManager.instance.OnClickInfoParent(10);
                    }
                    else if (isLessonCompleted)
                    {
                        if (banTayHuongDan != null)
                        {
                            banTayHuongDan.SetActive(false);
                        }

                        if (mTypeLesson != 4)
                        {
                            HomeManager.instance.Loadding1.SetActive(true);
                            HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);

                            if (idLesson != HomeManager.idLessonPreviousClicked) // open other lesson -> Delete downloaded asset in last lesson
                            {
                                Debug.Log("[download] ClearAllDataGamesWithout:" + idLesson);
                                HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                            }
                        }
                        else
                        {
                            StartCoroutine(CheckPermission((result) =>
                            {
                                OpenBabiCall(result);
                            }));
                        }
                    }
                    else
                    {
                        GioiHanViecHoc();
                    }
                }
                else if (indexLesson == 5 && !isLessonCompleted && PlayerPrefs.GetString("TimeUnlockUnitTraial") != "")
                {
                    DateTime ngayUnlock = Convert.ToDateTime(PlayerPrefs.GetString("TimeUnlockUnitTraial"));
                    // homNay is today at midnight, so the difference counts whole calendar days
                    // from the stored value. E.g. a time stored earlier today gives 0 days and
                    // shows the popup; one stored yesterday gives 1 and falls through.
                    TimeSpan time = (homNay - ngayUnlock);

                    if (Math.Floor(time.TotalDays) < 1)
                    {
                        if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
                        {
                            GameObject panelpopup = Instantiate(PanelPopUpPanelThongBao,
                                HomeManager.instance.canvas2.transform);
                            panelpopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp2.SetActive(true);

                            SoundManager.instance.StopfxSource();
                            SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA_BAI_HOC);
                        }
                        else
                        {
                            SoundManager.instance.StopfxSource();
                            HomeManager.instance.ShowPopupForUserFreeThai();
                        }
                    }
                    else
                    {
                        // Once a full day has passed, the trial stamp is cleared, so later clicks
                        // skip this branch and use the completion check instead.
                        PlayerPrefs.SetString("TimeUnlockUnitTraial", "");
                        if (isLessonCompleted)
                        {
                            if (banTayHuongDan != null)
                            {
                                banTayHuongDan.SetActive(false);
                            }

                            if (mTypeLesson != 4)
                            {
                                HomeManager.instance.Loadding1.SetActive(true);
                                HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);

                                if (idLesson != HomeManager.idLessonPreviousClicked) // open other lesson -> Delete downloaded asset in last lesson
                                {
                                    Debug.Log("[download] ClearAllDataGamesWithout:" + idLesson);
                                    HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                                }
                            }
                            else
                            {
                                StartCoroutine(CheckPermission((result) =>
                                {
                                    OpenBabiCall(result);
                                }));
                            }
                        }
                        else
                        {
                            GioiHanViecHoc();
                        }
                    }
                }
                else if (isLessonCompleted)
                {
                    if (banTayHuongDan != null)
                    {
                        banTayHuongDan.SetActive(false);
                    }

                    if (mTypeLesson != 4)
                    {
                        HomeManager.instance.Loadding1.SetActive(true);
                        HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);

                        if (idLesson != HomeManager.idLessonPreviousClicked) // open other lesson -> Delete downloaded asset in last lesson
                        {
                            Debug.Log("[download] ClearAllDataGamesWithout:" + idLesson);
                            HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                        }
                    }
                    else
                    {
                        StartCoroutine(CheckPermission((result) =>
                        {
                            OpenBabiCall(result);
                        }));
                    }
                }
                else
                {
                    GioiHanViecHoc();
                }
            }


            // Stored on every connected click, including blocked ones that reach this point, and
            // persisted so the comparison survives restarts.
            HomeManager.idLessonPreviousClicked = idLesson;
            PlayerPrefs.SetInt("PreviousLessonClick", HomeManager.idLessonPreviousClicked);
        }
        else
        {
            GameObject panelpopup = Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.canvas2.transform);
            panelpopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            panelpopup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text = LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }

    /// <summary>
    /// Handles a lesson that is not completed. For type 4 it first works out whether every other
    /// lesson of the unit is finished. It then either shows the category panel and may schedule a
    /// reminder, or opens the lesson on the usual path.
    /// </summary>
    public void GioiHanViecHoc()
    {
        bool isLastUnit = false;
        if (mTypeLesson == 4)
        {
            // Find returns null when the unit is missing from dataUnit, and the loop below would
            // then throw.
            Unit focusUnit = APIRequest.instance.dataUnit.data.Find(a => a.info.id == idUnit);


            int countFinish = 0;
            // Counts finished lessons over all but the unit's last lesson. E.g. six lessons with
            // the first five in lessonFinished gives 5 == 6 - 1, so isLastUnit becomes true and
            // the type 4 lesson is not blocked.
            for (int i = 0; i < focusUnit.lessons.Count - 1; i++)
            {

                if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished.Exists(x => x.Equals(focusUnit.lessons[i].id.ToString())))
                {
                    countFinish++;
                }
            }
            if (countFinish == (focusUnit.lessons.Count - 1))
            {
                isLastUnit = true;
            }
        }


        // The PlayerPrefs count defaults to 100 when unset, so blocking needs a stored value below
        // 5. Only types 0 and 1, and type 4 when not all other lessons are finished, can be
        // blocked; types 2, 3 and 5 always open.
        if (PlayerPrefs.GetInt("TongSoNgayUnLock" + HomeManager.idLevel, 100) < 5 && (mTypeLesson == 0 || mTypeLesson == 1 || ((mTypeLesson == 4 && !isLastUnit))))
        {
            Instantiate(panelToCategory, HomeManager.instance.transform);
            if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
            {
                SoundManager.instance.StopfxSource();
                SoundManager.instance.PlayFxSound(SoundManager.instance.GO_TO_CATEGORY_NOW);
            }
            HomeManager.instance.Loadding1.SetActive(false);
            // The reminder is sent only when a DemoSendNotify instance exists in the scene.
            if (DemoSendNotify.instance != null)
                SendNotifyStudyUnlock();
        }
        else
        {
            SoundManager.instance.PlayFxSound("roadmap_onclick");
            HomeManager.idLevel = idLevel;
            HomeManager.idLesson = idLesson;
            HomeManager.idUnit = idUnit;

            if (mTypeLesson != 4)
            {
                HomeManager.instance.Loadding1.SetActive(true);
                HomeManager.instance.CallApiListPart(idLesson, HomeManager.instance.CallbackListPart);

                if (idLesson != HomeManager.idLessonPreviousClicked) // open other lesson -> Delete downloaded asset in last lesson
                {
                    Debug.Log("[download] ClearAllDataGamesWithout:" + idLesson);
                    HomeManager.instance.ClearAllDataGamesWithout(idLesson);
                }
            }
            else
            {
                StartCoroutine(CheckPermission((result) =>
                {
                    OpenBabiCall(result);
                }));
            }
        }
    }

    /// <summary>
    /// Waits one frame, then reports result 2 to the callback, so OpenBabiCall proceeds without
    /// changing isShowCam.
    /// </summary>
    private IEnumerator CheckPermission(Action<int> action)
    {
        yield return null;
        action(2);
    }

    /// <summary>
    /// A result of 0 or below opens nothing. Any positive result stores the lesson ids in
    /// VideoBabiCall's statics and loads the loading scene, which is told to continue to
    /// "VideoCall". Only a result of 1 turns the camera flag on.
    /// </summary>
    private void OpenBabiCall(int resultInput)
    {
        if (resultInput > 0)
        {
            VideoBabiCall.idLevel = idLevel;
            VideoBabiCall.idUnit = idUnit;
            VideoBabiCall.idLesson = idLesson;
            if (resultInput == 1)
            {
                VideoBabiCall.isShowCam = true;
            }
            UsingFirebaseAnalytic.instance.BabilalaCallClick(0);
            ShowLoadingController.nextScene = "VideoCall";
            SceneManager.LoadScene("ShowLoadingMain");
        }
    }

    private void OpenSettings()
    {
    }

    /// <summary>
    /// Picks the locked-lesson popup: VIP users get popUp1 with the lock sound; other languages
    /// than Thai get popUp2 with the unlock sound; Thai users get HomeManager's free-user popup.
    /// </summary>
    public void OnClickLessonUnLock()
    {
        if (HomeManager.instance.checkVipDay)
        {
            GameObject panelpopup = Instantiate(PanelPopUpPanelThongBao,
                HomeManager.instance.canvas2.transform);
            panelpopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);

            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
        }
        else if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
        {
            GameObject panelpopup = Instantiate(PanelPopUpPanelThongBao,
                HomeManager.instance.canvas2.transform);
            panelpopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp2.SetActive(true);

            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA_BAI_HOC);
        }
        else
        {
            SoundManager.instance.StopfxSource();
            HomeManager.instance.ShowPopupForUserFreeThai();
        }
    }

    /// <summary>
    /// Sends the reminder unless the "SendNotiStudyUnlock" flag is 1; this method does not set that
    /// flag itself.
    /// </summary>
    private void SendNotifyStudyUnlock()
    {
        int status = PlayerPrefs.GetInt("SendNotiStudyUnlock", 0);
        if (status != 1)
        {
            DemoSendNotify.instance.SendStudyReminderAfterLock();
        }
    }

    /// <summary>
    /// Returns the lesson limit configured for a level, or -1 when the config is not loaded or the
    /// level is below 1, and -1 turns off the gate in OnClickLesson. Single throws if the key is
    /// missing or appears twice, and int.Parse throws on a non-numeric value.
    /// </summary>
    private int GetMaxLessonToStudy(int level)
    {
        UnityEngine.Debug.Log("[GetMaxLessonToStudy] level" + level);
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            List<NodeConfig> configs = APIRequest.instance.dataConfig.data.configs;
            switch (level)
            {
                case 1:
                    return int.Parse(configs.Single(a => a.key.Equals("API_LESSON_LIMIT")).value);
                case 2:
                    return int.Parse(configs.Single(a => a.key.Equals("API_LESSON_LIMIT_NEW")).value);
                case 3:
                    return int.Parse(configs.Single(a => a.key.Equals("API_LESSON_LIMIT_LV3")).value);
                default:

                    if (level >= 4)
                    {
                        // Levels 4 and up use a key built from the number, e.g. level 5 reads
                        // "API_LESSON_LIMIT_LV5".
                        string tagLevel = "API_LESSON_LIMIT_LV" + level;
                        NodeConfig coin = configs.Single(a => a.key.Equals(tagLevel));
                        UnityEngine.Debug.Log("[node] value:" + coin.value);
                        return int.Parse(coin.value);
                    }
                    return -1;
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the value of the first "LEVEL_LOCK_LESSON" entry. It falls back to 1 when the config
    /// is missing or lacks the key, so the limit then applies only at level 1 or below.
    /// </summary>
    private int GetLevelLockLesson()
    {
        if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
        {
            List<NodeConfig> configs = APIRequest.instance.dataConfig.data.configs;
            foreach (NodeConfig entry in configs)
            {
                if (entry.key.Equals("LEVEL_LOCK_LESSON"))
                {
                    return int.Parse(entry.value);
                }
            }
        }
        return 1;
    }
}
