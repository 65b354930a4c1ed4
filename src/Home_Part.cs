/*
 * Drives one part button on a lesson roadmap. Start and OnEnable read the part's score from the
 * server profile and from HomeManager.dicTotalPart, then show the complete badge, enable the
 * button and light one to three stars. A click runs OnclickPart and then LoadBaiHoc. LoadBaiHoc
 * lets users with vipDay above zero straight in; for other users it gates parts not yet complete
 * by a per-level count and a date stamp in PlayerPrefs. Go then records the part in HomeManager
 * and starts the game-list request. For parts other than "L1U01B01P01", Go first checks
 * speech-recognition authorization.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using KKSpeech;

public class Home_Part : MonoBehaviour
{
    public Text Name, textNumber;
    public Image imgPart;
    public Image BgPart;
    public Image imgLevel;
    public int idPart;
    public GameObject PanelPopUpPanelThongBao;
    /// <summary>
    /// Star's second child holds three star objects (children 0, 1 and 2), which the score code
    /// switches on or off.
    /// </summary>
    public GameObject GachNgang, Star, PartVisible, BgStar;
    /// <summary>
    /// Set only from the parsed dicTotalPart value, so it stays at its Inspector value when
    /// HomeManager holds no score for this part.
    /// </summary>
    public float scorePart;
    string keyPart;
    public GameObject ImgComplete;
    /// <summary>
    /// Optional guide object, destroyed on the first successful entry; the null checks in Go skip
    /// it afterwards, because a destroyed Unity object compares equal to null.
    /// </summary>
    public GameObject banTayHuongDan;
    /// <summary>
    /// Compared with HomeManager.instance.part_Code to detect replaying the same part, and checked
    /// against "L1U01B01P01" to pick the path in Go.
    /// </summary>
    public string partCode;
    public GameObject MuiTen;
    public Button btnPart;
    public int mTypeLesson;
    /// <summary>
    /// Runs after the first OnEnable, so the dicTotalPart block can run twice on the first
    /// activation; this is harmless because it only sets the same states again.
    /// </summary>
    void Start()
    {
        // Profile scores are keyed by strings, so the level and part ids are converted with
        // ToString before the lookups.
        if (APIRequest.instance.profileUser.data != null && APIRequest.instance.profileUser.data.levelInfos.ContainsKey(HomeManager.idLevel.ToString()) &&
            APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints.ContainsKey(idPart.ToString()))
        {
            ImgComplete.SetActive(true);
            // This profile block only switches stars on and never off, so it relies on the prefab
            // starting with every star hidden.
            Star.transform.GetChild(1).gameObject.SetActive(true);
            PartVisible.SetActive(false);
            // Assumes the part object's third child carries the Button; fewer children or a
            // missing Button makes this line throw.
            gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
            // Thresholds: 30 or less gives one star, above 30 and below 80 gives two, and 80 or
            // more gives three. For example, 30 gives one star, 79 gives two and 80 gives three.
            if (APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints[idPart.ToString()] <= 30)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
            }
            else if (APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints[idPart.ToString()] > 30 && APIRequest.instance.profileUser.data.levelInfos[HomeManager.idLevel.ToString()].partPoints[idPart.ToString()] < 80)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }
        }
        // The local score dictionary is checked after the profile, so when both hold a score, the
        // local one decides the stars. Unlike the profile block, it also switches off the extra
        // stars.
        keyPart = HomeManager.PartScoreKey(idPart);

        if(HomeManager.instance.dicTotalPart.ContainsKey(keyPart))
        {
            ImgComplete.SetActive(true);
            Star.transform.GetChild(1).gameObject.SetActive(true);
            gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
            // float.Parse uses the current culture and throws FormatException on a value that is
            // not a number.
            if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) <= 30)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) > 30 && float.Parse(HomeManager.instance.dicTotalPart[keyPart]) < 80)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }

            // Parsed once more here; the value is the same one that picked the star count above.
            scorePart = float.Parse(HomeManager.instance.dicTotalPart[keyPart]);
        }
    }

    /// <summary>
    /// Repeats the local-score part of Start each time the button is enabled, so stars refresh when
    /// the panel is shown again after a part is played.
    /// </summary>
    private void OnEnable()
    {
        keyPart = HomeManager.PartScoreKey(idPart);
        if (HomeManager.instance.dicTotalPart.ContainsKey(keyPart))
        {
            ImgComplete.SetActive(true);
            Star.transform.GetChild(1).gameObject.SetActive(true);
            gameObject.transform.GetChild(2).GetComponent<Button>().interactable = true;
            if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) <= 30)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else if (float.Parse(HomeManager.instance.dicTotalPart[keyPart]) > 30 && float.Parse(HomeManager.instance.dicTotalPart[keyPart]) < 80)
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                Star.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(1).gameObject.SetActive(true);
                Star.transform.GetChild(1).GetChild(2).gameObject.SetActive(true);
            }

            scorePart = float.Parse(HomeManager.instance.dicTotalPart[keyPart]);
        }
    }

    /// <summary>
    /// Callback for a fetched speech authorization status; it reacts only to Denied, and only when
    /// the CheckQuyen preference equals 2.
    /// </summary>
    public void OnAuthorizationStatusFetched(KKSpeech.AuthorizationStatus status)
    {
        if (status == KKSpeech.AuthorizationStatus.Denied)
        {
            if (PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
            {
                Debug.Log("WTF sao lai nhay vao day: "+status);
                SoundManager.instance.PlayFxSound(SoundManager.instance.BM_CAI_DAT_QUYEN);

                GameObject _popup = Instantiate(HomeManager.instance.popupQuyenTruyCapMicro, HomeManager.instance.PanelPart.transform);
                // RemoveAllListeners clears only listeners added from script, so any listeners set
                // in the Inspector on these popup buttons still fire. Here both buttons only close
                // the popup.
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(_popup);


                }
                );

                _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                {
                    Destroy(_popup);

                }
                );
            }

        }
    }

    /// <summary>
    /// Builds a package URI from the app's own package name and starts Android's
    /// application-details settings screen for it. It relies on Unity's Android player classes
    /// through JNI.
    /// </summary>
    void OpenAPPLICATION_DETAILS_SETTINGS()
    {
        // Each using block disposes its JNI reference when the block ends.
        using (AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // 1.1 Get package name of application
            string packageName = currentActivity.Call<string>("getPackageName");

            // 1.2 Parse package name to Uri
            using (AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri"))
            using (AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("fromParts", "package", packageName, null))
            {
                // 2.1 Create intent object by passing intent name
                using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", uriObject))
                {
                    // 2.2 Additional settings
                    intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
                    intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);

                    // 3. Start intent to launch app settings
                    currentActivity.Call("startActivity", intentObject);
                }
            }
        }
    }
    public void OnclickPart()
    {
        // Marks the start time on AgeCalculator before anything else runs for this click.
        AgeCalculator.begin = DateTime.Now;

        // Looks for PanelPartCtrl on this object or its parents and cancels its coroutine before
        // the part loads.
        GetComponentInParent<PanelPartCtrl>().CancelCoroutine();
        LoadBaiHoc();

        // Runs after LoadBaiHoc, which may already have run CheckLearnPart through Go. The YES
        // flags make this second call a no-op for any part already recorded.
        CheckLearnPart();

    }

    /// <summary>
    /// Records the first click on each of the first three parts of the first lesson, and moves the
    /// reminder notifications one step forward each time.
    /// </summary>
    void CheckLearnPart()
    {
        // Once the first lesson in HomeManager's list is completed, no flags or notifications are
        // touched.
        if (HomeManager.instance.listLesson[0].GetComponent<Home_Lesson>().isLessonCompleted)
        {
            return;
        }
        Debug.Log("CHECK ALL ID ---------: " + LessonAndPartIdentity.partIdentity[0].partIdentity
            + "---: " + LessonAndPartIdentity.partIdentity[1].partIdentity
            + " ---: " + LessonAndPartIdentity.partIdentity[2].partIdentity);

        // Counts as the first lesson only when the current lesson id matches the first lesson of
        // the first unit in dataUnit.
        int isLesson1 = HomeManager.idLesson== APIRequest.instance.dataUnit.data[0].lessons[0].id? 1 : 0;

        


        if (isLesson1==1   &&idPart == LessonAndPartIdentity.partIdentity[0].partIdentity)
        {
            Debug.Log("------------click Part 1 Lession 1---------------");
            // The NO default means the first click finds no stored value. It stores YES, so later
            // clicks skip the notification swap.
            if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.YES);
                // Part 1 cancels the reminder to learn it and schedules the reminder to complete
                // it. Parts 2 and 3 cancel the previous part's completion reminder and schedule
                // their own.
                CasePushNotificationCtrls.instance.CancelNotification_LearnPart1Lession1();
                CasePushNotificationCtrls.instance.SendNotification_RequireCompletePart1Lession1();
            }
        }
        if (isLesson1==1 && idPart == LessonAndPartIdentity.partIdentity[1].partIdentity)
        {
            Debug.Log("-------------click Part 2 Lession 1--------------");
            if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.YES);
                CasePushNotificationCtrls.instance.CancelNotification_RequireCompletePart1Lession1();
                CasePushNotificationCtrls.instance.SendNotification_RequireCompletePart2Lession1();
            }
        }
        if (isLesson1==1 && idPart == LessonAndPartIdentity.partIdentity[2].partIdentity)
        {
            Debug.Log("---------------click Part 3 Lession 1--------------");
            if (PlayerPrefs.GetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.NO).Equals(DataInfo.NO))
            {
                PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.YES);
                CasePushNotificationCtrls.instance.CancelNotification_RequireCompletePart2Lession1();
                CasePushNotificationCtrls.instance.SendNotification_RequireCompletePart3Lession1();
            }
        }
    }

    /// <summary>
    /// Frees memory and then picks the entry path. Completed parts and VIP users enter directly;
    /// other parts go through the free-user gate.
    /// </summary>
    void LoadBaiHoc()
    {
        // Forces a garbage collection and unloads unused assets. Caching.ClearCache then removes
        // Unity's cached downloaded AssetBundles, so later loads fetch them again.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();

        // All of these keys carry the level id, so each level keeps its own count and date stamp.
        string keyIndexPart = "IndexPartMax" + HomeManager.idLevel;
        string keyUnlockTimeDay = "TimeEndUnlock" + HomeManager.idLevel;
        string keyUnlockTimeTime = "TimeEndUnlock" + HomeManager.idLevel;
        string keyTempUnlockTime = "TimeUnlockPart" + HomeManager.idLevel;

        if (HomeManager.vipDay > 0)
        {



            // isStartPartNew is false for a part that already shows the complete badge, and true
            // otherwise.
            if (ImgComplete.activeSelf)
            {

                HomeManager.instance.isStartPartNew = false;
            }
            else
            {
                HomeManager.instance.isStartPartNew = true;
            }

            VaoHoc();

        }
        else
        {
            //mo bai dang dung lai
            if (ImgComplete.activeSelf)
            {

                // A completed part is replayed without the free-user gate, so replays never count
                // against the limit.
                HomeManager.instance.isStartPartNew = false;
                Go();

            }
            else
            {
                HomeManager.instance.isStartPartNew = true;
                Debug.Log("dev log: ---- load bai hoc 1: " + keyTempUnlockTime);
                // An empty stamp means no gate is running for this level, so the part opens at
                // once.
                if (PlayerPrefs.GetString(keyTempUnlockTime, "") != "")
                {
                    Debug.Log("dev log: ---- load bai hoc 2");
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException when the stored text cannot be read.
                    DateTime today = Convert.ToDateTime(PlayerPrefs.GetString(keyTempUnlockTime, ""));
                    // Today's midnight minus the stamp. Days drops the part of a day, so a span
                    // under 24 hours, or a negative one, gives 0 and counts as the same day.
                    TimeSpan totalTime = DateTime.Now.Date - today;
                    int tongSoNgay = totalTime.Days;
                    Debug.Log("dev log: ---- load bai hoc 2: tongSoNgay = " + tongSoNgay);

                    // For example, a stamp from yesterday at midnight gives 1 day, so the stamp
                    // and count are cleared and the part opens.
                    if (tongSoNgay < 1)
                    {
                        Debug.Log("dev log: ---- load bai hoc 3: keyIndexPart = " + keyIndexPart);
                        Debug.Log("dev log: ---- load bai hoc 4: keyIndexPart value = " + PlayerPrefs.GetInt(keyIndexPart, 0));
                        // A count of 0 or 1 still enters; 2 or more shows the free-user popup
                        // instead of loading.
                        if (PlayerPrefs.GetInt(keyIndexPart, 0) < 2)
                        {
                            VaoHoc();
                        }
                        else
                        {
                            // Every language except Thai gets the PanelPopUpUserFree prefab under
                            // canvas2; Thai uses HomeManager's own popup method.
                            if (!Lean.Localization.LeanLocalization.CurrentLanguage.Equals("Thai"))
                            {
                                Instantiate(HomeManager.instance.PanelPopUpUserFree, HomeManager.instance.canvas2.transform);

                            }
                            else
                            {
                                HomeManager.instance.ShowPopupForUserFreeThai();

                            }
                        }

                    }
                    else
                    {
                        // Clears the stamp and count together, so the next same-day check starts
                        // from zero.
                        PlayerPrefs.SetString(keyTempUnlockTime, "");
                        PlayerPrefs.SetInt(keyIndexPart, 0);

                        VaoHoc();

                    }
                }
                else
                {
                    VaoHoc();
                 
                }
            }
          

        }




    }



    /// <summary>
    /// Applies the same date gate as LoadBaiHoc, without the memory cleanup or the completed-part
    /// check, before moving on to the next part.
    /// </summary>
    public void AutoNextPart()
    {
        Debug.Log("----------------auto next part-----------------");
        // VIP users skip the gate completely.
        if (HomeManager.vipDay > 0)
        {
            Go();
        }
        else
        {

            string keyIndexPart = "IndexPartMax" + HomeManager.idLevel;
            string keyUnlockTimeDay = "TimeEndUnlock" + HomeManager.idLevel;
            string keyUnlockTimeTime = "TimeEndUnlock" + HomeManager.idLevel;
            string keyTempUnlockTime = "TimeUnlockPart" + HomeManager.idLevel;

            // With no stamp stored, the next part opens directly.
            if (PlayerPrefs.GetString(keyTempUnlockTime, "") != "")
            {
                DateTime today = Convert.ToDateTime(PlayerPrefs.GetString(keyTempUnlockTime, ""));

                TimeSpan totalTime = DateTime.Now.Date - today;
                int tongSoNgay = totalTime.Days;

                if (tongSoNgay < 1)
                {
                    // Blocks only when the count is exactly 2. Any other value, including one
                    // above 2, goes on to Go.
                    if (PlayerPrefs.GetInt(keyIndexPart, 0) == 2)
                    {
                        if (!Lean.Localization.LeanLocalization.CurrentLanguage.Equals("Thai"))
                        {
                            Instantiate(HomeManager.instance.PanelPopUpUserFree, HomeManager.instance.canvas2.transform);
                        }
                        else
                        {
                            HomeManager.instance.ShowPopupForUserFreeThai();
                        }
                    }
                    else
                    {
                        Go();
                    }
                }
                else
                {
                    PlayerPrefs.SetString(keyTempUnlockTime, "");
                    PlayerPrefs.SetInt(keyIndexPart, 0);

                    Go();

                }
            }
            else
            {
                Go();
            }

        }
    }

    /// <summary>
    /// Public entry that only forwards to Go.
    /// </summary>
    public void VaoHoc()
    {
        Go();



    }
    void Go()
    {
        // Sets the global listener volume back to full and stops current sound effects and music
        // before a part starts.
        AudioListener.volume = 1;
        SoundManager.instance.StopFxAndMusic();
        // The part coded "L1U01B01P01" skips the speech authorization check and also pauses the
        // background music.
        if (partCode == "L1U01B01P01")
        {
            Debug.Log("---------------go1111111-----------------------");

            // This comparison has to come before part_Code is overwritten below. Moved after it,
            // the check would always be true.
            if(partCode == HomeManager.instance.part_Code)
            {
                AuditLoadGamePart.reloadOrLearnAgain = true;
            }

            SoundManager.instance.PlayFxSound("roadmap_onclick");
            SoundManager.instance.PauseIsPlayMusicBackGround(true);
            HomeManager.idPart = idPart;
            HomeManager.instance.part_Code = partCode;

            Resources.UnloadUnusedAssets();
            Caching.ClearCache();

            UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);

            HomeManager.instance.isClickPart = true;
            // Stores this button's position among its siblings, not idPart, as HomeManager's
            // index.
            HomeManager.instance.indexPart = gameObject.transform.GetSiblingIndex();
            HomeManager.instance.Loadding1.SetActive(true);
            // Shows the loading object first, then starts the request without awaiting it. Go
            // returns at once, and CallbackListGame handles the result.
            HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();

            // Unity's overloaded null check is also false for an object destroyed on an earlier
            // click, so Destroy is called only once.
            if (banTayHuongDan != null)
            {
                Destroy(banTayHuongDan);
            }
        }
        else
        {
            Debug.Log("------------------------go222222222222---------------------");


            if (SpeechRecognizer.GetAuthorizationStatus() == AuthorizationStatus.Denied)
            {
                // When authorization is denied and CheckQuyen is not 2, nothing happens on this
                // click.
                Debug.Log("-------------go3---------------------");
                //show 1 popup hi vọng khi nào đó chịu mở
                if (PlayerPrefs.GetInt("CheckQuyen", 0) == 2)
                {
                    Debug.Log("WTF sao lai nhay vao day, co bam nut part dau...");
                    Debug.Log("nguoi dung tu choi quyen truy cap");
                    GameObject _popup = Instantiate(HomeManager.instance.popupQuyenTruyCapMicro, HomeManager.instance.PanelPart.transform);
                    _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.RemoveAllListeners();
                    _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.RemoveAllListeners();
                    // The popup's first button runs the same entry steps as the granted path,
                    // minus CheckLearnPart, then closes the popup. The lambda keeps this component
                    // and partCode, so it enters the part that was clicked.
                    _popup.transform.GetChild(0).GetChild(2).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        // Checked before part_Code is overwritten, as in the other branches.
                        if (partCode == HomeManager.instance.part_Code)
                        {
                            AuditLoadGamePart.reloadOrLearnAgain = true;
                        }
                        SoundManager.instance.PlayFxSound("roadmap_onclick");
                        HomeManager.idPart = idPart;
                        HomeManager.instance.part_Code = partCode;

                        Resources.UnloadUnusedAssets();
                        Caching.ClearCache();

                        UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);

                        HomeManager.instance.isClickPart = true;
                        HomeManager.instance.indexPart = gameObject.transform.GetSiblingIndex();
                        HomeManager.instance.Loadding1.SetActive(true);
                        HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();

                        if (banTayHuongDan != null)
                        {
                            Destroy(banTayHuongDan);
                        }
                        Destroy(_popup);


                    }
                    );

                    // The popup's second button only closes it, leaving the part unopened.
                    _popup.transform.GetChild(0).GetChild(3).GetComponent<Button>().onClick.AddListener(() =>
                    {
                        Destroy(_popup);

                    }
                    );
                }
            }
            else
            {
                // Status is not Denied, so the part opens right away after the first-lesson
                // notification step.
                Debug.Log("---------------go444444444444--------------");
                //tat case dong y hoc
                CheckLearnPart();

                // Same entry steps as the "L1U01B01P01" path, except that the background music is
                // not paused.
                if (partCode == HomeManager.instance.part_Code)
                {
                    AuditLoadGamePart.reloadOrLearnAgain = true;
                }

                SoundManager.instance.PlayFxSound("roadmap_onclick");
                HomeManager.idPart = idPart;
                HomeManager.instance.part_Code = partCode;

                Resources.UnloadUnusedAssets();
                Caching.ClearCache();

                UsingFirebaseAnalytic.instance.PartStart(HomeManager.instance.part_Code);

                HomeManager.instance.isClickPart = true;
                HomeManager.instance.indexPart = gameObject.transform.GetSiblingIndex();
                HomeManager.instance.Loadding1.SetActive(true);
                // Fire-and-forget, as above; Loadding1 stays visible until HomeManager's callback
                // handles it.
                HomeManager.instance.CallApiListGame(idPart, HomeManager.instance.CallbackListGame).Forget();

                if (banTayHuongDan != null)
                {
                    Destroy(banTayHuongDan);
                }
            }



        }

    }


    /// <summary>
    /// Handler for a locked part: shows the notice panel under HomeManager and plays the locked
    /// sound.
    /// </summary>
    public void OnClickBtnPartVisible()
    {
        Instantiate(PanelPopUpPanelThongBao, HomeManager.instance.transform);
        // Stops the current effect first so the locked sound does not overlap it.
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);


    }
}
