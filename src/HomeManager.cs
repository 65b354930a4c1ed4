/*
 * Runs the home scene of a lesson app: it builds a scrolling map of unit cars holding lesson and
 * activity cards, opens a lesson's list of parts, launches the game scene for a part, and posts
 * the part's score when play ends. Start reads config and PlayerPrefs, then ActionNotify requests
 * levels and units. CallbackListUnitAndLesson builds the cards and starts UnlockLesson, which
 * unlocks them from the server profile. A lesson click leads to CallbackListPart and UnlockPart,
 * and setting _StartUpPoint runs UpPointToServer, which averages step points, shows the rating
 * scene and later calls CalculatorPartAndLesson to unlock the next part or lesson. State is shared
 * through static ids (idLevel, idUnit, idLesson, idPart), the static instance, load counters that
 * Update polls to hide loading screens, and PlayerPrefs keys that hold weekly and trial unlock
 * dates and flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Facebook.MiniJSON;
using Firebase.Analytics;
using Lean.Localization;
using LoggerUtils;
using Newtonsoft.Json;
using NotificationLocalPlugin;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityEngine.Video;
using UnityWebGLSpeechDetection;
using VipManager;
using WebGLSupporter;
using Debug = UnityEngine.Debug;

public class HomeManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts in the scene reach this manager through it. If several
    /// HomeManager objects exist, the last one to wake is the one used.
    /// </summary>
    public static HomeManager instance = null;
    /// <summary>
    /// Position 1 to 5 of the opened level, derived from idLevel in CallbackListUnitAndLesson. It
    /// is compared with the "unlockLevel" pref and drives the level 1 trial rules in UnlockLesson
    /// and CalculatorPartAndLesson.
    /// </summary>
    public static int level;
    /// <summary>
    /// Part, level, lesson and unit ids of the current selection. They are static, so they keep
    /// their values when the Home scene reloads; UpPointToServer, PartScoreKey, ClearDataPartGame
    /// and the weekly unlock keys all read them.
    /// </summary>
    public static int idPart;
    public static int idLevel;
    public static int idLesson;
    public static int idLessonPreviousClicked;
    public static int idUnit;
    /// <summary>
    /// Copied from the user's days_vip in Start. Any value above zero selects the VIP branches of
    /// unlocking, icons and popups.
    /// </summary>
    public static int vipDay;
    public static int idStep;

    public GameObject               Loadding1;
    public GameObject               Loadding2;
    public GameObject               PanelLevel;
    public GameObject               PanelUnit;
    public GameObject               PanelPart;
    public GameObject               PanelSticker;
    public GameObject               PanelInfoParent;
    public GameObject               PanelUpdatePopup;
    public GameObject               LevelPrefab;
    public GameObject               PartPrefab;
    public GameObject[]             listCarUnitPrefab;
    public GameObject[]             listCarUniActivityPrefab;
    public GameObject               ListUnitParent;
    public GameObject               ListLessonParent;
    public GameObject               LessonPrefab;
    public GameObject               LessonActivityPrefab;
    public Text                     TextLevel;
    public Text                     NameLesson;
    public Text                     DesLesson;
    public GameObject               PanelHome;
    public GameObject               HomeParent;
    public GameObject[]             listLevelDetail;
    public GameObject               ItemListLevelPrefab;
    public GameObject               ListUnitInLevelParent;
    public GameObject               StickerUnitPrefab;
    public GameObject               StickerFakeUnitPrefab;
    public GameObject               StickerUnitParent;
    public GameObject               BannerSticker;
    public GameObject               btnInfoParent;
    public ScrollRect               scrollRectUnitInLevel;
    [HideInInspector]
    public bool                     checkVipDay        = false;
    [HideInInspector]
    public string                   urlSticker;
    public int                      idTopic            = 0;
    public int                      idSticker          = 0;
    [HideInInspector]
    public bool                     isStartPartNew     = false;
    [HideInInspector]
    public bool                     isStartParUnlockNew= false;
    [HideInInspector]
    public bool                     isClickPart        = false;
    [HideInInspector]
    public bool                     isClickPartReport  = false;
    public ScrollRect scrollRectUnit;
    public ScrollRect scrollRectPart;
    /// <summary>
    /// Armed when a part list or a unit map is built, and polled by Update. Once the loaded count
    /// reaches the total, the loading screen is hidden by coroutine and the flag is cleared.
    /// </summary>
    private bool checkLoaddingPart;
    private bool checkLoaddingLesson;
    [HideInInspector]
    public int indexLoadingPart;
    [HideInInspector]
    public int indexTotalLoaddingPart;
    [HideInInspector]
    public int indexLoaddingLesson;
    [HideInInspector]
    public int indexLoaddingLessonTotal;
    public GameObject panelQuit;
    public bool isTestQuayManHinh;

    public GameObject PartReportPrefab;
    /// <summary>
    /// The report card added after the parts, only when mTypeLesson is 0. It is null for other
    /// lesson types, so callers check it before UnlockPartReport or AutoNextPartReport touch it.
    /// </summary>
    private GameObject mPartReport;
    public GameObject PanelLessonReportPrefab;
    public GameObject PanelAddStickerPrefab;
    public GameObject PanelCuoikyReportPrefab;
    public CanvasScaler canvas;
    public CanvasScaler canvas2;
    public GameObject bantayHuongDan;
    [HideInInspector]
    public int indexPart = 0;
    [HideInInspector]
    public bool UnlockAllLessonAndPart = false;
    public GameObject TargetLessonPrefab;
    [HideInInspector]
    public int totalWordLearned      = 0;
    [HideInInspector]
    public int totalSentenceLearned  = 0;
    [HideInInspector]
    public int lessonFinished        = 0;
    [HideInInspector]
    public float pointAvg            = 0;
    [HideInInspector]
    public float pointListen         = 0;
    [HideInInspector]
    public float pointSpeak          = 0;
    [HideInInspector]
    public float pointReads          = 0;
    [HideInInspector]
    public float pointWrite          = 0;
    [HideInInspector]
    public int numberStarPartReport  = 0;
    
    public GameObject               PanelParentLock;
    public GameObject               PanelPopUpPanelThongBao;
    [HideInInspector]
    public string part_Code;
    [HideInInspector]
    public string lesson_Code;
    [HideInInspector]
    public string IdlessonFinished;
    public GameObject               PopUpFull;
    [HideInInspector]
    private int indexMove            = 0;
    [HideInInspector]
    private int indexMoveSticker     = 0;
    /// <summary>
    /// Set to true in CalculatorPartAndLesson when a non-VIP user finishes a lesson in the first
    /// unit and the language is not Thai. While it is set, no lesson opens automatically and the
    /// sticker panel stays shut. Together with checkParentGateDone it makes LoaddingLesson open the
    /// parent lock panel with index 10.
    /// </summary>
    public static bool checkParentGate = false;

    public static bool checkParentGateDone = false;
    public GameObject popupQuyenTruyCapMicro;
    [HideInInspector]
    public int indexPartMax = 0;
    public GameObject PanelPopUpUserFree;
    [HideInInspector]
    public static bool checkEnablePanelPopUpUserFree= false;
    /// <summary>
    /// Unit car index that LoaddingLesson scrolls to in place of indexMove when isBackPart is set.
    /// </summary>
    public static int indexMoveBackPart = 0;
    /// <summary>
    /// Lesson type of the opened lesson. Types 0, 1 and 2 build scored part cards, and other values
    /// build cards that count as done. Only type 0 gets a part report, and types 2 and 3 skip the
    /// sticker unlock and the event popup.
    /// </summary>
    public static int mTypeLesson = 0;
    /// <summary>
    /// Set by OnClickBackPart. It makes the reloaded map scroll to indexMoveBackPart and stops
    /// AutoNextPart1 from starting the next part.
    /// </summary>
    public static bool isBackPart = false;
    public GameObject Intro;
    public GameObject PanelRateAppPrefab;
    public static string deviceId;
    public static string userId;
    public static string token;
    public static string profileid;
    public FullScreen fullScreen;
    public GameObject PanelPopUpEventTet;
    /// <summary>
    /// Whether leaving the part list shows the warning popup instead of reloading Home. UnlockPart,
    /// CalculatorPartAndLesson and AutoNextPartReport1 recompute it, and other scripts use the
    /// accessor methods near the end.
    /// </summary>
    private bool isShowWarrningKQHT = false;
    public Button btnBackPart;
    public GameObject PanelPopupWarrningKQHTPrefab;

    [Header("BUILD TEST GAME")] public bool BuildTestGame;

    public PanelUnitIconsController iconsController;
    
    private bool _startUpPoint = false;
    /// <summary>
    /// Assigning true starts UpPointToServer once and stores false straight away, so the getter
    /// reads false after every assignment. Each assignment of true starts a separate upload.
    /// </summary>
    public bool _StartUpPoint
    {
        set {
                _startUpPoint = value;
                if(_startUpPoint)
                {
                    _startUpPoint = false;
                    StartCoroutine(UpPointToServer());
                }
            }
        get { return _startUpPoint; }
    }
    [HideInInspector]
    public bool isReview = false;
    public static bool checkInitSpeechPC;

    /// <summary>
    /// Five card colours, picked by part index modulo 5. The sixth part (index 5) reuses the first
    /// colour.
    /// </summary>
    Color[] bgColorPart = { new Color32(255, 223, 64, 255), new Color32(255, 175, 69, 255), 
                            new Color32(255, 131, 89, 255), new Color32(255, 113, 105, 255), 
                            new Color32(255, 81, 89, 255) };

    private List<GameObject> listUnit = new List<GameObject>();
    public List<GameObject> listLesson = new List<GameObject>();
    public List<GameObject> listActivity = new List<GameObject>();
    public List<GameObject> listPart = new List<GameObject>();
    public List<GameObject> listLevel = new List<GameObject>();
    /// <summary>
    /// Latest average point of each played part, stored as a string and keyed by PartScoreKey. A
    /// replay overwrites the earlier value.
    /// </summary>
    public Dictionary<string, string> dicTotalPart = new Dictionary<string, string>();

    /// <summary>
    /// A part's key in dicTotalPart: the current level, unit and lesson and the part's id, joined
    /// with a separator, so levelId 2 with unit 34 and levelId 23 with unit 4 give different keys.
    /// </summary>
    public static string PartScoreKey(int partId)
    {
        return idLevel + "_" + idUnit + "_" + idLesson + "_" + partId;
    }
    /// <summary>
    /// Latest lesson average stored as a string. CalculatorPartAndLesson builds its key by
    /// concatenating idLevel, idUnit and idLesson.
    /// </summary>
    public Dictionary<string, string> dicTotalLesson = new Dictionary<string, string>();
    /// <summary>
    /// Per-key flags about loaded videos, shared as a public dictionary.
    /// </summary>
    public Dictionary<string, bool> keyLoadVideo = new Dictionary<string, bool>();
    public MuteSwitchDetector detector;
    public GameObject popupMuteIOS;
    [HideInInspector]
    public bool isBackHome = false;
    [Header("Sticker")]
    public GameObject mStickerTopicPref;
    [Header("Sticker")]
    public GameObject TopicStickerParent;
    [Header("Live Class")]
    public GameObject BtnLiveClass;
    [Header("Live Class")]
    public GameObject BtnCategory;
    public GameObject PanelListLiveClass;
    public GameObject popupJoinLiveClassNow;
    public bool isBuildAndroidNative_IOS = false;

    [Header("State IAP")]
    public AB_TESTING_OPTIMIZE_IAP abTestingIAP;
    [HideInInspector]
    public bool isShowEffectStar = false;
    
    #region Loaddgin animation

    [Header("LoaddingAnimation")]
    public GameObject BGRepeat;
    public GameObject Bird;
    public GameObject BirdBg;
    public Transform PointCheckBot;
    public Transform PointCheckLeft;
    public Transform PointCheckRight;

    #endregion

    /// <summary>
    /// Sibling indices of the unit cars, refilled on each map build. OnClickLessonInLevelDetail
    /// sorts them.
    /// </summary>
    public List<int> unitIndex;

    public static int firstCheckPermission = 0;
    
    private static int isShowUpdatePopup = 0;

    public ParticleSystem mEventVFXPref;
    private ParticleSystem mEventVFXObj = null;
    /// <summary>
    /// Event theme name. When the THEME_EVENT config value equals it, CallbackListUnitAndLesson
    /// plays the event music and particles.
    /// </summary>
    public static string mCurrentThemeEvent = "Tet";
    public GameObject mCategoryBtn;
    public bool mIsWin7_Build = false;

    private string tenNgay;
    [HideInInspector]
    public string textUnLockUnitHocTrongTuan;
    private Process myProcess;
    private ISpeechDetectionPlugin _mSpeechDetectionPlugin;
    public GameObject[] listImageTheme;
    public GameObject mTetEventIcon;

    /// <summary>
    /// Win32 show-window commands passed to ShowWindow: 2 shows the window minimized and 3 shows it
    /// maximized.
    /// </summary>
    private const int SW_SHOWMINIMIZED = 2;
    private const int SW_SHOWMAXIMIZED = 3;
    
    /// <summary>
    /// user32 imports used on desktop builds. They maximize the game window at start and when
    /// returning from the parent panel, and bring it back to the front after the browser launch in
    /// InitSpeechPC.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    [DllImport("user32.dll")]
    private static extern IntPtr GetActiveWindow();
    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string className, string windowName);
    [HideInInspector]
    public DateTime timeStartStep;
    [HideInInspector]
    public DateTime timeEndStep;

    /// <summary>
    /// Runs before any Start, so other objects can use instance in their own Start.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Runs after each unit-map callback. It marks the login push condition as met, then, once per
    /// install, schedules the notifications for either a returning learner or a new one.
    /// </summary>
    private IEnumerator CheckLocalNotification()
    {
        // The short waits let the unit map and notification controller settle before the lesson
        // state is read.
        yield return new WaitForSeconds(0.5f);
        // This condition is written on every call, unlike the one-time block below.
        PlayerPrefs.SetString(CONDITION_PUSH.REGITERED_LOGIN.ToString(), DataInfo.YES);
        if (PlayerPrefs.GetString(DataInfo.RESET_US_1, DataInfo.NO).Equals(DataInfo.NO) && listLesson.Count > 0)
        {
            PlayerPrefs.SetString(DataInfo.RESET_US_1, DataInfo.YES);
            // The first lesson decides whether this is a returning learner, whose early reminders
            // are marked as already sent, or a new learner. This runs only once per install,
            // through the RESET_US_1 flag, and waits for a start whose lessons have loaded.
            if (listLesson[0].GetComponent<Home_Lesson>().isLessonCompleted)
            {
                Debug.Log("--------------old user ----------------");
                CasePushNotificationCtrls.instance.CancelNotification_RegisterLogin();
                yield return new WaitForSeconds(0.5f);
                // Only users with no VIP days get the VIP registration reminder.
                if (APIRequest.instance.userInfo.info.days_vip == 0)
                {
                    CasePushNotificationCtrls.instance.SendNotification_RegisterVip();
                }
                // Each of these push conditions is stored as YES, so they read as already met for
                // this learner.
                PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_1_LESSION_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_2_LESSION_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.LEARN_PART_3_LESSION_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_LESSION_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_PART_1.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_PART_2.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.COMPLETE_PART_3.ToString(), DataInfo.YES);
                PlayerPrefs.SetString(CONDITION_PUSH.REGISTER_VIP_MHBL.ToString(), DataInfo.YES);
            }
            else
            {
                Debug.Log("----------------new user ---------------------");
                CasePushNotificationCtrls.instance.CancelNotification_RegisterLogin();
                yield return new WaitForSeconds(0.5f);
                CasePushNotificationCtrls.instance.SendNotification_LearnPart1Lession1();
            }
        }
    }


    // Use this for initialization
    void Start()
    {
        // Reads the remote-config A/B value first, so abTestingIAP is set before any screen reads
        // it.
        GetValueABTestOptimizeIAP();
        mIsWin7_Build = AppConfig.GetInstance().mIsWin7Build;
        LocalStickerProfile.Instance.LoadProfile();
        // Everything in this block runs only on builds that are not native Android/iOS. The four
        // steps after the block run on every build.
        if(!isBuildAndroidNative_IOS)
        {
            GC.Collect();
            // Maximizes the active window through user32.
            ShowWindow(GetActiveWindow(), SW_SHOWMAXIMIZED);
            // The speech helper starts at most once per process, because of the static
            // checkInitSpeechPC, and only on Win7 builds.
            if (mIsWin7_Build && !checkInitSpeechPC)
            {
                StartCoroutine(InitSpeechPC());
                checkInitSpeechPC = true;
            }
            Debug.Log("DEBUG PLATFORM RUNTIME" + Application.platform);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            QualitySettings.vSyncCount = 2;
            Application.targetFrameRate = 100;
            // Resets the report totals that delayOnClickInfoParent and other panels fill in later.
            lessonFinished = 0;
            pointListen = 0;
            pointSpeak = 0;
            pointReads = 0;
            pointWrite = 0;
            pointAvg = 0;
            // Shows the stored level label, or "1" when no label was saved.
            TextLevel.text = PlayerPrefs.GetString("TextLevel", "1");

            // vip --------
            if (APIRequest.instance.userInfo != null)
            {
                vipDay = APIRequest.instance.userInfo.info.days_vip;
            }

            // VIP users never get the parent gate, so any gate left from an earlier free session
            // is cleared here.
            if (vipDay > 0)
            {
                checkVipDay = true;
                checkParentGate = false;
            }
            // Both checks work on PlayerPrefs dates. UnlockUnitHocTrongTuan keys them by the
            // static idLevel, which still holds the last level after a scene reload.
            UnlockUnitHocTrongTuan();

            CheckAndChangeStageUserStudy();
            ShowOrHideLiveClass();
            
            UsingFirebaseAnalytic.instance.HomeScreenView();

            // Cached in statics because every list API call sends deviceId and userId.
            deviceId = SystemInfo.deviceUniqueIdentifier;
            userId   = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
            token    = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            profileid= PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
            
            // Downloads any missing theme images to persistentDataPath. LoaddingLesson applies
            // them after the map is built.
            SaveImageThemes();
            
            Resources.UnloadUnusedAssets();
            Caching.ClearCache();

            SoundManager.instance.ChangeMusicEn();

           
            // Starts in standard lesson mode until a lesson sets another type.
            mTypeLesson = 0;
            ChangeDomainThai();

            isShowWarrningKQHT = false;
            RegisterLoginController.isShowLoginPanelNow = false;
        }
        
        // A fresh list each time the scene starts. CallbackListUnitAndLesson fills it.
        unitIndex = new List<int>();
        VideoCallDownloadCtrl.Instance.Init();
        mCategoryBtn.SetActive(true);
        // Starts the level and unit requests, or opens the parent panel, depending on the
        // notification type. The whole map build follows from the callbacks it passes.
        ActionNotify();
    }

    /// <summary>
    /// Maps the remote-config string to an enum value. A string matching no case leaves
    /// abTestingIAP at its inspector value.
    /// </summary>
    private void GetValueABTestOptimizeIAP()
    {
        Debug.Log("Log alex ====================================================");
        var result = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("RegisterABOptimizeIAP").StringValue;
        Debug.Log("result firebase config IAP -----------------------: " + result);
        switch (result)
        {
            case "default":
                abTestingIAP = AB_TESTING_OPTIMIZE_IAP.UI_OLD;
                break;
            case "Register_Op_1":
                abTestingIAP = AB_TESTING_OPTIMIZE_IAP.UI_CHANGE_TOP_IMAGE;
                break;
            case "Register_Op_2":
                abTestingIAP = AB_TESTING_OPTIMIZE_IAP.UI_NOTICE;
                break;
            case "Register_Op_3":
                abTestingIAP = AB_TESTING_OPTIMIZE_IAP.UI_QUIT;
                break;
        }
    }

    /// <summary>
    /// Chooses the static content domain from the current language. LoadImage, SaveImageThemes and
    /// LoaddingLesson prefix relative paths with it.
    /// </summary>
    private void ChangeDomainThai()
    {
        if(LeanLocalization.CurrentLanguage.Equals("Thai"))
        {
            LocalPathUtils.domain = "https://gstatic.learnapp.example";    
        }
        else
        {
            LocalPathUtils.domain = "https://static.learnapp.example";
        }            
        
        Debug.Log("domain: " + LocalPathUtils.domain);
    }

    /// <summary>
    /// Shows the "join live class now" popup to VIP users when a class starts within 10 minutes or
    /// is under way, as long as the popup has not been handled in this run and the server time is
    /// known.
    /// </summary>
    private void ShowPopupToLiveClassDetail()
    {

        if (APIRequest.instance.dataConfig != null &&
            APIRequest.instance.userInfo.info.days_vip > 0 &&
            !PopupJoinLiveClassNow.interaction &&
            APIRequest.instance.dataConfig.data != null &&
            !string.IsNullOrEmpty(APIRequest.instance.dataConfig.data.current_time))
        {
            string currentTime = APIRequest.instance.dataConfig.data.current_time;
            string timeStartLop1 = string.Empty;
            string timeEndLop1 = string.Empty;
            // Without class 2 in the config its times stay null, which Convert.ToDateTime reads as
            // DateTime.MinValue, so class 2 is never current.
            string timeStartLop2 = null;
            string timeEndLop2 = null;
            // Keys can appear in any order, and a later entry with the same key overwrites an
            // earlier one.
            foreach (var conf in APIRequest.instance.dataConfig.data.configs)
            {
                if (conf.key.Equals("LIVECLASS_LOP_1_TIMESTART"))
                {
                    timeStartLop1 = conf.value;
                }
                if (conf.key.Equals("LIVECLASS_LOP_1_TIMEEND"))
                {
                    timeEndLop1 = conf.value;
                }
                if (conf.key.Equals("LIVECLASS_LOP_2_TIMESTART"))
                {
                    timeStartLop2 = conf.value;
                }

                if (conf.key.Equals("LIVECLASS_LOP_2_TIMEEND"))
                {
                    timeEndLop2 = conf.value;
                }
            }

            // Class 1 times are required, so config that only has class 2 never shows the popup.
            if (!string.IsNullOrEmpty(timeStartLop1) && !string.IsNullOrEmpty(timeEndLop1))
            {
                bool isShowPopup = false;
                DateTime _currentTime = Convert.ToDateTime(currentTime);

                // lop 1
                DateTime _timeStartLop1 = Convert.ToDateTime(timeStartLop1);
                DateTime _timeEndLop1   = Convert.ToDateTime(timeEndLop1);

                // lop 2
                DateTime _timeStartLop2 = Convert.ToDateTime(timeStartLop2);
                DateTime _timeEndLop2   = Convert.ToDateTime(timeEndLop2);
                
                // valLop1 works out to start minus now, in seconds. For a class from 19:00 to
                // 19:45: at 18:55 it is +300, inside the 0 to 600 window, so the popup shows. At
                // 19:30 it is -1800 with 900 s left (more than 60), so it shows. At 19:44:30 only
                // 30 s are left, so it does not.
                if (_currentTime <= _timeEndLop1)
                {
                    TimeSpan durationLop1 = _timeEndLop1 - _timeStartLop1;
                    TimeSpan distanceCurrentTimeLop1 = _timeEndLop1 - _currentTime;
                    double valLop1 = distanceCurrentTimeLop1.TotalSeconds - durationLop1.TotalSeconds;
                    if (valLop1 == 0)
                    {
                        isShowPopup = true;
                    }
                    else if (valLop1 > 0 && valLop1 < 600)
                    {
                        // LOP 1 BAT DAU VA KO FULL KE HACH
                        isShowPopup = true;
                    } else if (valLop1 < 0 && distanceCurrentTimeLop1.TotalSeconds > 60 && Math.Abs(valLop1) < durationLop1.TotalSeconds)
                    {
                        // lop 1 da bat dau va chua ket thuc
                        isShowPopup = true;
                    }
                }

                // Class 2 is checked only after class 1 has ended, using the same three cases.
                if (_currentTime > _timeEndLop1 && _currentTime <= _timeEndLop2)
                {
                    TimeSpan durationLop2 = _timeEndLop2 - _timeStartLop2;
                    TimeSpan distanceCurrentTimeLop2 = _timeEndLop2 - _currentTime;
                    double valLop2 = distanceCurrentTimeLop2.TotalSeconds - durationLop2.TotalSeconds;
                    if (valLop2 == 0)
                    {
                        isShowPopup = true;
                    }
                    else if (valLop2 > 0 && valLop2 < 600)
                    {
                        // LOP 2 BAT DAU VA KO FULL KE HACH
                        isShowPopup = true;
                    } else if (valLop2 < 0 && distanceCurrentTimeLop2.TotalSeconds > 60 && Math.Abs(valLop2) < durationLop2.TotalSeconds)
                    {
                        // lop 2 da bat dau va chua ket thuc
                        isShowPopup = true;
                    }
                }

                if (isShowPopup)
                {
                    Debug.Log("Show popup thong bao live class.");
                    // Sibling index 0 puts the popup first under canvas2, so it draws behind the
                    // other children there.
                    GameObject itemInfo = Instantiate(popupJoinLiveClassNow, canvas2.transform);
                    itemInfo.transform.SetSiblingIndex(0);
                }
            }
            
            
        }
    }

    private void OnEnable()
    {
    }

    void OnMuteSwitchChanged(bool newState)
    {
        Debug.Log("Trang Thai Mute"+newState);
    }
    
    /// <summary>
    /// Shows the tutorial once per install. It needs the "Tutorial" pref still 0, a first lesson
    /// with score 0, a visible parent info button and level 1 or lower. It then hides the live
    /// class and category buttons and stores the pref.
    /// </summary>
    public void ShowIntro(float ScoreLesson1)
    {
        if (PlayerPrefs.GetInt("Tutorial", 0) == 0 &&
            ScoreLesson1 == 0 && btnInfoParent.activeSelf && level < 2)
        {
            Instantiate(Intro, PanelUnit.transform);
            BtnLiveClass.SetActive(false);
            BtnCategory.SetActive(false);
            PlayerPrefs.SetInt("Tutorial", 1);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Debug key: logs the first lesson's id and the first three part ids held in partIdentity.
        if (Input.GetKeyDown(KeyCode.P))
        {
            Debug.Log("Lession 1 in JSON: " + APIRequest.instance.dataUnit.data[0].lessons[0].id);
            Debug.Log("Part 1 in Lession 1: " + LessonAndPartIdentity.partIdentity[0].partIdentity);
            Debug.Log("Part 2 in Lession 1: " + LessonAndPartIdentity.partIdentity[1].partIdentity);
            Debug.Log("Part 3 in Lession 1: " + LessonAndPartIdentity.partIdentity[2].partIdentity);
        }

        if (!isBuildAndroidNative_IOS)
        {

            if (!BuildTestGame)
            {
                // Escape acts only while the Game scene is not loaded. On the unit map it quits,
                // on the part list it goes back (with the warning if it is set), and on stickers
                // it reloads Home.
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    if (!SceneManager.GetSceneByName("Game").isLoaded)
                    {
                        if (PanelUnit.activeSelf)
                        {
                            Application.Quit();
                        }
                        else if (PanelPart.activeSelf)
                        {
                            OnClickBackPart(isShowWarrningKQHT);
                        }
                        else if (PanelSticker.activeSelf)
                        {
                            OnclickBackSticker();
                        }
                    }
                }
            }

            // LoadImagePart runs synchronously, so the counts usually match by the next frame. The
            // poll then hands the hide to LoaddingPart and resets both counters for the next list.
            if (checkLoaddingPart)
            {
                if (indexLoadingPart == indexTotalLoaddingPart)
                {
                    StartCoroutine(LoaddingPart());
                    checkLoaddingPart = false;
                    indexLoadingPart = 0;
                    indexTotalLoaddingPart = 0;
                }
            }

            // Same handshake for the unit map. LoaddingLesson also scrolls the map and applies the
            // theme.
            if (checkLoaddingLesson)
            {
                if (indexLoaddingLesson == indexLoaddingLessonTotal)
                {
                    StartCoroutine(LoaddingLesson());
                    checkLoaddingLesson = false;
                    indexLoaddingLesson = 0;
                    indexLoaddingLessonTotal = 0;
                }
            }

            // If both panels end up active, the unit map wins and the level panel is hidden.
            if (PanelUnit.activeSelf && PanelLevel.activeSelf)
            {
                PanelLevel.SetActive(false);
                PanelUnit.SetActive(true);
            }
        }
        
    }

    /// <summary>
    /// On resume the date may have changed, so the weekly unlock window and the study-notification
    /// state are checked again. Desktop builds only.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if(!isBuildAndroidNative_IOS)
        {
            if (pause)
            {
                Debug.Log("PAUSE");
            }
            else
            {
                UnlockUnitHocTrongTuan();
                CheckAndChangeStageUserStudy();

                Debug.Log("CONTINUE");
            }
        }
    }


    /// <summary>
    /// Toggles the in-game pause. Nothing happens unless a gameplay panel exists and no part rating
    /// panel is open.
    /// </summary>
    public void OnClickPauseGame()
    {
        GameObject panel = GameObject.FindGameObjectWithTag("PanelGamePlay");
        if (panel != null)
        {
            if (GameObject.FindGameObjectWithTag("PanelRatingPart") == null)
            {
                // If a quit panel is already open, it is destroyed and play resumes: the video
                // (which the first child of the Video-tagged object holds), time scale 1 and
                // sound. Otherwise a quit panel is created and all three are paused.
                if (panel.activeSelf && GameObject.FindGameObjectWithTag("PanelQuit") != null)
                {
                    Destroy(GameObject.FindGameObjectWithTag("PanelQuit"));
                    if (GameObject.FindGameObjectWithTag("Video") != null && GameObject.FindGameObjectWithTag("Video").activeSelf)
                    {
                        GameObject.FindGameObjectWithTag("Video").transform.GetChild(0).GetComponent<VideoPlayer>().Play();
                    }
                    Time.timeScale = 1;
                    SoundManager.instance.PlayFxAndMusic();          
                }
                else
                {
                    Instantiate(panelQuit, canvas2.transform);
                    if (GameObject.FindGameObjectWithTag("Video") != null && GameObject.FindGameObjectWithTag("Video").activeSelf)
                    {
                        GameObject.FindGameObjectWithTag("Video").transform.GetChild(0).GetComponent<VideoPlayer>().Pause();
                    }
                    Time.timeScale = 0;
                    SoundManager.instance.PauseFxAndMusic();
                }
            }
        }
    }

    /// <summary>
    /// With no user info, the only choice is a dialog whose close button quits the app.
    /// </summary>
    public void CheckUserInfomationExist()
    {
        if (APIRequest.instance.userInfo == null)
        {
            PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
                LeanLocalization.GetTranslationText("message/unknownError"),
                LeanLocalization.GetTranslationText("common/close"), "", "",
                PopupManager.DialogType.OkDialog, null,
                () => { Application.Quit(); }, null, null);
        }
        else
        {
            // A Vietnamese-language VIP user with no phone number gets the phone prompt once per
            // splash load. SplashSceneVariables.loadedTimes is cleared first, and "enter" routes
            // to the phone validation scene through the loading scene.
            if (LeanLocalization.CurrentLanguage.Equals("Vietnamese") && string.IsNullOrEmpty(APIRequest.instance.userInfo.info.phone) && APIRequest.instance.userInfo.info.days_vip > 0 && SplashSceneVariables.loadedTimes)
            {
                SplashSceneVariables.loadedTimes = false;

                PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/warning"),
                    LeanLocalization.GetTranslationText("message/needEnterPhone"), "", LeanLocalization.GetTranslationText("common/skip"), LeanLocalization.GetTranslationText("common/enter"),
                    PopupManager.DialogType.YesNoDialog, null,
                    () => { }, () =>
            {
                        ShowLoadingController.nextScene = "PhoneValidate";
                        PhoneValidateController.isLoadedAdditiveType = false;
                        PhoneValidateController.getOTPDirectly = false;
                        PhoneValidateController.phoneNumbers = "";
                        SceneManager.LoadScene("ShowLoadingMain");
            }, null);
            }
        }
    }
    
    /// <summary>
    /// Sends the first profile's gender, the "Sub_UnSub" pref (default "0") and the platform name.
    /// The callback receives only a success flag, and the data lands in
    /// APIRequest.instance.dataHome.
    /// </summary>
    public void CallApiListLevel(Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListLevel(APIRequest.instance.userInfo.users[0].gender.ToString(),
            PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(), callback));
    }

    /// <summary>
    /// Fills the prebuilt level objects by index from dataHome. listLevel needs at least as many
    /// entries as the API returns levels.
    /// </summary>
    public void CallbackListLevel(bool callback)
    {
        Debug.Log("devuser 777");
        if (callback)
        {
            PanelLevel.SetActive(true);
            for (int i = 0; i < APIRequest.instance.dataHome.data.Count; i++)
            {
                listLevel[i].SetActive(true);
                listLevel[i].GetComponent<Home_Level>().id = APIRequest.instance.dataHome.data[i].id;
                listLevel[i].GetComponent<Home_Level>().levelId = APIRequest.instance.dataHome.data[i].levelId;
                listLevel[i].GetComponent<Home_Level>().numberVoca.text = APIRequest.instance.dataHome.data[i].vocabulary;
                listLevel[i].GetComponent<Home_Level>().numberVocaInDetail.text = listLevel[i].GetComponent<Home_Level>().numberVoca.text;
                listLevel[i].GetComponent<Home_Level>().numberSten.text = APIRequest.instance.dataHome.data[i].spSentences;
                listLevel[i].GetComponent<Home_Level>().numberStenInDetail.text = listLevel[i].GetComponent<Home_Level>().numberSten.text;
            }
        }
    }

    public void CallApiListStickerTopic(Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetStickerTopic(callback));
    }

    /// <summary>
    /// Builds one TopicSticker per topic from dataListStickerTopic, passing each topic the profile
    /// level that controls its lock.
    /// </summary>
    public void CallbackListStickerTopic(bool callback)
    {
        if (callback)
        {
            int levelRegisterUser = 0;
            if (APIRequest.instance.profileUser.data != null)
            {
                // levelRegisterUser becomes the key of the last finished level before the first
                // unfinished one, in the dictionary's enumeration order. For example, keys "24"
                // (finished) then "25" (unfinished) give 24; an empty profile gives 0.
                foreach (var item in APIRequest.instance.profileUser.data.levelInfos)
                {
                    if (item.Value.isFinishedLevel == false) break;
                    levelRegisterUser = int.Parse(item.Key);
                }
            }
            Debug.Log("Profile level: " + levelRegisterUser);
            
            for (int i = 0; i < APIRequest.instance.dataListStickerTopic.Count; i++)
            {
                TopicSticker item = Instantiate(this.mStickerTopicPref, TopicStickerParent.transform).GetComponent<TopicSticker>();
                if(item != null)
                {
                    item.SetProfileLevel(levelRegisterUser);
                    item.SetUnlockLvl(APIRequest.instance.dataListStickerTopic[i].levelUnlock);
                    item.idTopic = APIRequest.instance.dataListStickerTopic[i].id;
                    item.nameTopic = APIRequest.instance.dataListStickerTopic[i].name;
                    item.urlBgTopicDetail = APIRequest.instance.dataListStickerTopic[i].background;
                    // A null target only caches the background file, so the topic detail can read
                    // it from disk later.
                    LoadImage(APIRequest.instance.dataListStickerTopic[i].background, null);
                    item.gameObject.SetActive(true);
                    // icon2 is used when present; otherwise the card falls back to icon.
                    if (string.IsNullOrEmpty(APIRequest.instance.dataListStickerTopic[i].icon2))
                    {
                        LoadImage(APIRequest.instance.dataListStickerTopic[i].icon, item.gameObject);
                    }
                    else
                    {
                        LoadImage(APIRequest.instance.dataListStickerTopic[i].icon2, item.gameObject);
                    }
                } 
            }
        }
    }

    /// <summary>
    /// Same request fields as the level call, plus the level id, deviceId and userId. The result
    /// arrives in APIRequest.instance.dataUnit.
    /// </summary>
    public void CallApiListUnitAndLesson(int idLevel, Action<bool, int> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListUnitAndLesson(idLevel,
            APIRequest.instance.userInfo.users[0].gender.ToString(),
            PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(),
            deviceId, userId, callback));
    }

    /// <summary>
    /// On success it rebuilds the whole unit map for the level: unit cars, lesson cards, activity
    /// cars and the level detail list. It then starts UnlockLesson. On failure it returns to the
    /// level panel with a network message.
    /// </summary>
    public void CallbackListUnitAndLesson(bool callback, int idLevel)
    {
        if (callback)
        {
            HomeManager.idLevel = idLevel;
            for (int x = 0; x < listLevelDetail.Length; x++)
            {
                listLevelDetail[x].SetActive(false);
            }

            // Only these five level ids map to a level number (1 to 5) and a detail panel. Any
            // other id keeps the previous level value and shows no detail panel.
            if (idLevel == 24)
            {
                listLevelDetail[0].SetActive(true);
                level = 1;
            }

            else if (idLevel == 25)
            {
                listLevelDetail[1].SetActive(true);
                level = 2;
            }

            else if (idLevel == 30)
            {
                listLevelDetail[2].SetActive(true);
                level = 3;
            }

            else if (idLevel == 53)
            {
                listLevelDetail[3].SetActive(true);
                level = 4;
            }
            else if (idLevel == 57)
            {
                listLevelDetail[4].SetActive(true);
                level = 5;
            }

            if (APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevel.ToString()))
                {
                    var lessonsFinished =
                        APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished.Count;
                }
            }

            // The poll is armed before building, so the loading screen comes down once every
            // lesson image below has been counted.
            PanelLevel.SetActive(false);
            PanelUnit.SetActive(true);
            checkLoaddingLesson = true;
            // The current cars must be collected into listUnit before ClearAllChild destroys them.
            CurrentListUnit();
            ClearAllChild();
            if (unitIndex != null)
                unitIndex.Clear();
            // Both lists are rebuilt below in the same order as the API data, and UnlockLesson
            // relies on that order.
            listLesson.Clear();
            listActivity.Clear();
            if (APIRequest.instance.dataUnit.data != null)
            {
                Debug.Log("data.Count: " + APIRequest.instance.dataUnit.data.Count);
                // Running 1-based lesson number across all units, stored as indexLesson on each
                // card.
                int indexNumber = 0;
                for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
                {
                    Debug.Log("lessons.Count: " + APIRequest.instance.dataUnit.data[i].lessons?.Count);
                    // The car prefab is chosen by lesson count: fewer than 4 lessons uses prefab
                    // 0, exactly 4 uses prefab 1, and 5 or more uses prefab 2. With null lessons
                    // the comparisons below are false, so that unit gets no car but still gets a
                    // level detail entry.
                    if (APIRequest.instance.dataUnit.data[i].lessons?.Count < 4)
                    {
                        GameObject itemObj =
                            Instantiate(listCarUnitPrefab[0], ListUnitParent.transform); // xe 4 tem 3 tang
                        itemObj.transform.localScale = Vector3.one;
                        InfoUnit infoUnit = APIRequest.instance.dataUnit.data[i].info;
                        itemObj.GetComponent<Home_Unit>().InitData(3, infoUnit.name.ToUpper(), infoUnit.nameVi,
                            infoUnit.id.ToString(), APIRequest.instance.dataUnit.data[i].lessons.Count);
                        unitIndex.Add(itemObj.transform.GetSiblingIndex());
                        Transform parent = itemObj.GetComponent<Home_Unit>().GetParent();
                        for (int a = 0; a < APIRequest.instance.dataUnit.data[i].lessons.Count; a++)
                        {
                            indexNumber = indexNumber + 1;
                            // The Home_Lesson component sits on child 2 of the lesson prefab.
                            // Later code reaches the card's done marker through the parent's child
                            // 0 and its highlight through child 1.
                            GameObject lessonItem = Instantiate(LessonPrefab, Vector3.zero, Quaternion.identity);
                            lessonItem.transform.SetParent(parent);
                            lessonItem.transform.localScale = Vector3.one;
                            // Outside Vietnamese, the Vietnamese lesson name is hidden and only
                            // the English description shows.
                            if (LeanLocalization.CurrentLanguage != "Vietnamese")
                            {
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().nameLesson.gameObject
                                    .SetActive(false);
                            }
                            else
                            {
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().nameLesson.text =
                                    APIRequest.instance.dataUnit.data[i].lessons[a].nameVi;
                            }

                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().DesLesson.text =
                                APIRequest.instance.dataUnit.data[i].lessons[a].name;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().idLesson =
                                APIRequest.instance.dataUnit.data[i].lessons[a].id;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().mTypeLesson =
                                APIRequest.instance.dataUnit.data[i].lessons[a].type;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().idLevel =
                                APIRequest.instance.dataUnit.data[i].info.levelId;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().idUnit =
                                APIRequest.instance.dataUnit.data[i].info.id;
                            // Sticker fields are filled only for lessons that carry a sticker;
                            // other lessons keep the prefab defaults.
                            if (APIRequest.instance.dataUnit.data[i].lessons[a].sticker != null)
                            {
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().urlSticker =
                                    APIRequest.instance.dataUnit.data[i].lessons[a].sticker.filePath;
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().idTopic =
                                    APIRequest.instance.dataUnit.data[i].lessons[a].sticker.topicId;
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().mStickerId =
                                    APIRequest.instance.dataUnit.data[i].lessons[a].sticker.id;
                            }

                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().indexLesson = indexNumber;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().FillStar();
                            // Only first-unit lessons get a guide hand, placed 0.8 to the right of
                            // and 1.0 below the card. It stays hidden until UnlockLesson shows it
                            // on the next lesson to play.
                            if (i == 0)
                            {
                                GameObject banTay = Instantiate(bantayHuongDan, lessonItem.transform.GetChild(2));
                                banTay.transform.position = new Vector3(
                                    lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().transform.position.x +
                                    0.8f,
                                    lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().transform.position.y -
                                    1.0f, 0);
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().banTayHuongDan = banTay;
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().banTayHuongDan.SetActive(
                                    false);
                            }

                            listLesson.Add(lessonItem.transform.GetChild(2).gameObject);

                            LoadImageLesson(APIRequest.instance.dataUnit.data[i].lessons[a].imgLearned,
                                lessonItem.transform.GetChild(2).gameObject);
                            // Each card raises the total once, and LoadImageLesson raises the
                            // loaded count once, so the two counts stay in step.
                            indexLoaddingLessonTotal++;
                        }

                        // Activities get their own car after the unit's lessons, with typeOfCar 2.
                        // They are kept in listActivity, not listLesson, so lesson unlocking skips
                        // them and UnlockActivity handles them.
                        if (APIRequest.instance.dataUnit.data[i].activities != null)
                        {
                            GameObject itemObjActivity = Instantiate(listCarUniActivityPrefab[0], ListUnitParent.transform);
                            itemObjActivity.GetComponent<Home_Unit>().typeOfCar = 2;
                            for (int b = 0; b < APIRequest.instance.dataUnit.data[i].activities.Count; b++)
                            {
                                GameObject activityItem = Instantiate(LessonActivityPrefab, itemObjActivity.transform.GetChild(0).GetChild(2).position, Quaternion.identity);

                                activityItem.transform.SetParent(itemObjActivity.transform.GetChild(0).GetChild(2)
                                    .transform);
                                activityItem.transform.localScale = Vector3.one;
                                if (LeanLocalization.CurrentLanguage != "Vietnamese")
                                {
                                    activityItem.GetComponent<Home_Lesson>().nameLesson.gameObject.SetActive(false);
                                }
                                else
                                {
                                    activityItem.GetComponent<Home_Lesson>().nameLesson.text =
                                        APIRequest.instance.dataUnit.data[i].activities[b].nameVi;
                                }

                                activityItem.GetComponent<Home_Lesson>().DesLesson.text =
                                    APIRequest.instance.dataUnit.data[i].activities[b].name;
                                activityItem.GetComponent<Home_Lesson>().idLesson =
                                    APIRequest.instance.dataUnit.data[i].activities[b].id;
                                activityItem.GetComponent<Home_Lesson>().idUnit =
                                    APIRequest.instance.dataUnit.data[i].activities[b].unitId;
                                activityItem.GetComponent<Home_Lesson>().idLevel =
                                    APIRequest.instance.dataUnit.data[i].info.levelId;
                                activityItem.GetComponent<Home_Lesson>().mTypeLesson =
                                    APIRequest.instance.dataUnit.data[i].activities[b].type;
                                activityItem.GetComponent<Home_Lesson>().nameActivity = "Activity";
                                LoadImageLesson(APIRequest.instance.dataUnit.data[i].activities[b].imgLearned, activityItem);
                                indexLoaddingLessonTotal++;
                                
                                listActivity.Add(activityItem);
                            }
                        }
                    }
                    else if (APIRequest.instance.dataUnit.data[i].lessons?.Count == 4)
                    {
                        // Same build as the branch above, using the four-lesson car prefab.
                        GameObject itemObj =
                            Instantiate(listCarUnitPrefab[1], ListUnitParent.transform); // xe 5 tem 4 tang
                        itemObj.transform.localScale = Vector3.one;
                        InfoUnit infoUnit = APIRequest.instance.dataUnit.data[i].info;
                        itemObj.GetComponent<Home_Unit>().InitData(3, infoUnit.name.ToUpper(), infoUnit.nameVi,
                            infoUnit.id.ToString(), APIRequest.instance.dataUnit.data[i].lessons.Count);
                        unitIndex.Add(itemObj.transform.GetSiblingIndex());
                        Transform parent = itemObj.GetComponent<Home_Unit>().GetParent();
                        for (int b = 0; b < APIRequest.instance.dataUnit.data[i].lessons.Count; b++)
                        {
                            indexNumber = indexNumber + 1;
                            GameObject lessonItem = Instantiate(LessonPrefab, Vector3.zero, Quaternion.identity);
                            lessonItem.transform.SetParent(parent);
                            lessonItem.transform.localScale = Vector3.one;
                            if (LeanLocalization.CurrentLanguage != "Vietnamese")
                            {
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().nameLesson.gameObject
                                    .SetActive(false);
                            }
                            else
                            {
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().nameLesson.text =
                                    APIRequest.instance.dataUnit.data[i].lessons[b].nameVi;
                            }

                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().DesLesson.text =
                                APIRequest.instance.dataUnit.data[i].lessons[b].name;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().idLesson =
                                APIRequest.instance.dataUnit.data[i].lessons[b].id;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().mTypeLesson =
                                APIRequest.instance.dataUnit.data[i].lessons[b].type;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().idLevel =
                                APIRequest.instance.dataUnit.data[i].info.levelId;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().idUnit =
                                APIRequest.instance.dataUnit.data[i].info.id;
                            if (APIRequest.instance.dataUnit.data[i].lessons[b].sticker != null)
                            {
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().urlSticker =
                                    APIRequest.instance.dataUnit.data[i].lessons[b].sticker.filePath;
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().idTopic =
                                    APIRequest.instance.dataUnit.data[i].lessons[b].sticker.topicId;
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().mStickerId =
                                    APIRequest.instance.dataUnit.data[i].lessons[b].sticker.id;
                            }

                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().indexLesson = indexNumber;
                            lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().FillStar();
                            if (i == 0)
                            {
                                GameObject banTay = Instantiate(bantayHuongDan, lessonItem.transform.GetChild(2));
                                banTay.transform.position = new Vector3(
                                    lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().transform.position.x +
                                    0.8f,
                                    lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().transform.position.y -
                                    1.0f, 0);
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().banTayHuongDan = banTay;
                                lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>().banTayHuongDan.SetActive(
                                    false);
                            }

                            listLesson.Add(lessonItem.transform.GetChild(2).gameObject);

                            LoadImageLesson(APIRequest.instance.dataUnit.data[i].lessons[b].imgLearned,
                                lessonItem.transform.GetChild(2).gameObject);
                            indexLoaddingLessonTotal++;
                        }

                        if (APIRequest.instance.dataUnit.data[i].activities != null)
                        {
                            GameObject itemObjAct = Instantiate(listCarUniActivityPrefab[0], ListUnitParent.transform);
                            itemObjAct.GetComponent<Home_Unit>().typeOfCar = 2;
                            for (int z = 0; z < APIRequest.instance.dataUnit.data[i].activities.Count; z++)
                            {
                                GameObject activityItem = Instantiate(LessonActivityPrefab, itemObjAct.transform.GetChild(0).GetChild(2).position, Quaternion.identity);

                                activityItem.transform.SetParent(itemObjAct.transform.GetChild(0).GetChild(2)
                                    .transform);
                                activityItem.transform.localScale = Vector3.one;
                                if (LeanLocalization.CurrentLanguage != "Vietnamese")
                                {
                                    activityItem.GetComponent<Home_Lesson>().nameLesson.gameObject.SetActive(false);
                                }
                                else
                                {
                                    activityItem.GetComponent<Home_Lesson>().nameLesson.text =
                                        APIRequest.instance.dataUnit.data[i].activities[z].nameVi;
                                }

                                activityItem.GetComponent<Home_Lesson>().DesLesson.text =
                                    APIRequest.instance.dataUnit.data[i].activities[z].name;
                                activityItem.GetComponent<Home_Lesson>().idLesson =
                                    APIRequest.instance.dataUnit.data[i].activities[z].id;
                                activityItem.GetComponent<Home_Lesson>().idUnit =
                                    APIRequest.instance.dataUnit.data[i].activities[z].unitId;
                                activityItem.GetComponent<Home_Lesson>().idLevel =
                                    APIRequest.instance.dataUnit.data[i].info.levelId;
                                activityItem.GetComponent<Home_Lesson>().mTypeLesson =
                                    APIRequest.instance.dataUnit.data[i].activities[z].type;
                                activityItem.GetComponent<Home_Lesson>().nameActivity = "Activity";
                                LoadImageLesson(APIRequest.instance.dataUnit.data[i].activities[z].imgLearned, activityItem);
                                indexLoaddingLessonTotal++;
                                
                                listActivity.Add(activityItem);
                            }
                        }
                    }

                    else if (APIRequest.instance.dataUnit.data[i].lessons != null)
                    {
                        // Same build again with the largest car prefab. A null lesson list reaches
                        // none of the three branches.
                        GameObject itemObj =
                            Instantiate(listCarUnitPrefab[2], ListUnitParent.transform); // xe 3 tem 3 tang
                        itemObj.transform.localScale = Vector3.one;
                        InfoUnit infoUnit = APIRequest.instance.dataUnit.data[i].info;
                        itemObj.GetComponent<Home_Unit>().InitData(3, infoUnit.name.ToUpper(), infoUnit.nameVi,
                            infoUnit.id.ToString(), APIRequest.instance.dataUnit.data[i].lessons.Count);
                        unitIndex.Add(itemObj.transform.GetSiblingIndex());

                        Transform parent = itemObj.GetComponent<Home_Unit>().GetParent();
                        for (int c = 0; c < APIRequest.instance.dataUnit.data[i].lessons.Count; c++)
                        {
                            indexNumber = indexNumber + 1;
                            GameObject lessonItem = Instantiate(LessonPrefab, Vector3.zero, Quaternion.identity);
                            lessonItem.transform.SetParent(parent);
                            lessonItem.transform.localScale = Vector3.one;
                            var lessonChild = lessonItem.transform.GetChild(2).GetComponent<Home_Lesson>();
                            if (LeanLocalization.CurrentLanguage != "Vietnamese")
                            {
                                lessonChild.nameLesson.gameObject.SetActive(false);
                            }
                            else
                            {
                                lessonChild.nameLesson.text = APIRequest.instance.dataUnit.data[i].lessons[c].nameVi;
                            }

                            lessonChild.DesLesson.text = APIRequest.instance.dataUnit.data[i].lessons[c].name;
                            lessonChild.idLesson = APIRequest.instance.dataUnit.data[i].lessons[c].id;
                            lessonChild.mTypeLesson = APIRequest.instance.dataUnit.data[i].lessons[c].type;
                            lessonChild.idLevel = APIRequest.instance.dataUnit.data[i].info.levelId;
                            lessonChild.idUnit = APIRequest.instance.dataUnit.data[i].info.id;
                            if (APIRequest.instance.dataUnit.data[i].lessons[c].sticker != null)
                            {
                                lessonChild.urlSticker = APIRequest.instance.dataUnit.data[i].lessons[c].sticker.filePath;
                                lessonChild.idTopic =
                                    APIRequest.instance.dataUnit.data[i].lessons[c].sticker.topicId;
                                lessonChild.mStickerId =
                                    APIRequest.instance.dataUnit.data[i].lessons[c].sticker.id;
                            }
                            
                            lessonChild.indexLesson = indexNumber;
                            lessonChild.FillStar();
                            if (i == 0)
                            {
                                GameObject banTay = Instantiate(bantayHuongDan, lessonItem.transform.GetChild(2));
                                banTay.transform.position =
                                    new Vector3(lessonChild.transform.position.x + 0.8f,
                                        lessonChild.transform.position.y -
                                        1.0f, 0);
                                lessonChild.banTayHuongDan = banTay;
                                lessonChild.banTayHuongDan.SetActive(false);
                            }

                            listLesson.Add(lessonItem.transform.GetChild(2).gameObject);
                            LoadImageLesson(APIRequest.instance.dataUnit.data[i].lessons[c].imgLearned,
                                lessonItem.transform.GetChild(2).gameObject);
                            indexLoaddingLessonTotal++;
                        }

                        if (APIRequest.instance.dataUnit.data[i].activities != null)
                        {
                            GameObject itemObjAct = Instantiate(listCarUniActivityPrefab[0], ListUnitParent.transform);
                            itemObjAct.GetComponent<Home_Unit>().typeOfCar = 2;
                            for (int z = 0; z < APIRequest.instance.dataUnit.data[i].activities.Count; z++)
                            {
                                GameObject activityItem = Instantiate(LessonActivityPrefab, itemObjAct.transform.GetChild(0).GetChild(2).position, Quaternion.identity);

                                activityItem.transform.SetParent(itemObjAct.transform.GetChild(0).GetChild(2)
                                    .transform);
                                activityItem.transform.localScale = Vector3.one;
                                var lessonActivity = activityItem.GetComponent<Home_Lesson>();
                                if (LeanLocalization.CurrentLanguage != "Vietnamese")
                                {
                                    lessonActivity.nameLesson.gameObject.SetActive(false);
                                }
                                else
                                {
                                    lessonActivity.nameLesson.text =
                                        APIRequest.instance.dataUnit.data[i].activities[z].nameVi;
                                }

                                lessonActivity.DesLesson.text = APIRequest.instance.dataUnit.data[i].activities[z].name;
                                lessonActivity.idLesson =
                                    APIRequest.instance.dataUnit.data[i].activities[z].id;
                                lessonActivity.idUnit =
                                    APIRequest.instance.dataUnit.data[i].activities[z].unitId;
                                lessonActivity.idLevel =
                                    APIRequest.instance.dataUnit.data[i].info.levelId;
                                lessonActivity.mTypeLesson =
                                    APIRequest.instance.dataUnit.data[i].activities[z].type;
                                lessonActivity.nameActivity = "Activity";
                                LoadImageLesson(APIRequest.instance.dataUnit.data[i].activities[z].imgLearned,
                                    activityItem);
                                indexLoaddingLessonTotal++;
                                
                                listActivity.Add(activityItem);
                            }
                        }
                    }


                    // Every unit, with or without lessons, gets an entry in the level detail list.
                    // The Vietnamese description or the English one is chosen by language.
                    GameObject item = Instantiate(ItemListLevelPrefab, ListUnitInLevelParent.transform);
                    item.GetComponent<ItemLevel>().textTitle.text = APIRequest.instance.dataUnit.data[i].info.name;
                    if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
                    {
                        item.GetComponent<ItemLevel>().textContent.text = APIRequest.instance.dataUnit.data[i].info.description;
                    }
                    else
                    {
                        item.GetComponent<ItemLevel>().textContent.text = APIRequest.instance.dataUnit.data[i].info.descEn;
                    }
                }

                // Resets the detail list to the top and the unit map to its left end before
                // LoaddingLesson scrolls to the target car.
                scrollRectUnitInLevel.verticalNormalizedPosition = 1;
                if (scrollRectUnit)
                {
                    scrollRectUnit.horizontalNormalizedPosition = 0;
                }

                // UnlockLesson waits 0.2 s before reading the cards built above.
                StartCoroutine(UnlockLesson());
                string themeActive = GetThemeEvent();

                // The event music and particles play only when the THEME_EVENT config value equals
                // mCurrentThemeEvent. The particle object is created once and replayed on later
                // builds.
                if (mCurrentThemeEvent.Equals(themeActive))
                {

                    #region chay nhac event tan game

                    AudioClip music = Resources.Load<AudioClip>(ResourcesLocation.music_bg);
                    if (music)
                    {
                        SoundManager.instance.PlayMusicBackGround(music);
                    }

                    #endregion

                    #region hieu ung dat

                    if (mEventVFXPref != null)
                    {
                        if (mEventVFXObj == null)
                        {
                            mEventVFXObj = Instantiate(mEventVFXPref);
                        }
                        else
                        {
                            mEventVFXObj.Play();
                        }
                    }

                    #endregion
                }
            }
            // Runs after every successful build, whether or not units came back.
            VideoCallDownloadCtrl.Instance.TriggerPreDownloadData();
        }
        else
        {
            // On failure the level panel comes back through its own back handler, and a network
            // message is shown over canvas2.
            Loadding2.SetActive(false);
            PanelLevel.SetActive(true);
            PanelUnit.SetActive(false);
            PanelLevel.GetComponent<PanelLevel>().OnclickBack();
            GameObject noticePopup = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text =
                LeanLocalization.GetTranslationText("message/networkDisconnected");
        }

        // Runs after success and failure alike. The one-time first-run branch inside it waits
        // until listLesson holds at least one card.
        StartCoroutine(CheckLocalNotification());
    }

    /// <summary>
    /// Both methods act only after CallbackListUnitAndLesson has created the particle object.
    /// </summary>
    public void StopEventVFX()
    {
        if(mEventVFXObj != null)
        {
            mEventVFXObj.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    public void PlayEventVFX()
    {
        if (mEventVFXObj != null)
        {
            mEventVFXObj.Play();
        }
    }

    /// <summary>
    /// Marks lessons as finished from the profile, opens the lesson after each finished one, and
    /// decides whether the first lesson is open, then unlocks activities.
    /// </summary>
    IEnumerator UnlockLesson()
    {
        yield return new WaitForSeconds(0.2f);
        if (APIRequest.instance.profileUser.data != null)
        {
            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevel.ToString()))
            {
                for (int i = 0; i < APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished
                    .Count;
                    i++)
                {
                    for (int x = 0; x < listLesson.Count; x++)
                    {
                        // A lesson counts as finished only when its id is in lessonFinished and
                        // also has an entry in lessonPoints.
                        if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonFinished[i] ==
                            listLesson[x].GetComponent<Home_Lesson>().idLesson.ToString() && 
                            APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonPoints.ContainsKey(listLesson[x].GetComponent<Home_Lesson>().idLesson.ToString())
                            )
                        {
                            var myHomeLessonChild = listLesson[x].GetComponent<Home_Lesson>();
                            myHomeLessonChild.LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
                            myHomeLessonChild.LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                            myHomeLessonChild.nameLesson.color = new Color32(53, 74, 84, 255);
                            myHomeLessonChild.DesLesson.color = new Color32(53, 74, 84, 255);
                            listLesson[x].transform.parent.GetChild(0).GetChild(0).gameObject.SetActive(true);
                            // Star rule: 30 or less gives one star, above 30 and below 80 gives
                            // two, and 80 or more gives three. For example, 75 gives two stars and
                            // 80 gives three.
                            if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonPoints[
                                    myHomeLessonChild.idLesson.ToString()] <= 30f)
                            {
                                myHomeLessonChild.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                            }
                            else if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonPoints[
                                         myHomeLessonChild.idLesson.ToString()] > 30f &&
                                     APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonPoints[
                                         myHomeLessonChild.idLesson.ToString()] < 80f)
                            {
                                myHomeLessonChild.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                                myHomeLessonChild.StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                            }
                            else
                            {
                                myHomeLessonChild.StarEnable.transform.GetChild(0).gameObject.SetActive(true);
                                myHomeLessonChild.StarEnable.transform.GetChild(1).gameObject.SetActive(true);
                                myHomeLessonChild.StarEnable.transform.GetChild(2).gameObject.SetActive(true);
                            }

                            listLesson[x].GetComponent<Home_Lesson>().scoreLesson =
                                APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].lessonPoints[
                                    listLesson[x].GetComponent<Home_Lesson>().idLesson.ToString()];
                            listLesson[x].GetComponent<Home_Lesson>().isLessonCompleted = true;
                        }
                    }
                }
            }
        }

        // listLesson[0] must exist at this point, which assumes the build produced at least one
        // lesson.
        ShowIntro(listLesson[0].GetComponent<Home_Lesson>().scoreLesson);
        // Walks the lessons in map order. Each finished lesson opens the one after it, so the
        // follower of the last finished lesson ends up as the current one in indexMove and
        // indexMoveSticker.
        for (int i = 0; i < listLesson.Count; i++)
        {
            // With UnlockAllLessonAndPart set, every card after the first is opened and given a
            // target marker.
            if (UnlockAllLessonAndPart)
            {
                if (i < listLesson.Count - 1)
                {
                    var lockStar = listLesson[i+1].GetComponent<Home_Lesson>().LockAndStar;
                    lockStar.transform.GetChild(0).gameObject
                        .SetActive(true);
                    lockStar.transform.GetChild(1).gameObject.SetActive(false);
                    Instantiate(TargetLessonPrefab, listLesson[i + 1].transform);
                }
            }
            else if (listLesson[i].GetComponent<Home_Lesson>().isLessonCompleted == true) // Unlock (Lesson) neu bai lesson da hoan thanh
            {
                if (vipDay > 0)
                {
                    // Finishing any lesson from index 3 onward (the fourth lesson or later) in
                    // level 1 stores CompleteUnitTrial.
                    if (i >= 3 && level == 1)
                    {
                        PlayerPrefs.SetInt("CompleteUnitTrial", 1);
                    }
                    
                    if (i < listLesson.Count - 1)
                    {
                        listLesson[i + 1].GetComponent<Home_Lesson>().LockAndStar.transform.GetChild(1).gameObject
                            .SetActive(false);
                        // Only an unfinished follower becomes the current lesson: its lock overlay
                        // is hidden, it is highlighted, type 4 shows the lockOrPhone object, its
                        // text turns blue and its guide hand shows.
                        if (listLesson[i + 1].GetComponent<Home_Lesson>().isLessonCompleted ==
                            false) // khac kiem tra 
                        {
                            listLesson[i + 1].GetComponent<Home_Lesson>().LockAndStar.SetActive(false);
                            listLesson[i + 1].transform.parent.GetChild(1).gameObject.SetActive(true);
                            if (listLesson[i + 1].GetComponent<Home_Lesson>().mTypeLesson == 4)
                            {
                                listLesson[i + 1].GetComponent<Home_Lesson>().lockOrPhone.SetActive(true);
                            }
                            listLesson[i + 1].GetComponent<Home_Lesson>().nameLesson.color =
                                new Color32(0, 160, 212, 255);
                            listLesson[i + 1].GetComponent<Home_Lesson>().DesLesson.color =
                                new Color32(0, 160, 212, 255);
                            if (listLesson[i + 1].GetComponent<Home_Lesson>().banTayHuongDan != null)
                            {
                                listLesson[i + 1].GetComponent<Home_Lesson>().banTayHuongDan.SetActive(true);
                            }

                            // A request saved in the sticker profile opens this lesson directly,
                            // once, unless the parent gate is up.
                            if (LocalStickerProfile.Instance.mIsEnterLastLession && !checkParentGate)
                            {
                                LocalStickerProfile.Instance.mIsEnterLastLession = false;
                                LocalStickerProfile.Instance.SaveProfile();
                                listLesson[i + 1].GetComponent<Home_Lesson>().OnClickLesson();
                            }

                            indexMove = listLesson[i + 1].transform.parent.parent.parent.parent.GetSiblingIndex();
                            indexMoveSticker = (i + 1) / 3;
                        }
                    }
                    listLesson[i].transform.parent.GetChild(0).GetChild(0).gameObject
                        .SetActive(true);
                }
                else
                {
                    // Free users also see the free-user popup here, once per run, when they reach
                    // the trial limit in level 1.
                    if (i >= 3 && level == 1)
                    {
                        PlayerPrefs.SetInt("CompleteUnitTrial", 1);
                        if (!checkEnablePanelPopUpUserFree)
                        {
                            ShowPopUpUserFree();
                            checkEnablePanelPopUpUserFree = true;
                        }
                    }
                    if (i < listLesson.Count - 1)
                    {
                        listLesson[i + 1].GetComponent<Home_Lesson>().LockAndStar.transform.GetChild(1)
                            .gameObject.SetActive(false);
                        if (listLesson[i + 1].GetComponent<Home_Lesson>().isLessonCompleted ==
                            false) // khac kiem tra
                        {
                            listLesson[i + 1].GetComponent<Home_Lesson>().LockAndStar.SetActive(false);
                            listLesson[i + 1].transform.parent.GetChild(1).gameObject.SetActive(true);
                            if (listLesson[i + 1].GetComponent<Home_Lesson>().mTypeLesson == 4)
                            {
                                listLesson[i + 1].GetComponent<Home_Lesson>().lockOrPhone.SetActive(true);
                            }
                            listLesson[i + 1].GetComponent<Home_Lesson>().nameLesson.color =
                                new Color32(0, 160, 212, 255);
                            listLesson[i + 1].GetComponent<Home_Lesson>().DesLesson.color =
                                new Color32(0, 160, 212, 255);
                            if (listLesson[i + 1].GetComponent<Home_Lesson>().banTayHuongDan != null)
                            {
                                listLesson[i + 1].GetComponent<Home_Lesson>().banTayHuongDan.SetActive(true);
                            }

                            if (LocalStickerProfile.Instance.mIsEnterLastLession && !checkParentGate)
                            {
                                LocalStickerProfile.Instance.mIsEnterLastLession = false;
                                LocalStickerProfile.Instance.SaveProfile();
                                listLesson[i + 1].GetComponent<Home_Lesson>().OnClickLesson();
                            }

                            indexMove = listLesson[i + 1].transform.parent.parent.parent.parent.GetSiblingIndex();
                            indexMoveSticker = (i + 1) / 3;
                        }
                    }

                    listLesson[i].transform.parent.GetChild(0).GetChild(0).gameObject
                        .SetActive(true);
                }
            }
        }

        // The first lesson of the level is open when the user's starting_level reaches this
        // level's index, or when the "unlockLevel" pref (default 1) reaches the level number.
        // Otherwise it stays locked.
        int levelReal = GetLeveIndexByID(idLevel);
        bool reachedByStartingLevel = APIRequest.instance.userInfo.users[0].starting_level >=
                 levelReal;
        Debug.Log("UNLOCK_LEVEL " + PlayerPrefs.GetInt("unlockLevel", 1));
        if (reachedByStartingLevel || PlayerPrefs.GetInt("unlockLevel", 1) >= level)
        {
            // An unfinished first lesson becomes the current one, with the same highlight and
            // optional auto-open as a follower above.
            if (!listLesson[0].GetComponent<Home_Lesson>().isLessonCompleted)
            {
                var firstLesson = listLesson[0].GetComponent<Home_Lesson>();
                firstLesson.banTayHuongDan.SetActive(true);
                listLesson[0].transform.parent.GetChild(1).gameObject.SetActive(true);
                listLesson[0].GetComponent<Home_Lesson>().nameLesson.color = new Color32(0, 160, 212, 255);
                listLesson[0].GetComponent<Home_Lesson>().DesLesson.color = new Color32(0, 160, 212, 255);
                firstLesson.LockAndStar.transform.GetChild(1).gameObject
                    .SetActive(false);
                if (LocalStickerProfile.Instance.mIsEnterLastLession && !checkParentGate)
                {
                    LocalStickerProfile.Instance.mIsEnterLastLession = false;
                    LocalStickerProfile.Instance.SaveProfile();
                    listLesson[0].GetComponent<Home_Lesson>().OnClickLesson();
                }
            }

            listLesson[0].GetComponent<Home_Lesson>().LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
            listLesson[0].GetComponent<Home_Lesson>().LockAndStar.transform.GetChild(1).gameObject
                .SetActive(false);
        }
        else
        {
            listLesson[0].GetComponent<Home_Lesson>().LockAndStar.transform.GetChild(0).gameObject
                .SetActive(false);
            listLesson[0].GetComponent<Home_Lesson>().LockAndStar.transform.GetChild(1).gameObject
                .SetActive(true);
        }

        UnlockActivity();
        
        
        // Babi call
        if (StickerManager.Instance.mIsUnlockStickerFromBabiCall)
        {
            StickerManager.Instance.mIsUnlockStickerFromBabiCall = false;
            if (!checkParentGate)
            {
                ShowPanelAddSticker();
                BtnLiveClass.SetActive(false);
                BtnCategory.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Linear search of dataHome for the entry with this id, returning its levelId; -1 when none
    /// matches.
    /// </summary>
    public int GetLeveIndexByID(int id)
    {
        List<Level> listLeveConfig = APIRequest.instance.dataHome.data;
        Debug.Log("id"  + id);
        Debug.Log("listLeveConfig"  + listLeveConfig);
        foreach (Level lv in listLeveConfig)
        {
            if (lv.id == id)
            {
                return lv.levelId;
            }
        }

        return -1;
    }
    /// <summary>
    /// Unlocks a unit's activities once that unit's last lesson has a score above 0, then runs the
    /// live class popup check, so that check repeats on every map build.
    /// </summary>
    public void UnlockActivity()
    {
        for (int j = 0; j < APIRequest.instance.dataUnit.data.Count; j++)
        {
            if (APIRequest.instance.dataUnit.data[j].activities != null)
            {
                for (int i = 0; i < listLesson.Count; i++)
                {
                    if (listLesson[i].GetComponent<Home_Lesson>().idLesson ==
                        APIRequest.instance.dataUnit.data[j].lessons?[
                                APIRequest.instance.dataUnit.data[j].lessons.Count - 1].id &&
                        listLesson[i].GetComponent<Home_Lesson>().scoreLesson > 0)
                    {
                        for (int e = 0; e < listActivity.Count; e++)
                        {
                            for (int x = 0; x < APIRequest.instance.dataUnit.data[j].activities.Count; x++)
                            {
                                if (listActivity[e].GetComponent<Home_Lesson>().idLesson ==
                                    APIRequest.instance.dataUnit.data[j].activities[x].id)
                                {
                                    var currentActivity = listActivity[e].GetComponent<Home_Lesson>();
                                    currentActivity.LockAndStar.transform.GetChild(1).gameObject.SetActive(false);
                                    currentActivity.nameLesson.color = new Color32(53, 74, 84, 255);
                                    currentActivity.DesLesson.color = new Color32(53, 74, 84, 255);
                                    // Only type 2 activities show stars, from lessonPoints with
                                    // the same 30/80 thresholds, and are marked completed. Other
                                    // activity types hide the star holder.
                                    if (currentActivity.mTypeLesson == 2)
                                    {
                                        currentActivity.LockAndStar.transform.GetChild(0).gameObject.SetActive(true);
                                        if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()]
                                                .lessonPoints
                                                .ContainsKey(listActivity[e].GetComponent<Home_Lesson>().idLesson
                                                    .ToString()))
                                        {
                                            if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()]
                                                    .lessonPoints[listActivity[e].GetComponent<Home_Lesson>().idLesson
                                                        .ToString()] <= 30f)
                                            {
                                                currentActivity.StarEnable.transform.GetChild(0).gameObject
                                                    .SetActive(true);
                                            }
                                            else if (APIRequest.instance.profileUser.data
                                                         .levelInfos[idLevel.ToString()].lessonPoints[
                                                             listActivity[e].GetComponent<Home_Lesson>().idLesson
                                                                 .ToString()] > 30f &&
                                                     APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()]
                                                         .lessonPoints[listActivity[e].GetComponent<Home_Lesson>()
                                                             .idLesson.ToString()] < 80f)
                                            {
                                                currentActivity.StarEnable.transform.GetChild(0).gameObject
                                                    .SetActive(true);
                                                currentActivity.StarEnable.transform.GetChild(1).gameObject
                                                    .SetActive(true);
                                            }
                                            else
                                            {
                                                currentActivity.StarEnable.transform.GetChild(0).gameObject
                                                    .SetActive(true);
                                                currentActivity.StarEnable.transform.GetChild(1).gameObject
                                                    .SetActive(true);
                                                currentActivity.StarEnable.transform.GetChild(2).gameObject
                                                    .SetActive(true);
                                            }

                                            listActivity[e].GetComponent<Home_Lesson>().scoreLesson =
                                                APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()]
                                                    .lessonPoints[listActivity[e].GetComponent<Home_Lesson>().idLesson
                                                        .ToString()];
                                            listActivity[e].GetComponent<Home_Lesson>().isLessonCompleted = true;
                                        }
                                    }
                                    else
                                    {
                                        currentActivity.LockAndStar.transform.GetChild(0).gameObject.SetActive(false);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        
        ShowPopupToLiveClassDetail();
    }
    
    /// <summary>
    /// Appends every current child of the unit parent, so ClearAllChild can destroy the old cars.
    /// </summary>
    void CurrentListUnit()
    {
        for (int i = 0; i < ListUnitParent.transform.childCount; i++)
        {
            listUnit.Add(ListUnitParent.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so these loops see stable child counts. The
    /// sticker loop starts at 1 and keeps the first child.
    /// </summary>
    void ClearAllChild()
    {
        
        for (int i = 0; i < ListUnitInLevelParent.transform.childCount; i++)
        {
            Destroy(ListUnitInLevelParent.transform.GetChild(i).gameObject);
        }

        for (int i = 1; i < StickerUnitParent.transform.childCount; i++)
        {
            Destroy(StickerUnitParent.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < listUnit.Count; i++)
        {
            Destroy(listUnit[i]);
        }
    }

    /// <summary>
    /// After a 0.5 s wait it opens the parent panel if the gate was raised, hides the loading
    /// screen, and scrolls to the current unit car, or to the car saved on leaving the part list,
    /// which then clears isBackPart. It also applies the theme when one is configured.
    /// </summary>
    public IEnumerator LoaddingLesson()
    {
        yield return new WaitForSeconds(0.5f);
        if (checkParentGate && checkParentGateDone)
        {
            OnClickInfoParent(10);
        }

        Loadding2.SetActive(false);
        if (!isBackPart)
        {
            OnClickLessonInLevelDetail(indexMove);
        }
        else
        {
            OnClickLessonInLevelDetail(indexMoveBackPart);
            isBackPart = false;
        }

        if (vipDay > 0)
        {
            iconsController.ChangeSpriteInfoBtn(true);
        }
        else
        {
            iconsController.ChangeSpriteInfoBtn(false);
        }

        // Theme buttons and background come from the files SaveImageThemes cached. The music
        // streams from the theme URL under the current domain.
        if (APIRequest.instance.dataConfig.data.themes != null)
        {
            LoadButtonAndBgThemes();
            LoadBgHome();
            StartCoroutine(LoadMusicHome(LocalPathUtils.domain + APIRequest.instance.dataConfig.data.themes.url + "home_music.mp3"));
        }



    }

    public IEnumerator LoaddingPart()
    {
        yield return new WaitForSeconds(1f);

        Loadding1.SetActive(false);
    }

    /// <summary>
    /// After 4 s it compares the CURRENT_VERSION config with Application.version using
    /// System.Version, whose numeric fields order "1.2.10" above "1.2.9". Any exception, such as a
    /// string Version cannot parse, ends the check silently.
    /// </summary>
    public IEnumerator CheckNewVersion()
    {
        yield return new WaitForSeconds(4f);
        try
        {
            for (int i = 0; i < APIRequest.instance.dataConfig.data.configs.Count; i++)
            {
                if (APIRequest.instance.dataConfig.data.configs[i].key == "CURRENT_VERSION")
                {
                    Version newVersion =
                        new Version(APIRequest.instance.dataConfig.data.configs[i]
                            .value);
                    Version cVersion =
                        new Version(
                            Application.version);
                    if (newVersion.CompareTo(cVersion) > 0)
                    {
                        PanelUpdatePopup.SetActive(true);
                    }
                    else
                    {
                        PanelUpdatePopup.SetActive(false);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    public void CallApiListPart(int idLesson, Action<bool> callback)
    {
        StartCoroutine(APIRequest.instance.ApiGetListPart(idLesson, APIRequest.instance.userInfo.users[0].gender.ToString(),
            PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(),
            deviceId, userId, callback));
    }

    /// <summary>
    /// On success it swaps the unit map for the part list, builds one card per part and starts
    /// UnlockPart. On failure it leaves the part view and shows a network message.
    /// </summary>
    public void CallbackListPart(bool callback)
    {
        if (callback)
        {
            BtnLiveClass.SetActive(false);
            BtnCategory.SetActive(false);
            PanelUnit.SetActive(false);
            PanelPart.SetActive(true);
            Loadding1.SetActive(true);
            checkLoaddingPart = true;
            listPart.Clear();
            lesson_Code = APIRequest.instance.dataPart?.info?.lessonCode;
            
            if (APIRequest.instance.dataPart?.parts != null)
            {
                for (int i = 0; i < APIRequest.instance.dataPart.parts.Count; i++)
                {
                    // Lesson types 0, 1 and 2 build scored cards. Their score comes from the
                    // profile's partPoints for this level when present, and otherwise stays at the
                    // prefab value.
                    if (mTypeLesson == 0 || mTypeLesson == 2 || mTypeLesson == 1)
                    {
                        GameObject partItem = Instantiate(PartPrefab, ListLessonParent.transform);
                        partItem.GetComponent<Home_Part>().Name.text = APIRequest.instance.dataPart.parts[i].name;
                        // Card numbers are 1-based.
                        partItem.GetComponent<Home_Part>().textNumber.text = (i + 1).ToString();
                        Debug.Log("[imgPart]" + APIRequest.instance.dataPart.parts[i].imgPart);
                        var imgURL = APIRequest.instance.dataPart.parts[i].imgPart;
                        if(imgURL!=null&&!"".Equals(imgURL))
                            LoadImagePart(APIRequest.instance.dataPart.parts[i].imgPart, partItem);
                        else
                            indexLoadingPart++; // a part without an image has nothing to wait for
                        // The colours repeat after the last one, for a lesson with more parts than colours.
                        partItem.GetComponent<Home_Part>().BgPart.color = bgColorPart[i % bgColorPart.Length];
                        partItem.GetComponent<Home_Part>().idPart = APIRequest.instance.dataPart.parts[i].id;
                        partItem.GetComponent<Home_Part>().partCode = APIRequest.instance.dataPart.parts[i].partCode;
                        if (APIRequest.instance.profileUser.data != null)
                        {
                            if (APIRequest.instance.profileUser.data.levelInfos.ContainsKey(idLevel.ToString()))
                            {
                                if (APIRequest.instance.profileUser.data.levelInfos[idLevel.ToString()].partPoints
                                    .ContainsKey(APIRequest.instance.dataPart.parts[i].id.ToString()))
                                {
                                    partItem.GetComponent<Home_Part>().scorePart = APIRequest.instance.profileUser
                                        .data
                                        .levelInfos[idLevel.ToString()]
                                        .partPoints[APIRequest.instance.dataPart.parts[i].id.ToString()];
                                }
                            }
                        }

                        // Each part raises the total once, matching the single raise of the loaded
                        // count in either image branch.
                        indexTotalLoaddingPart++;
                        listPart.Add(partItem);

                        // The first part is always open and interactable, whatever its score.
                        if (i == 0) // mở khoá
                        {
                            partItem.GetComponent<Home_Part>().imgLevel.color =
                                new Color32(255, 131, 89, 255);
                            partItem.GetComponent<Home_Part>().PartVisible.SetActive(false);
                            partItem.GetComponent<Home_Part>().transform.GetChild(2)
                                .GetComponent<Button>().interactable = true;
                            isStartParUnlockNew = true;
                        }
                    }
                    else
                    {
                        // Other lesson types get cards without stars, a 282 by 260 button, and a
                        // score of 100, so UnlockPart treats each one as done and opens the next.
                        GameObject partItem = Instantiate(PartPrefab, ListLessonParent.transform);
                        partItem.GetComponent<Home_Part>().Name.text = APIRequest.instance.dataPart.parts[i].name;
                        partItem.GetComponent<Home_Part>().textNumber.text = (i + 1).ToString();
                        LoadImagePart(APIRequest.instance.dataPart.parts[i].imgPart, partItem);
                        partItem.GetComponent<Home_Part>().BgPart.color = bgColorPart[i % bgColorPart.Length];
                        partItem.GetComponent<Home_Part>().idPart = APIRequest.instance.dataPart.parts[i].id;
                        partItem.GetComponent<Home_Part>().partCode = APIRequest.instance.dataPart.parts[i].partCode;
                        partItem.GetComponent<Home_Part>().Star.SetActive(false);
                        partItem.GetComponent<Home_Part>().BgStar.SetActive(false);
                        partItem.GetComponent<Home_Part>().btnPart.GetComponent<RectTransform>().sizeDelta = new Vector2(282f, 260f);
                        partItem.GetComponent<Home_Part>().scorePart = 100;

                        indexTotalLoaddingPart++;
                        listPart.Add(partItem);

                        if (i == 0)
                        {
                            partItem.GetComponent<Home_Part>().imgLevel.color =
                                new Color32(255, 131, 89, 255);
                            partItem.GetComponent<Home_Part>().PartVisible.SetActive(false);
                            partItem.GetComponent<Home_Part>().transform.GetChild(2)
                                .GetComponent<Button>().interactable = true;
                            isStartParUnlockNew = true;
                            SoundManager.instance.PlayFxSound(SoundManager.instance.NHO_BM_QUAY_VIDEO);
                        }
                    }
                }

                // Only type 0 adds a report card, numbered one after the last part. Other types
                // hide the connector and arrow on the last card, which needs at least one part in
                // the list.
                if (mTypeLesson == 0)
                {
                    mPartReport = Instantiate(PartReportPrefab, ListLessonParent.transform);
                    mPartReport.GetComponent<PartReport>().textNumber.text =
                        (APIRequest.instance.dataPart.parts.Count + 1).ToString();
                }
                else
                {
                    mPartReport = null;
                    listPart[listPart.Count - 1].GetComponent<Home_Part>().GachNgang.SetActive(false);
                    listPart[listPart.Count - 1].GetComponent<Home_Part>().MuiTen.SetActive(false);
                }

                NameLesson.text = APIRequest.instance.dataPart.info.name;
                if (LeanLocalization.CurrentLanguage == "Vietnamese")
                {
                    DesLesson.text = APIRequest.instance.dataPart.info.description;
                }

                scrollRectPart.horizontalNormalizedPosition = 0;
                StartCoroutine(UnlockPart());
            }
        }
        else
        {
            OnClickBackPart(isShowWarrningKQHT);
            Loadding1.SetActive(false);
            GameObject noticePopup = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text =
                LeanLocalization.GetTranslationText("message/networkDisconnected");
        }

    }


    /// <summary>
    /// After 0.5 s it opens the part after each scored part, pulses the first unscored part, and
    /// works out isShowWarrningKQHT. When the last part is scored it unlocks the report with the
    /// average over all parts.
    /// </summary>
    IEnumerator UnlockPart()
    {
        yield return new WaitForSeconds(0.5f);
        float scoreDone = 0;
        bool isAnimation = false;
        for (int i = 0; i < listPart.Count; i++)
        {
            if (UnlockAllLessonAndPart)
            {
                if (i < listPart.Count - 1)
                {
                    listPart[i + 1].GetComponent<Home_Part>().PartVisible.SetActive(false);
                }
            }
            else if (listPart[i].GetComponent<Home_Part>().scorePart > 0)
            {

                // scoreDone sums only scored parts but is divided by the full count. For example,
                // 90, 60 and 30 give 180 / 3 = 60, which is two report stars.
                scoreDone += listPart[i].GetComponent<Home_Part>().scorePart;

                if (i < listPart.Count - 1)
                {
                    listPart[i + 1].GetComponent<Home_Part>().imgLevel.color = new Color32(255, 131, 89, 255);
                    listPart[i + 1].GetComponent<Home_Part>().PartVisible.SetActive(false);

                    isStartParUnlockNew = true;
                    // The warning is set while the level 1 trial (level id 24) is incomplete and
                    // the next part is still unplayed. Each loop pass can overwrite it, so the
                    // last part that sets it decides the final value.
                    if (i >= 0 && PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 0 &&
                        listPart[i + 1].GetComponent<Home_Part>().scorePart == 0 && idLevel == 24)
                    {
                        isShowWarrningKQHT = true;
                    }
                    else
                    {
                        isShowWarrningKQHT = false;
                    }
                }
                else
                {
                    isStartParUnlockNew = false;
                    if (mPartReport != null)
                    {
                        UnlockPartReport(scoreDone / listPart.Count);
                    }
                }
            }
            else
            {
                // Only the first unscored part pulses, with an endless yoyo scale to 1.05.
                if (!isAnimation)
                {
                    listPart[i].transform.GetChild(1).DOScale(1.05f, 1f).SetLoops(-1, LoopType.Yoyo)
                        .SetEase(Ease.InQuad);
                    isAnimation = true;
                }

                if (i < listPart.Count - 1)
                {
                    if (i >= 0 && PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 0 &&
                        listPart[i + 1].GetComponent<Home_Part>().scorePart == 0 && idLevel == 24)
                    {
                        isShowWarrningKQHT = true;
                        // When the very first part is the unplayed one, the part panel is told to
                        // show the warning by itself.
                        if (i == 0)
                        {
                            PanelPart.GetComponent<PanelPartCtrl>().SetValueAutoShowWarningKQHT(true);
                        }
                    }
                    else
                    {
                        isShowWarrningKQHT = false;
                    }
                }
            }
        }

        // UnlockPart runs again as parts are played, so the back handler is set anew each time.
        btnBackPart.onClick.RemoveAllListeners();
        btnBackPart.onClick.AddListener(() => { OnClickBackPart(isShowWarrningKQHT); });


        // A guide hand goes on the first part, 3 to the right and 2 below it, while that part's
        // second star child is inactive and the first lesson still has score 0.
        if ((!(listPart[0].GetComponent<Home_Part>().Star.transform.GetChild(1).gameObject.activeSelf)) &&
            (listLesson[0].GetComponent<Home_Lesson>().scoreLesson == 0))
        {
            GameObject banTay =
                Instantiate(bantayHuongDan, listPart[0].GetComponent<Home_Part>().transform.GetChild(1));
            banTay.transform.position = new Vector3(
                listPart[0].GetComponent<Home_Part>().transform.position.x + 3.0f,
                listPart[0].GetComponent<Home_Part>().transform.position.y - 2.0f, 0);
            listPart[0].GetComponent<Home_Part>().banTayHuongDan = banTay;
        }
    }

    /// <summary>
    /// Shows the report card as complete, with stars from the average: 30 or less gives one star,
    /// below 80 gives two, and 80 or more gives three.
    /// </summary>
    public void UnlockPartReport(float score)
    {
        mPartReport.GetComponent<PartReport>().btnVisible.SetActive(false);
        mPartReport.GetComponent<PartReport>().imgComplete.SetActive(true);        
        if (score <= 30)
        {
            mPartReport.GetComponent<PartReport>().Star.transform.GetChild(1).GetChild(0).gameObject
                .SetActive(true);
            mPartReport.GetComponent<PartReport>().Star.transform.GetChild(1).GetChild(1).gameObject
                .SetActive(false);
            mPartReport.GetComponent<PartReport>().Star.transform.GetChild(1).GetChild(2).gameObject
                .SetActive(false);
        }
        else if (score > 30 && score < 80)
        {
            mPartReport.GetComponent<PartReport>().Star.transform.GetChild(1).GetChild(0).gameObject
                .SetActive(true);
            mPartReport.GetComponent<PartReport>().Star.transform.GetChild(1).GetChild(1).gameObject
                .SetActive(true);
            mPartReport.GetComponent<PartReport>().Star.transform.GetChild(1).GetChild(2).gameObject
                .SetActive(false);
        }
        else
        {
            mPartReport.GetComponent<PartReport>().Star.transform.GetChild(1).GetChild(0).gameObject
                .SetActive(true);
            mPartReport.GetComponent<PartReport>().Star.transform.GetChild(1).GetChild(1).gameObject
                .SetActive(true);
            mPartReport.GetComponent<PartReport>().Star.transform.GetChild(1).GetChild(2).gameObject
                .SetActive(true);
        }
    }

    /// <summary>
    /// Fire-and-forget async call: it awaits the list request and passes its result to the
    /// callback, so callers cannot await it.
    /// </summary>
    public async UniTaskVoid CallApiListGame(int idPart, Action<bool> callback)
    {
        bool isDone = await APIRequest.instance.TaskGetListGame(idPart,
            APIRequest.instance.userInfo.users[0].gender.ToString(),
            PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(),
            deviceId, userId);
        callback(isDone);
    }

    /// <summary>
    /// With games present, the home panel hides, the Game scene loads additively and the background
    /// music pauses. A null game list only logs. A failed request restores the home panel with a
    /// network message.
    /// </summary>
    public void CallbackListGame(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.dataListGame.games != null)
            {
                PanelHome.SetActive(false);
                LoadGame();
                SoundManager.instance.PauseIsPlayMusicBackGround(true);
            }
            else
            {
                Debug.Log("KHONG CO DU LIEU LIST GAME");
            }
        }
        else
        {
            PanelHome.SetActive(true);
            Loadding1.SetActive(false);
            GameObject noticePopup = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text =
                LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }

    /// <summary>
    /// Expects the gameplay instance to be the second child of HomeParent.
    /// </summary>
    public void DestroyGamePlay()
    {
        Destroy(HomeParent.transform.GetChild(1).gameObject);
    }

    /// <summary>
    /// Looks for a bundled sprite named after the URL's file name under image_part. If none is
    /// found it uses study-1 or study-2 at random. It counts the part as loaded either way.
    /// </summary>
    private void LoadImagePart(string urlImg, GameObject pItemNotify)
    {
        string name = GetStringName(urlImg);
        Sprite sp = Resources.Load<Sprite>("image_part/" + name);
        if (sp == null)
        {
            int randomNum = RandomNum(1, 3);
            sp = Resources.Load<Sprite>("image_part/study-" + randomNum);
        }

        pItemNotify.GetComponent<Home_Part>().imgPart.sprite = sp;
        indexLoadingPart++;
    }

    /// <summary>
    /// Same lookup under image_lesson. RandomNum gives 1 or 2: 1 picks the unsuffixed fallback
    /// sprite and 2 picks the one ending in -2.
    /// </summary>
    private void LoadImageLesson(string urlImg, GameObject pItemNotify)
    {
        string name = GetStringName(urlImg);
        string pathLoad = "image_lesson/" + name;
        Sprite sp = Resources.Load<Sprite>(pathLoad);

        if (sp == null)
        {

            int randomNum = RandomNum(1, 3);
            if (randomNum == 1)
            {
                pathLoad = "image_lesson/tiet-hoc-nghe-noi";
            }
            else
            {
                pathLoad = "image_lesson/tiet-hoc-nghe-noi-" + randomNum;
            }
            sp = Resources.Load<Sprite>(pathLoad);
        }

        pItemNotify.GetComponent<Home_Lesson>().imgLesson.sprite = sp;
        indexLoaddingLesson++;
    }

    /// <summary>
    /// Returns the last path segment without ".png". For example, "/a/b/cat.png" gives "cat". A
    /// null or empty URL is replaced by a fixed path whose last segment yields "test".
    /// </summary>
    private string GetStringName(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            url = "/gamekid/lesson/2022/03/19/test.png";
        }

        string[] words = url.Split('/');
        return words[words.Length - 1].Replace(".png", "");
    }

    private int RandomNum(int min, int max)
    {
        // The int overload excludes max, so RandomNum(1, 3) gives 1 or 2, never 3.
        return UnityEngine.Random.Range(min, max);
    }

    public void LoadImage(string urlImg, GameObject pItemNotify)
    {
        string pathSave = Application.persistentDataPath + urlImg;
        if (!urlImg.Contains("https://"))
        {
            if(isBuildAndroidNative_IOS)
            {
                urlImg = LocalPathUtils.domainSollabex + urlImg ;    
            }
            else
            {
                urlImg = LocalPathUtils.domain + urlImg ;                
            }
        }

        // A cached file is decoded straight into the target Image with pivot zero and 1 pixel per
        // unit. LoadImage resizes the 8 by 8 placeholder texture. A null target just skips
        // display, because the file is already cached.
        if (!System.IO.File.Exists(pathSave))
        {
            downloadImage(urlImg, pathSave, pItemNotify);
        }
        else
        {
            if (pItemNotify != null)
            {

                byte[] imgByte = File.ReadAllBytes(pathSave);
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(imgByte);
                Sprite sp = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero, 1f);
                pItemNotify.GetComponent<Image>().sprite = sp;

            }
        }
    }

    /// <summary>
    /// Uses the legacy WWW request and lets the coroutine save the file and then display it.
    /// </summary>
    public void downloadImage(string url, string pathToSaveImage, GameObject pItemNotify)
    {
        WWW www = new WWW(url);
        StartCoroutine(_downloadImage(www, pathToSaveImage, pItemNotify));
    }

    /// <summary>
    /// The target Image is hidden while the download finishes. It is shown again only after a
    /// successful save and reload, with a centred pivot. On error it stays hidden.
    /// </summary>
    private IEnumerator _downloadImage(WWW www, string savePath, GameObject pItemNotify)
    {
        yield return www;
        if (pItemNotify != null)
        {
            pItemNotify.GetComponent<Image>().enabled = false;
        }

        if (String.IsNullOrEmpty(www.error))
        {
            Debug.Log("Success");
            saveImage(savePath, www.bytes);

            if (pItemNotify != null)
            {
                byte[] imgByte = loadImage(savePath);
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(imgByte);
                Sprite sp = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.one / 2);
                pItemNotify.GetComponent<Image>().sprite = sp;
                pItemNotify.GetComponent<Image>().enabled = true;
            }
        }
        else
        {
            Debug.Log("Error: " + www.error);
        }
    }

    /// <summary>
    /// Creates the folder when needed. Write errors are logged, not thrown, so callers go on as if
    /// the file were saved.
    /// </summary>
    private void saveImage(string path, byte[] imageBytes)
    {
        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(path)))
        {
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
        }

        try
        {
            System.IO.File.WriteAllBytes(path, imageBytes);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Failed To Save Data to: " + path.Replace("/", "\\"));
            Debug.LogWarning("Error: " + e.Message);
        }
    }

    /// <summary>
    /// Returns null when the folder or file is missing or the read fails; otherwise it returns the
    /// file's bytes.
    /// </summary>
    private byte[] loadImage(string path)
    {
        byte[] dataByte = null;

        //Exit if Directory or File does not exist
        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(path)))
        {
            Debug.LogWarning("Directory does not exist");
            return null;
        }

        if (!System.IO.File.Exists(path))
        {
            Debug.Log("File does not exist");
            return null;
        }

        try
        {
            dataByte = System.IO.File.ReadAllBytes(path);
            Debug.Log("Loaded Data from: " + path.Replace("/", "\\"));
        }
        catch (Exception e)
        {
            Debug.LogWarning("Failed To Load Data from: " + path.Replace("/", "\\"));
            Debug.LogWarning("Error: " + e.Message);
        }

        return dataByte;
    }

    public void OnClickButtonLevel()
    {
        SoundManager.instance.StopfxSource();
        SoundManager.instance.PlayFxSound(SoundManager.instance.KE_HOACH_HOC_TAP);
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        PanelLevel.SetActive(true);
        PanelUnit.SetActive(false);
    }

    public void LoadSceneHome()
    {
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// Cancels the part panel's coroutine first. Both branches set isBackPart, so the next map
    /// build scrolls to indexMoveBackPart. With the warning on, the popup opens over the part list;
    /// otherwise the Home scene reloads and Start rebuilds everything.
    /// </summary>
    public void OnClickBackPart(bool isShowWarrning)
    {
        PanelPart.GetComponent<PanelPartCtrl>().CancelCoroutine();
        
        if (isShowWarrning)
        {
            isBackPart = true;
            Instantiate(PanelPopupWarrningKQHTPrefab, PanelPart.transform);

            SoundManager.instance.PlayFxSound(SoundManager.instance.CON_HOAN_THANH_3_BH);
        }

        else
        {
            isBackPart = true;
            SoundManager.instance.StopfxSource();
            SceneManager.LoadScene("Home");
        }
    }

    /// <summary>
    /// Deletes every file directly in the folder and every subfolder whose name is not the given
    /// lesson id. For example, subfolders "12" and "15" with id 15 leave only "15". A missing
    /// folder or an IO error is swallowed.
    /// </summary>
    public void deleteSubFolerWithout(string url, int idLession)
    {
        try
        {
            DirectoryInfo dir = new DirectoryInfo(url);
            if (dir != null)
            {
                // remove file
                FileInfo[] fileInfos = dir.GetFiles();
                if (fileInfos != null && fileInfos.Length > 0)
                {
                    foreach (var file in fileInfos)
                    {
                        file.Delete();
                    }
                }

                // remove folder
                DirectoryInfo[] subDir = dir.GetDirectories();
                if (subDir != null && subDir.Length > 0)
                {
                    foreach (var subFolder in subDir)
                    {
                        Debug.Log("[download] dir.Name:" + subFolder.Name + ", idLession:" + idLession);
                        // folder is current load
                        if (!subFolder.Name.Equals(idLession.ToString()))
                        {
                            Debug.Log("[download] Delete:" + subFolder.Name);
                            subFolder.Delete(true);
                            Debug.Log("[download] Delete Done:" + subFolder.Name);
                        }

                        Debug.Log("[download] keep folder:" + idLession);
                    }
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Frees downloaded game data for every lesson except the given one. It clears part status
    /// tracking, the audio, video and game data folders, the resource pool and the cached API data.
    /// </summary>
    public void ClearAllDataGamesWithout(int idLession)
    {
        Debug.Log("[download] deleteSubFolerWithout2:" + idLession);
        // remove in local check
        LessonAndPartIdentity.partIdentity.Clear();
        Debug.Log("[download] deleteSubFolerWithout3:" + idLession);
        // remove audio
        string audioPath = Application.persistentDataPath + "/AudioClip";
        deleteSubFolerWithout(audioPath, idLession);
        Debug.Log("[download] deleteSubFolerWithout4:" + idLession);
        // remove video
        string videoPath = Application.persistentDataPath + "/VideoGame";
        deleteSubFolerWithout(videoPath, idLession);
        Debug.Log("[download] deleteSubFolerWithout5:" + idLession);
        // delete mini game data data
        string miniGameData = Application.persistentDataPath + "/GameData";
        Debug.Log("[download] deleteSubFolerWithout:" + idLession);
        Debug.Log("[download] miniGameData:" + miniGameData);
        deleteSubFolerWithout(miniGameData, idLession);
        // delete resource data data
        if (GameDataPool.resources != null)
        {
            GameDataPool.resources.Clear();
        }

        // delete in local
        APIRequest.instance.dicData.Clear();
    }

    /// <summary>
    /// Deletes one part's downloaded files and drops its steps from the resource pool and from
    /// dicData, then marks the part as not ready so its data is fetched again. partID must parse as
    /// an int.
    /// </summary>
    public void ClearResoucePart(string partID)
    {
        int iPartId = int.Parse(partID);
        PartResourcesStatus partResouces =
            LessonAndPartIdentity.partIdentity.Find((x => x.partIdentity == iPartId));
        for (int i = 0; i < partResouces.listStepsId.Count; i++)
        {
            if (GameDataPool.resources.ContainsKey(partResouces.listStepsId[i].ToString()))
            {
                ResourceGame rg = GameDataPool.resources[partResouces.listStepsId[i].ToString()];
                // clear folder data only include trig/scenario
                if (!partResouces.listStepsId[i].ToString().Equals("516") &&
                    !partResouces.listStepsId[i].ToString().Equals("517") &&
                    !partResouces.listStepsId[i].ToString().Equals("518") &&
                    !partResouces.listStepsId[i].ToString().Equals("519"))
                {
                    // Steps 516 to 519 keep their video files; only their audio and bundle are
                    // removed.
                    foreach (var item in rg.allVideo)
                    {
                        foreach (var item_video in item.Value)
                        {
                            Debug.Log("DEVB: remove video -- " + item_video.url_Video);
                            if (File.Exists(item_video.url_Video))
                            {
                                File.Delete(item_video.url_Video);
                            }
                        }
                    }
                }

                foreach (var item in rg.allAudio)
                {
                    foreach (var item_audio in item.Value)
                    {
                        Debug.Log("DEVB: remove Audio -- " + item_audio.url_Audio);
                        if (File.Exists(item_audio.url_Audio))
                        {
                            File.Delete(item_audio.url_Audio);
                        }
                    }
                }

                if(File.Exists(rg.mBundleDataPath))
                {
                    File.Delete(rg.mBundleDataPath);
                }
                
                GameDataPool.resources.Remove(partResouces.listStepsId[i].ToString());
                APIRequest.instance.dicData.Remove(partResouces.listStepsId[i].ToString());
            }
        }

        // update status
        partResouces.statusDoneResources = false;
        partResouces.statusDoneDataPart = false;
    }

    /// <summary>
    /// Removes the audio listed under "audio" and the per-step game video for the part in the
    /// static idPart. The status flags are reset inside the loop, so a part with no steps keeps its
    /// flags.
    /// </summary>
    public void ClearDataPartGame()
    {
        int partIndex = LessonAndPartIdentity.partIdentity.FindIndex(x => x.partIdentity == idPart);
        if (partIndex >= 0)
        {
            foreach (var stepID in LessonAndPartIdentity.partIdentity[partIndex].listStepsId)
            {
                // remove audio
                if (GameDataPool.resources[stepID.ToString()].allAudio.ContainsKey("audio") && GameDataPool.resources[stepID.ToString()].allAudio["audio"].Count > 0)
                {
                    foreach (var item_audio in GameDataPool.resources[stepID.ToString()].allAudio["audio"])
                    {
                        if (!string.IsNullOrEmpty(item_audio.url_Audio))
                        {
                            if (File.Exists(item_audio.url_Audio))
                            {
                                File.Delete(item_audio.url_Audio);
                            }
                        }
                    }
                }

                // remove video
                string filesVideo = LocalPathUtils.GetVideoInGame(idLesson.ToString(), stepID.ToString());
                if (File.Exists(filesVideo))
                {
                    File.Delete(filesVideo);
                }

                GameDataPool.resources.Remove(stepID.ToString());
                APIRequest.instance.dicData.Remove(stepID.ToString());
                LessonAndPartIdentity.partIdentity[partIndex].statusDoneDataPart = false;
                LessonAndPartIdentity.partIdentity[partIndex].statusDoneResources = false;
            }
        }
    }

    public void OnClickBackLevel()
    {

        PanelLevel.SetActive(false);
        PanelUnit.SetActive(true);
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
    }



    /// <summary>
    /// Returns the id of the first topic whose stickers include this id, or -1 when none does.
    /// </summary>
    private int GetStickerTopicByStickerId(int stickerId)
    {
        foreach (var topic in APIRequest.instance.dataListStickerTopic)
        {
            foreach (var sticker in topic.stickers)
            {
                if (sticker.id == stickerId)
                {
                    return topic.id;
                }
            }
        }

        return -1;
    }
    /// <summary>
    /// Automatic entry (false) opens the topic holding the sticker just unlocked. A manual click
    /// logs analytics instead. In both cases free users outside Thai get the sticker banner and the
    /// music pauses.
    /// </summary>
    public void OnClickButtonSticker(bool isClickButtonSticker)
    {
        PanelUnit.SetActive(false);

        PanelSticker.SetActive(true);
        StopEventVFX();
        if (!isClickButtonSticker)
        {
            // auto jump in unlock sticker
            for (int i = 0; i < TopicStickerParent.transform.childCount; i++)
            {
                int stickerTopicID = GetStickerTopicByStickerId(LocalStickerProfile.Instance.mUnpinedSticker);
                if (TopicStickerParent.transform.GetChild(i).GetComponent<TopicSticker>().idTopic ==
                    stickerTopicID)
                {
                    TopicStickerParent.transform.GetChild(i).GetComponent<TopicSticker>().OnClickTopic();

                    if (vipDay <= 0)
                    {
                        SoundManager.instance.PauseIsPlayMusicBackGround(true);
                        if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
                        {
                            Instantiate(this.BannerSticker, PanelSticker.transform);                            
                        }
                    }
                }
            }
        }
        else
        {
            // click event
            UsingFirebaseAnalytic.instance.EnterStickerList();
            if (vipDay <= 0)
            {
                SoundManager.instance.PauseIsPlayMusicBackGround(true);
                if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
                {
                    Instantiate(this.BannerSticker, PanelSticker.transform);                    
                }
            }
        }
    }

    /// <summary>
    /// Pages the sticker scroll snap to indexMoveSticker after 0.2 s.
    /// </summary>
    private IEnumerator DelayTime()
    {
        yield return new WaitForSeconds(0.2f);
        StickerUnitParent.transform.parent.GetComponent<HorizontalScrollSnap>().ChangePage(indexMoveSticker);
    }

    public void OnclickBackSticker()
    {
        SceneManager.LoadScene("Home");
    }

    /// <summary>
    /// The latest parent lock panel. delayOnClickInfoParent shrinks it, then destroys it after the
    /// transition.
    /// </summary>
    private GameObject panelBoMe;

    /// <summary>
    /// Creates the lock panel over canvas2 and stores indexShowChild on it for its own use.
    /// </summary>
    public void OnClickInfoParent(int indexShowChild)
    {
        panelBoMe = Instantiate(this.PanelParentLock, canvas2.transform);
        panelBoMe.GetComponent<PanelBoMe>().indexChild = indexShowChild;
    }
    
    /// <summary>
    /// Switches to the portrait parent screen. It stops audio, shrinks the lock panel, plays the
    /// bird transition, resizes the window to portrait and waits for portrait orientation, then
    /// opens the requested page and clears leftover popups.
    /// </summary>
    public IEnumerator delayOnClickInfoParent(int indexShowChild, string chanel, bool isBackHome)
    {
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
        SoundManager.instance.StopMusic();
        SoundManager.instance.StopfxSource();
        if (panelBoMe != null)
        {
            panelBoMe.transform.GetChild(0).DOScale(Vector3.zero, 0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                panelBoMe.GetComponent<Image>().enabled = false;
            });
            panelBoMe.transform.parent = canvas2.transform;
        }

        yield return new WaitForSeconds(0.5f);
        // pointAvg ends up as the sum of all lesson scores on the map.
        pointAvg = 0;
        for (int i = 0; i < listLesson.Count; i++)
        {
            pointAvg += listLesson[i].GetComponent<Home_Lesson>().scoreLesson;
        }
        
        BtnLiveClass.SetActive(false);
        BtnCategory.SetActive(false);

        Bird.SetActive(true);
        BirdBg.SetActive(true);
        BGRepeat.SetActive(false);
        // The bird starts at the bottom point, reaches the centre in 0.35 s, turns 90 degrees and
        // flies to the left point in 0.65 s. The waits are sized to let each tween finish.
        Bird.transform.position = PointCheckBot.position;
        Bird.transform.DOLocalRotate(Vector3.zero, 0f);
        Bird.transform.DOLocalMove(Vector3.zero, 0.35f); // going center
        yield return new WaitForSeconds(0.45f);
        Bird.transform.DOLocalRotate(new Vector3(0, 0, 90), 0.2f).OnComplete(() =>
        {
            Bird.transform.DOLocalMove(PointCheckLeft.localPosition,
                0.65f);
        });
        yield return new WaitForSeconds(0.8f);
        Bird.SetActive(false);
        yield return new WaitForSeconds(0.05f);
        // A 9:16 window in windowed mode. For example, a 1080-pixel-high display gives 1080 * 9 /
        // 16 = 607 pixels of width with integer division.
        Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
        fullScreen.ShowLandScapeLeft(false);
        // Waits indefinitely until the screen reports portrait orientation.
        yield return new WaitUntil(() => { return Screen.orientation == ScreenOrientation.Portrait; });
        yield return new WaitForSeconds(0.6f);
        BGRepeat.SetActive(true);
        canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        PanelInfoParent.SetActive(true);
        UsingFirebaseAnalytic.instance.ParentScreenView();
        // Index 1 opens the purchase page with the given channel, and index 2 opens the learning
        // results. Other indices just show the parent panel.
        if (indexShowChild == 1)
        {
            PanelInfoParent.GetComponent<PanelAccountDetail>()
                .OnClickDangKyMua(isBackHome, chanel);
        }
        else if (indexShowChild == 2)
        {
            PanelInfoParent.GetComponent<PanelAccountDetail>()
                .OnClickKetQuaHocTap();
        }


        if (panelBoMe != null)
        {
            Destroy(panelBoMe);
        }

        if (GameObject.FindGameObjectWithTag("PopUpFull") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("PopUpFull"));
        }

        if (GameObject.FindGameObjectWithTag("PopUpSticker") != null)
        {
            Destroy(GameObject.FindGameObjectWithTag("PopUpSticker"));
        }

        BirdBg.SetActive(false);
    }

    /// <summary>
    /// The full-screen popup is skipped in Thai, but the buttons are still hidden and the report
    /// log is still sent for the current lesson.
    /// </summary>
    public void ShowPopUpFull()
    {
        if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
        {
            Instantiate(this.PopUpFull, PanelHome.transform);
        }

        BtnLiveClass.SetActive(false);
        BtnCategory.SetActive(false);
        StartCoroutine(APIRequest.instance.ApiSaveLogReport(deviceId, userId, idLesson.ToString()));
        Debug.Log("SHOW POPUP FULL");
    }

    /// <summary>
    /// With isBackHome set it animates back to the map; otherwise the Home scene reloads.
    /// </summary>
    public void OnClickBackInfoParent()
    {
        if (isBackHome)
        {
            StartCoroutine(delayOnClickBackInfoParent());
        }
        else
        {
            SceneManager.LoadScene("Home");
        }
    }

    /// <summary>
    /// Reverses the parent transition: camera render mode, bird to the centre and out to the right,
    /// window maximized, landscape restored, and the live class and category buttons shown again.
    /// listLesson is cleared, so the next map build refills it.
    /// </summary>
    private IEnumerator delayOnClickBackInfoParent()
    {
        canvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        listLesson.Clear();
        Bird.SetActive(true);
        BirdBg.SetActive(true);
        Bird.transform.position = PointCheckBot.position;
        Bird.transform.DOLocalRotate(Vector3.zero, 0f);

        PanelInfoParent.SetActive(false);
        Bird.transform.DOLocalMove(Vector3.zero, 0.65f); // going center
        yield return new WaitForSeconds(0.75f);
        Bird.transform.DOLocalRotate(new Vector3(0, 0, -90), 0.2f).OnComplete(() =>
        {
            Bird.transform.DOLocalMove(PointCheckRight.localPosition,
                0.35f);
        });
        yield return new WaitForSeconds(0.5f);
        Bird.SetActive(false);
        yield return new WaitForSeconds(0.05f);
        ShowWindow(GetActiveWindow(), SW_SHOWMAXIMIZED);
        if (mIsWin7_Build && !checkInitSpeechPC)
        {
            StartCoroutine(InitSpeechPC());
            checkInitSpeechPC = true;
        }
        Debug.Log("DEBUG PLATFORM RUNTIME" + Application.platform);
        fullScreen.ShowLandScapeLeft(true);
        yield return new WaitForSeconds(0.6f);
        BirdBg.SetActive(false);
        // active live class
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        if (!instance.BtnCategory.activeSelf)
        {
            instance.BtnCategory.SetActive(true);
        }

        if (!instance.BtnLiveClass.activeSelf)
        {
            instance.BtnLiveClass.SetActive(true);
        }


    }

    /// <summary>
    /// Scrolls the unit map so that the car at the given index sits at the parent's origin, over
    /// 0.1 s plus 0.1 s per index. For example, index 6 takes 0.7 s.
    /// </summary>
    public void OnClickLessonInLevelDetail(int indexMove)
    {
        // A session chosen elsewhere overrides the requested unit index, once.
        if (AppConfig.GetInstance().indexSessionSelected != -1)
        {
            indexMove = AppConfig.GetInstance().indexSessionSelected;
            AppConfig.GetInstance().indexSessionSelected = -1;
        }

        unitIndex.Sort();
        RectTransform unitParentRect = ListUnitParent.GetComponent<RectTransform>();
        int countChild = unitParentRect.childCount;
        // With no cars, Clamp returns -1 for any index of 0 or more, and the scroll below is
        // skipped. With 7 cars, an index of 9 becomes 6.
        indexMove = Mathf.Clamp(indexMove, 0, countChild - 1);

        PanelLevel.SetActive(false);
        // The map stays hidden behind an open part list, so Escape there goes back, not quits.
        PanelUnit.SetActive(!PanelPart.activeSelf);

        if (indexMove >= 0)
        {
            float duration = 0.1f + indexMove * 0.1f;
            float pos = -unitParentRect.GetChild(indexMove).GetComponent<RectTransform>().anchoredPosition.x;
            unitParentRect.DOAnchorPosX(pos, duration);
        }
    }

    /// <summary>
    /// Runs when _StartUpPoint is set after a part ends. It averages the step points, records them,
    /// shows the rating scene, unloads the Game scene, posts the score, and after a fixed 10 s
    /// updates unlocks and unloads the rating scene.
    /// </summary>
    public IEnumerator UpPointToServer()
    {
        Debug.Log("[HM]start Up part point");
        // The ids are read again from PlayerPrefs here, not from the static fields.
        string profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
        Debug.Log("[HM]Up part point profileid" + profileid);
        string levelId = idLevel.ToString();
        string unitid = idUnit.ToString();
        string lessonid = idLesson.ToString();
        string partid = idPart.ToString();
        float avgPoint = CalAvgPoint();
        string point = avgPoint.ToString();
        
        UsingFirebaseAnalytic.instance.CompletedPart(part_Code, avgPoint);
        string keyPart = PartScoreKey(idPart);
        if (!dicTotalPart.ContainsKey(keyPart))
        {
            dicTotalPart.Add(keyPart, point);
        }
        else
        {
            dicTotalPart[keyPart] = point;
        }

        string listStep = JsonConvert.SerializeObject(APIRequest.instance.upPoint.steps);
        Debug.Log(listStep);
        ShowPartRatingScene(avgPoint);
        SceneManager.UnloadSceneAsync("Game");
        Caching.ClearCache();
        
        int unlockStickerTopicID = -1;
        // Finishing the last part of a lesson for the first time (its card score still 0 or less)
        // unlocks a sticker, except for lesson types 2 and 3. The sticker id is sent with the
        // points.
        if(indexPart == listPart.Count - 1 && listPart[indexPart].GetComponent<Home_Part>().scorePart <= 0 && mTypeLesson != 2 && mTypeLesson != 3)
        {
            LocalStickerProfile.Instance.DoUnlockSticker();
            unlockStickerTopicID = LocalStickerProfile.Instance.mUnpinedSticker;
        }

        StartCoroutine(APIRequest.instance.ApiUpPoint(profileid, token, levelId, unitid, lessonid, partid, point, listStep, userId, unlockStickerTopicID, EndUpPoint));

        // The wait is fixed and does not follow the request. CalculatorPartAndLesson runs after it
        // whatever the server answered, while EndUpPoint only logs.
        yield return new WaitForSeconds(10f);
        CalculatorPartAndLesson();
        SceneManager.UnloadSceneAsync("PartRating", UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        // Frees caches and unused assets 11 s later, after the rating scene has gone.
        Invoke(nameof(TryToFreeResource), 11f);
        SoundManager.instance.PauseIsPlayMusicBackGround(false);
        instance.PlayEventVFX();
    }

    void TryToFreeResource()
    {
        Caching.ClearCache();
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Mean of all step points. An empty steps dictionary gives 0f / 0, which is NaN, and NaN fails
    /// both comparisons in ShowPartRatingScene, so it lands in the three-star branch.
    /// </summary>
    private float CalAvgPoint()
    {
        float score = 0;
        foreach (var item in APIRequest.instance.upPoint.steps.Values)
        {
            score += item.point;
        }

        return score / APIRequest.instance.upPoint.steps.Values.Count;
    }

    /// <summary>
    /// Stars by point: 30 or less gives 1, above 30 and below 80 gives 2, and 80 or more gives 3.
    /// For example, 30 gives 1, 30.5 gives 2 and 80 gives 3.
    /// </summary>
    void ShowPartRatingScene(float point)
    {
        if (point <= 30f)
        {
            AnimtionStarRatingPart.NumberStar = 1;
        }
        else if (point > 30f && point < 80f)
        {
            AnimtionStarRatingPart.NumberStar = 2;
        }
        else
        {
            AnimtionStarRatingPart.NumberStar = 3;
        }

        SceneManager.LoadScene("PartRating", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Advances the map after a part. It acts only on the card at indexPart whose second star child
    /// is active. After the lesson's last part it records the lesson, unlocks the next lesson and
    /// maintains the weekly window dates. After any other part it opens the next part.
    /// </summary>
    void CalculatorPartAndLesson()
    {
        PanelHome.SetActive(true);
        pointAvg = 0;
        float soDiemCongLesson = 0;
        Debug.Log("LIST PART: " + listPart.Count);
        for (int i = 0; i < listPart.Count; i++)
        {
            // The running sum covers parts up to and including i. On the last part that is every
            // part, so pointEnd is the lesson average.
            soDiemCongLesson +=
                listPart[i].GetComponent<Home_Part>().scorePart;
            if ((listPart[i].GetComponent<Home_Part>().Star.transform.GetChild(1).gameObject.activeSelf) &&
                (indexPart == i)) // Xử lý xếp bậc điểm các Part
            {
                if (i == listPart.Count - 1)
                {
                    string keyLesson = idLevel.ToString() + idUnit.ToString() + idLesson.ToString();
                    double pointEnd = soDiemCongLesson / listPart.Count;
                    UsingFirebaseAnalytic.instance.CompletedLesson(APIRequest.instance.dataPart.info.lessonCode, pointEnd);
                    if (!dicTotalLesson.ContainsKey(keyLesson))
                    {
                        dicTotalLesson.Add(keyLesson, pointEnd.ToString());
                    }
                    else
                    {
                        dicTotalLesson[keyLesson] = pointEnd.ToString();
                    }

                    //-- For vip

                    if (vipDay > 0)
                    {
                        checkParentGate = false;
                        for (int y = 0; y < listLesson.Count; y++)
                        {
                            // mở khoá (chủ yếu là chỉ count hết số bài quy định trong 1 multiple Lesson)
                            if (listLesson[y].GetComponent<Home_Lesson>().idLesson == idLesson)
                            {
                                if (y < listLesson.Count - 1)
                                {
                                    // A lesson card that is the last child in its car and is not
                                    // locked completes its unit. The unit title is read from child
                                    // 1 three levels up.
                                    if (listLesson[y].transform.parent.GetSiblingIndex() ==
                                        listLesson[y].transform.parent.parent.childCount - 1)
                                    {
                                        if (!(listLesson[y].GetComponent<Home_Lesson>().LockAndStar.activeSelf))
                                        {
                                            string unit =
                                                listLesson[y].transform.parent.parent.parent.GetChild(1)
                                                    .GetComponent<Text>().text;
                                            Debug.Log(unit);
                                            UsingFirebaseAnalytic.instance.CompletedUnit(unit, lesson_Code);
                                        }
                                    }

                                    if (!listLesson[y + 1].GetComponent<Home_Lesson>().isLessonCompleted)
                                    {
                                        listLesson[y + 1].GetComponent<Home_Lesson>().LockAndStar.SetActive(false);
                                        listLesson[y + 1].GetComponent<Home_Lesson>().nameLesson.color =
                                            new Color32(53, 74, 84, 255);
                                        listLesson[y + 1].GetComponent<Home_Lesson>().DesLesson.color =
                                            new Color32(53, 74, 84, 255);
                                        listLesson[y + 1].transform.parent.GetChild(1).gameObject.SetActive(true);
                                        Unit unit = APIRequest.instance.dataUnit.data.Find(delegate(Unit a)
                                        {
                                            return a.info.id ==
                                                   listLesson[y].GetComponent<Home_Lesson>().idUnit;
                                        });
                                        int indexUnitMoveCount =
                                            APIRequest.instance.dataUnit.data.FindIndex(delegate(Unit a)
                                            {
                                                return a.info.id ==
                                                       listLesson[y].GetComponent<Home_Lesson>().idUnit;
                                            });
                                        int indexUnitMove = unit.lessons.FindIndex(delegate(Lesson b)
                                        {
                                            return b.id == listLesson[y].GetComponent<Home_Lesson>().idLesson;
                                        });

                                        // Weekly window rule: finishing the first lesson of an
                                        // even-indexed unit with no start date stores today as the
                                        // start. Finishing the last lesson of an odd-indexed unit,
                                        // with a start and no end, stores today as the end. Level
                                        // 1 also requires a unit index above 5.
                                        // UnlockUnitHocTrongTuan reads both keys.
                                        string endName = "TimeEndUnlock" + idLevel;
                                        string startName = "TimeStartUnlock" + idLevel;
                                        if (level > 1)
                                        {
                                            if (indexUnitMoveCount % 2 == 1 && indexUnitMove == unit.lessons.Count - 1 &&
                                                !listLesson[y].GetComponent<Home_Lesson>().isLessonCompleted &&
                                                PlayerPrefs.GetString(endName, "") == "" &&
                                                PlayerPrefs.GetString(startName, "") != "")
                                            {
                                                DateTime today = DateTime.Now.Date;
                                                Debug.Log("SET TIMEEND" + today);
                                                PlayerPrefs.SetString(endName, today.ToString());
                                            }
                                            else if (indexUnitMoveCount % 2 == 0 && indexUnitMove == 0 &&
                                                     !listLesson[y].GetComponent<Home_Lesson>().isLessonCompleted &&
                                                     PlayerPrefs.GetString(startName, "") == "")
                                            {
                                                DateTime today = DateTime.Now.Date;
                                                Debug.Log("SET TIMESTART" + today);
                                                PlayerPrefs.SetString(startName, today.ToString());
                                            }
                                        }
                                        else
                                        {
                                            if (indexUnitMoveCount % 2 == 1 && indexUnitMove == unit.lessons.Count - 1 &&
                                                indexUnitMoveCount > 5 &&
                                                !listLesson[y].GetComponent<Home_Lesson>().isLessonCompleted &&
                                                PlayerPrefs.GetString(endName, "") == "" &&
                                                PlayerPrefs.GetString(startName, "") !=
                                                "") // FIX MỒM neu k o level 1
                                            {
                                                DateTime today = DateTime.Now.Date;
                                                Debug.Log("SET TIMEEND" + today);
                                                PlayerPrefs.SetString(endName, today.ToString());
                                            }
                                            else if (indexUnitMoveCount % 2 == 0 && indexUnitMove == 0 &&
                                                     indexUnitMoveCount > 5 &&
                                                     !listLesson[y].GetComponent<Home_Lesson>().isLessonCompleted &&
                                                     PlayerPrefs.GetString(startName, "") == "")
                                            {
                                                DateTime today = DateTime.Now.Date;
                                                Debug.Log("SET TIMESTART" + today);
                                                PlayerPrefs.SetString(startName, today.ToString());
                                            }
                                        }
                                    }

                                    listLesson[y].transform.parent.GetChild(1).gameObject
                                        .SetActive(false);
                                    listLesson[y].transform.parent.GetChild(0).GetChild(0).gameObject
                                        .SetActive(true);
                                    // Scrolls the map to the car holding the next lesson.
                                    indexMove = listLesson[y + 1].transform.parent.parent.parent.parent
                                        .GetSiblingIndex();
                                    OnClickLessonInLevelDetail(indexMove);
                                }
                                else
                                {
                                    // The lesson was the last on the map, so only the level-up
                                    // event is logged.
                                    UsingFirebaseAnalytic.instance.LevelUp(level.ToString(), (level + 1).ToString());
                                    Debug.Log("HETLEVEL");
                                }

                                listLesson[y].GetComponent<Home_Lesson>().FillStar();
                                break;
                            }
                        }
                    }
                    else
                    {
                        Debug.Log("DevB log: caculatepart :");
                        // A free user's new part, outside the level 1 trial, raises IndexPartMax
                        // for the level and stores today under TimeUnlockPart. ShowPopUpUserFree
                        // reads both.
                        if (isStartPartNew)
                        {
                            if (PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 1 || idLevel != 24)
                            {
                                string prefindexmax = "IndexPartMax" + idLevel;

                                int indexmax = PlayerPrefs.GetInt(prefindexmax, 0);

                                indexmax++;

                                PlayerPrefs.SetInt(prefindexmax, indexmax);

                                DateTime today = DateTime.Now.Date;

                                string prefkey = "TimeUnlockPart" + idLevel;

                                Debug.Log("DevB log: caculatepart : " + prefkey);

                                PlayerPrefs.SetString(prefkey, today.ToString());
                            }
                        }

                        for (int y = 0; y < listLesson.Count; y++)
                        {
                            // mở khoá (chủ yếu là chỉ count hết số bài quy định trong 1 multiple Lesson)
                            if (listLesson[y].GetComponent<Home_Lesson>().idLesson == idLesson)
                            {
                                if (listLesson[y].transform.parent.GetSiblingIndex() ==
                                    listLesson[y].transform.parent.parent.childCount - 1)
                                {
                                    if (!(listLesson[y].GetComponent<Home_Lesson>().LockAndStar.activeSelf))
                                    {
                                        string unit =
                                            listLesson[y].transform.parent.parent.parent.GetChild(1)
                                                .GetComponent<Text>().text;
                                        Debug.Log(unit);
                                        UsingFirebaseAnalytic.instance.CompletedUnit(unit, lesson_Code);
                                    }
                                }

                                if (y < listLesson.Count - 1 && !listLesson[y + 1].GetComponent<Home_Lesson>().isLessonCompleted)
                                {
                                    listLesson[y + 1].GetComponent<Home_Lesson>().LockAndStar.SetActive(false);
                                    listLesson[y + 1].GetComponent<Home_Lesson>().nameLesson.color =
                                        new Color32(53, 74, 84, 255);
                                    listLesson[y + 1].GetComponent<Home_Lesson>().DesLesson.color =
                                        new Color32(53, 74, 84, 255);
                                    listLesson[y + 1].transform.parent.GetChild(1).gameObject.SetActive(true);
                                    Unit unit = APIRequest.instance.dataUnit.data.Find(delegate(Unit a)
                                    {
                                        return a.info.id == listLesson[y].GetComponent<Home_Lesson>().idUnit;
                                    });
                                    int indexUnitMoveCount =
                                        APIRequest.instance.dataUnit.data.FindIndex(delegate(Unit a)
                                        {
                                            return a.info.id ==
                                                   listLesson[y].GetComponent<Home_Lesson>().idUnit;
                                        });
                                    int indexUnitMove = unit.lessons.FindIndex(delegate(Lesson b)
                                    {
                                        return b.id == listLesson[y].GetComponent<Home_Lesson>().idLesson;
                                    });

                                    if (y < 2 && (listLesson[y + 1].GetComponent<Home_Lesson>()
                                        .banTayHuongDan != null))
                                    {
                                        listLesson[y + 1].GetComponent<Home_Lesson>().banTayHuongDan
                                            .SetActive(true);
                                    }

                                    // yêu cầu thanh toán
                                    if (indexUnitMoveCount == 0)
                                    {
                                        if (LeanLocalization.CurrentLanguage.Equals("Thai"))
                                        {
                                            checkParentGate = false;
                                        }
                                        else
                                        {
                                            checkParentGate = true;
                                        }
                                        checkParentGateDone = true;
                                    }

                                    string endName = "TimeEndUnlock" + idLevel;
                                    string startName = "TimeStartUnlock" + idLevel;
                                    if (level > 1)
                                    {
                                        if (indexUnitMoveCount % 2 == 1 && indexUnitMove == unit.lessons.Count - 1 &&
                                            !listLesson[y].GetComponent<Home_Lesson>().isLessonCompleted &&
                                            PlayerPrefs.GetString(endName, "") == "" &&
                                            PlayerPrefs.GetString(startName, "") != "")
                                        {
                                            DateTime today = DateTime.Now.Date;
                                            Debug.Log("SET TIMEEND" + today);
                                            PlayerPrefs.SetString(endName, today.ToString());
                                        }
                                        else if (indexUnitMoveCount % 2 == 0 && indexUnitMove == 0 &&
                                                 !listLesson[y].GetComponent<Home_Lesson>().isLessonCompleted &&
                                                 PlayerPrefs.GetString(startName, "") == "")
                                        {
                                            DateTime today = DateTime.Now.Date;
                                            Debug.Log("SET TIMESTART" + today);
                                            PlayerPrefs.SetString(startName, today.ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (indexUnitMoveCount % 2 == 1 && indexUnitMove == unit.lessons.Count - 1 &&
                                            indexUnitMoveCount > 5 &&
                                            !listLesson[y].GetComponent<Home_Lesson>().isLessonCompleted &&
                                            PlayerPrefs.GetString(endName, "") == "" &&
                                            PlayerPrefs.GetString(startName, "") != "") // FIX MỒM neu k o level 1
                                        {
                                            DateTime today = DateTime.Now.Date;
                                            Debug.Log("SET TIMEEND" + today);
                                            PlayerPrefs.SetString(endName, today.ToString());
                                        }
                                        else if (indexUnitMoveCount % 2 == 0 && indexUnitMove == 0 &&
                                                 indexUnitMoveCount > 5 &&
                                                 !listLesson[y].GetComponent<Home_Lesson>().isLessonCompleted &&
                                                 PlayerPrefs.GetString(startName, "") == "")
                                        {
                                            DateTime today = DateTime.Now.Date;
                                            Debug.Log("SET TIMESTART" + today);
                                            PlayerPrefs.SetString(startName, today.ToString());
                                        }
                                    }
                                }

                                listLesson[y].transform.parent.GetChild(1).gameObject.SetActive(false);
                                listLesson[y].transform.parent.GetChild(0).GetChild(0).gameObject
                                    .SetActive(true);
                                if (y < listLesson.Count - 1)
                                {
                                    indexMove = listLesson[y + 1].transform.parent.parent.parent.parent
                                        .GetSiblingIndex();
                                    OnClickLessonInLevelDetail(indexMove);
                                }
                                listLesson[y].GetComponent<Home_Lesson>().FillStar();
                                break;
                            }
                        }
                    }

                    Debug.Log("TONG DIEM LESSON" + soDiemCongLesson);
                    listPart[i].transform.GetChild(1).DOKill(); // tat Animation Unlock
                    // A report card that is not yet complete is unlocked and opened automatically
                    // with the lesson average. Without one, every lesson type except 2 goes to the
                    // post-lesson flow.
                    if (mPartReport != null && !mPartReport.GetComponent<PartReport>().imgComplete.activeSelf)
                    {
                        AutoNextPartReport(soDiemCongLesson / listPart.Count);
                    }
                    else if (mTypeLesson != 2)
                    {
                        OnClickBackLessonReport(null);
                    }
                }
                else
                {
                    // When the next part is already complete, the unlock pass is rerun instead of
                    // auto-advancing. VIP users may get the event popup, which opens the next part
                    // by hand.
                    if (vipDay > 0)
                    {
                        if (listPart[i + 1].GetComponent<Home_Part>().ImgComplete.activeSelf)
                        {
                            StartCoroutine(UnlockPart());
                        }
                        else
                        {
                            // The event popup needs the ENABLE_EVENT_TET config set to 1, the
                            // "EventTet" pref still 0, lesson type not 2 or 3, Vietnamese, and a
                            // newly started part.
                            if (GetStatusEventTet() == 1 && PlayerPrefs.GetInt("EventTet", 0) == 0 && mTypeLesson != 2 && mTypeLesson != 3 && LeanLocalization.CurrentLanguage.Equals("Vietnamese") && isStartPartNew)
                            {
                                Instantiate(this.PanelPopUpEventTet, PanelHome.transform);
                                listPart[i + 1].GetComponent<Home_Part>().imgLevel.color =
                                    new Color32(255, 131, 89, 255);
                                listPart[i + 1].GetComponent<Home_Part>().PartVisible.SetActive(false);
                                listPart[i].transform.GetChild(1).DOKill(); // tat Animation Unlock
                                listPart[i + 1].transform.GetChild(1).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo);
                                isClickPart = false;
                                isClickPartReport = false;
                            }
                            else
                            {
                                AutoNextPart(i + 1);
                            }
                        }
                    }
                    else
                    {
                        if (isStartPartNew)
                        {
                            if (PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 1 || idLevel != 24)
                            {
                                string prefindexmax = "IndexPartMax" + idLevel;
                                int indexmax = PlayerPrefs.GetInt(prefindexmax, 0);
                                indexmax++;
                                PlayerPrefs.SetInt(prefindexmax, indexmax);
                                DateTime today = DateTime.Now.Date;
                                PlayerPrefs.SetString("TimeUnlockPart" + idLevel,
                                    today.ToString());
                            }
                        }

                        if (listPart[i + 1].GetComponent<Home_Part>().ImgComplete.activeSelf)
                        {
                            StartCoroutine(UnlockPart());
                        }
                        else
                        {
                            AutoNextPart(i + 1);
                        }
                    }

                    // The leave-warning stays on while the level 1 trial is incomplete.
                    if (i >= 0 && PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 0)
                    {
                        isShowWarrningKQHT = true;
                    }
                    else
                    {
                        isShowWarrningKQHT = false;
                    }
                    
                }
            }
        }
    }

    /// <summary>
    /// Logs the server response only; the unlock flow never waits for it.
    /// </summary>
    void EndUpPoint(bool result, string response)
    {
        if (result)
        {
            Debug.Log("Up point done!!!");
            Debug.Log(response);
        }
        else
        {
            Debug.Log("Up point fail!!!");
            Debug.Log(response);
        }
    }

    /// <summary>
    /// Requests the report for the current lesson with the stored profile id and token, and pauses
    /// the music while it loads.
    /// </summary>
    public void OnClickLessonReport()
    {
        string profileid = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        string lessonid = idLesson.ToString();
        Debug.Log("PROFILE ID" + profileid + "   LESSONID" + lessonid);
        StartCoroutine(APIRequest.instance.ApiLessonReport(profileid, token, lessonid, CallbackLessonReport));
        SoundManager.instance.PauseIsPlayMusicBackGround(true);
    }

    /// <summary>
    /// True only in Vietnamese when the lesson id appears in the semicolon-separated
    /// FINAL_TEST_ID_LIST config. For example, "101;205" with id 205 returns true. Single throws
    /// when the key is missing or repeated, and the catch turns that into false.
    /// </summary>
    private bool checkIsCuoiky(int idlession)
    {
        Debug.Log("[ck]idlession:" + idlession);
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            if (APIRequest.instance.dataConfig != null && APIRequest.instance.dataConfig.data != null)
            {
                List<NodeConfig> configs = APIRequest.instance.dataConfig.data.configs;

                try
                {
                    string finalTestIdList = configs.Single(a => a.key.Equals("FINAL_TEST_ID_LIST")).value;
                    Debug.Log("[ck]finalTestIdList:" + finalTestIdList);
                    if (finalTestIdList != null)
                    {
                        string[] configList = finalTestIdList.Split(';');
                        foreach (var item in configList)
                        {
                            if (item != null && item.Equals(idlession.ToString()))
                                return true;
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The canvas matches height when fullScreen.ratioPotaint is above 0.6 and width otherwise. A
    /// final-test lesson gets its own report prefab. On failure the gameplay panel is destroyed and
    /// a network message is shown.
    /// </summary>
    private void CallbackLessonReport(bool callback)
    {
        if (callback)
        {
            if (fullScreen.ratioPotaint > 0.6f)
            {
                canvas.matchWidthOrHeight = 1;
            }
            else
            {
                canvas.matchWidthOrHeight = 0;
            }

            if (checkIsCuoiky(idLesson))
            {
                Instantiate(PanelCuoikyReportPrefab, PanelPart.transform);
            }
            else
            {
                Instantiate(PanelLessonReportPrefab, PanelPart.transform);
            }
        }
        else
        {
            Destroy(GameObject.FindGameObjectWithTag("PanelGamePlay"));
            PanelHome.SetActive(true);
            Loadding1.SetActive(false);
            GameObject noticePopup = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text =
                LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }

    /// <summary>
    /// Restores height matching. After a newly unlocked part, lesson 243 shows the rating panel
    /// once (the ShowPanelRate pref) and any other lesson goes to the sticker panel. Otherwise it
    /// resumes the music and closes the report.
    /// </summary>
    public void OnClickBackLessonReport(GameObject lessonReport)
    {
        canvas.matchWidthOrHeight = 1;
        if (isStartParUnlockNew)
        {
            if (idLesson == 243 && PlayerPrefs.GetInt("ShowPanelRate", 0) == 0)
            {
                Instantiate(this.PanelRateAppPrefab, canvas2.transform);
                UsingFirebaseAnalytic.instance.ShowPopUpRate();
                PlayerPrefs.SetInt("ShowPanelRate", 1);
            }
            else
            {
                ShowPanelAddSticker();
            }
        }
        else
        {
            SoundManager.instance.PauseIsPlayMusicBackGround(false);
            DestroyLessonReportPanel();
        }
    }

    public void DestroyLessonReportPanel()
    {
        Destroy(GameObject.FindGameObjectWithTag("LessonReport"));
    }

    /// <summary>
    /// The report is destroyed before the sticker panel is added to HomeParent.
    /// </summary>
    public void ShowPanelAddSticker()
    {
        DestroyLessonReportPanel();
        Instantiate(this.PanelAddStickerPrefab, HomeParent.transform);
    }

    public void AutoNextPartReport(float score)
    {
        StartCoroutine(AutoNextPartReport1(score));
    }

    /// <summary>
    /// Unlocks and pulses the report after 0.5 s. Then either the event popup shows, or after 1.5 s
    /// the report opens by itself unless a part or the report was clicked in the meantime.
    /// </summary>
    IEnumerator AutoNextPartReport1(float score)
    {
        isShowWarrningKQHT = false;
        yield return new WaitForSeconds(0.5f);
        UnlockPartReport(score);
        isClickPartReport = false;
        isClickPart = false;
        mPartReport.transform.GetChild(1).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        if (GetStatusEventTet() == 1 && PlayerPrefs.GetInt("EventTet", 0) == 0 && mTypeLesson != 2 &&
            mTypeLesson != 3 && vipDay > 0 && LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            Instantiate(this.PanelPopUpEventTet, PanelHome.transform);
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
            if (!isClickPartReport && !isClickPart)
            {
                mPartReport.GetComponent<PartReport>().OnclickPartReport();
            }
        }
    }

    /// <summary>
    /// index must be at least 1, since the previous card's pulse is stopped first.
    /// </summary>
    public void UnlockPart(int index)
    {
        listPart[index - 1].transform.GetChild(1)
            .DOKill(); // khi click hết part sẽ bỏ animation của part trước đó

        listPart[index].GetComponent<Home_Part>().imgLevel.color = new Color32(255, 131, 89, 255);
        listPart[index].GetComponent<Home_Part>().PartVisible.SetActive(false);
        listPart[index].transform.GetChild(1).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo); // unlock Part kế tiep (Animation phóng to thu nhỏ)
        isClickPart = false;
        isClickPartReport = false;
    }

    public void AutoNextPart(int index)
    {
        StartCoroutine(AutoNextPart1(index));
    }

    /// <summary>
    /// Part buttons are disabled for the whole transition, so no click lands mid-animation. After
    /// opening the next part it waits 2 s, then starts that part unless the user clicked, went
    /// back, or the part was not a new start.
    /// </summary>
    IEnumerator AutoNextPart1(int index)
    {
        Debug.Log("[download] AutoNextPart: index=" + index);
        for (int i = 0; i < listPart.Count; i++)
        {
            listPart[i].GetComponent<Home_Part>().btnPart.enabled =
                false; // khoá button
        }

        listPart[index - 1].transform.GetChild(1).DOKill();
        yield return new WaitForSeconds(0.5f);
        listPart[index].GetComponent<Home_Part>().imgLevel.color = new Color32(255, 131, 89, 255);
        listPart[index].GetComponent<Home_Part>().PartVisible.SetActive(false);
        listPart[index].transform.GetChild(1).DOScale(1.02f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        isClickPart = false;
        isClickPartReport = false;
        yield return new WaitForSeconds(2f);
        if (!(isBackPart) && (!isClickPart) && (!isClickPartReport) && (isStartPartNew))
        {
            listPart[index].GetComponent<Home_Part>().AutoNextPart();
        }

        for (int i = 0; i < listPart.Count; i++)
        {
            listPart[i].GetComponent<Home_Part>().btnPart.enabled = true; // active Button
        }
    }

    /// <summary>
    /// Logs the teacher-contact event, then opens the external contact link.
    /// </summary>
    public void KetNoiGiaoVien()
    {
        UsingFirebaseAnalytic.instance.TeachersConnect();
        Application.OpenURL("https://zalo.me/ZALO_OFFICIAL_ACCOUNT_ID");
    }

    public void CauHoiThuongGap()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            Application.OpenURL("https://www.learnapp.example/cau-hoi-thuong-gap");
        }
        else
        {
            Application.OpenURL("https://www.learnapp.example/faqs");
        }
    }

    public void RateApp()
    {
    }

    public void ShareApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
    }

    public void VeChungToi()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            Application.OpenURL("https://www.learnapp.example/cau-truc-chuong-trinh");
        }
        else
        {
            Application.OpenURL("https://www.learnapp.example/about-us");
        }
    }

    public void PhoneCall()
    {
        Application.OpenURL("tel:+84000000000");
    }

    /// <summary>
    /// Opens the weekly report page for the first profile, with the language code chosen from the
    /// current language.
    /// </summary>
    public void OpenLearningOutcomeStatements()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            Application.OpenURL("https://app.learnapp.example/weeklyReport.html?profileid=" +
                                APIRequest.instance.userInfo.users[0].id + "&lang=vi");
        }
        else
        {
            Application.OpenURL("https://app.learnapp.example/weeklyReport.html?profileid=" +
                                APIRequest.instance.userInfo.users[0].id + "&lang=en");

        }
    }

    public void OpenPolicy()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            Application.OpenURL("https://www.learnapp.example/chinh-sach-bao-mat");
        }
        else
        {
            Application.OpenURL("https://www.learnapp.example/privacy-policy");
        }
    }

    public void OnclickButtonTestGame()
    {
        SceneManager.LoadScene("GamePlay");
    }

    /// <summary>
    /// Reads the stored start and end dates of the level's weekly window, stores its length in
    /// days, and clears the window once it reaches 5 days, runs backwards, or the stored Monday has
    /// come. Otherwise it records the next Monday and builds the locked message. With no window,
    /// the stored day count is 100.
    /// </summary>
    public void UnlockUnitHocTrongTuan()
    {
        string endName = "TimeEndUnlock" + idLevel;
        string startName = "TimeStartUnlock" + idLevel;
        if ((PlayerPrefs.GetString(endName, "") != "") &&
            (PlayerPrefs.GetString(startName) != "")) // (ngày both TIMEend + start)
        {
            DateTime start = Convert.ToDateTime(PlayerPrefs.GetString(startName));
            DateTime end = Convert.ToDateTime(PlayerPrefs.GetString(endName));
            Debug.Log("StartTime" + start);
            Debug.Log("EndTime" + end);
            TimeSpan distant = end - start;
            int totalDay = distant.Days;
            Debug.Log("Tong So Ngay" + totalDay);
            string prefToTalDayUnLock = "TongSoNgayUnLock" + idLevel;
            PlayerPrefs.SetInt(prefToTalDayUnLock, totalDay);
            int day = -1;
            DateTime today = DateTime.Now.Date;
            if (PlayerPrefs.GetString("Monday") != "")
            {
                DateTime monday =
                    Convert.ToDateTime(PlayerPrefs.GetString(
                        "Monday")); // ngày thứ 2 cho 1 tuần
                // day stays negative until the stored Monday arrives, because that Monday is set
                // in the future.
                day = (today - monday).Days;
            }

            Debug.Log("TONG SO NGAY MONDAY" + day);
            if ((totalDay >= 5) || (totalDay < 0) || (day >= 0)
            ) // ngày Unlock =5, <0 (ngày 5 kết thúc) and ngày hiện hành lớn hon ngày thứ 2 ( >0:8,9.....,....=0)
            {
                PlayerPrefs.SetString(endName, ""); // end Unlock nếu >
                PlayerPrefs.SetString(startName, "");
                PlayerPrefs.SetInt(prefToTalDayUnLock, 100);
                PlayerPrefs.SetString("Monday", "");
            }
            else
            {
                if (PlayerPrefs.GetString("Monday", "") == "")
                {
                    // DayOfWeek runs from Sunday = 0 to Saturday = 6, so this always gives the
                    // next Monday after today. Wednesday: (-3 + 1 + 7) % 7 = 5 days. Sunday: 1
                    // day. Monday: 7 days.
                    int daysToAdd = 7;
                    if (System.DateTime.Today.DayOfWeek != System.DayOfWeek.Monday)
                        daysToAdd = (-(int) System.DateTime.Today.DayOfWeek + 1 + 7) % 7;
                    System.DateTime monday = System.DateTime.Today.AddDays(daysToAdd);
                    PlayerPrefs.SetString("Monday", monday.ToString());
                    Debug.Log("SET PREF MONDAY" + monday.ToString());
                }

                textUnLockUnitHocTrongTuan =
                    LeanLocalization.GetTranslationText("message/lockedMessage") +
                    LeanLocalization.GetTranslationText("message/lockedMessage_End") + " " +
                    Convert.ToDateTime(PlayerPrefs.GetString("Monday"))
                        .ToString("dd/M/yyyy");
            }
        }
        else
        {
            PlayerPrefs.SetInt("TongSoNgayUnLock" + idLevel, 100);
        }
    }

    /// <summary>
    /// Chooses the entry path from the notification type. Types "0" and "1" open the purchase page
    /// if payment was requested, otherwise they load the map. "2" opens the purchase page, "3"
    /// opens a link and loads, and "4" opens the weekly report and loads. The map loads the level
    /// stored in "LevelId", or 24 by default.
    /// </summary>
    public void ActionNotify()
    {
        // With the parent info button hidden, any notification is treated as type "0" and the
        // payment request is dropped.
        if (!btnInfoParent.activeSelf)
        {
            UsingFirebaseAuth.instance.mTypeNotify = "0";
            APIRequest.instance.isShowPanelThanhToan = false;
        }

        if (UsingFirebaseAuth.instance.mTypeNotify == "0" ||
            UsingFirebaseAuth.instance.mTypeNotify == "1")
        {
            if (APIRequest.instance.isShowPanelThanhToan)
            {
                StartCoroutine(delayOnClickInfoParent(1, "Notify", false));
                APIRequest.instance.isShowPanelThanhToan = false;
            }
            else
            {
                CallApiListLevel(CallbackListLevel);
                CallApiListUnitAndLesson(PlayerPrefs.GetInt("LevelId", 24),
                    CallbackListUnitAndLesson);
            }
        }
        else if (UsingFirebaseAuth.instance.mTypeNotify == "2")
        {
            StartCoroutine(delayOnClickInfoParent(1, "Notify", false));
            UsingFirebaseAuth.instance.mTypeNotify = "0";
        }
        else if (UsingFirebaseAuth.instance.mTypeNotify == "3")
        {
            Application.OpenURL(UsingFirebaseAuth.instance.mTypeLink);
            Debug.Log("MTYPELINK3" + UsingFirebaseAuth.instance.mTypeLink);
            CallApiListLevel(CallbackListLevel);
            CallApiListUnitAndLesson(PlayerPrefs.GetInt("LevelId", 24),
                CallbackListUnitAndLesson);

            UsingFirebaseAuth.instance.mTypeNotify = "0";
        }
        else if (UsingFirebaseAuth.instance.mTypeNotify == "4")
        {
            if (APIRequest.instance.userInfo != null)
            {
                OpenLearningOutcomeStatements();
            }

            CallApiListLevel(CallbackListLevel);
            CallApiListUnitAndLesson(PlayerPrefs.GetInt("LevelId", 24),
                CallbackListUnitAndLesson);

            UsingFirebaseAuth.instance.mTypeNotify = "0";
        }
    }

    /// <summary>
    /// Additive, so the home scene stays loaded under the game.
    /// </summary>
    void LoadGame()
    {
        SceneManager.LoadScene("Game", LoadSceneMode.Additive);
    }

    /// <summary>
    /// The banner source is recorded only for the single-button variant.
    /// </summary>
    public void OnClickButtonKhuyenMai(bool is2Button)
    {
        StartCoroutine(delayOnClickInfoParent(1, "PopUpClickButtonKhuyenMai", false));
        if (!is2Button)
        {
            APIRequest.source_banner = "PopUpClickButtonKhuyenMai";
        }
    }
    public void OnClickUnlockVIPUser()
    {
        StartCoroutine(delayOnClickInfoParent(1, "LiveClass", false));
    }

    /// <summary>
    /// When the speech proxy process exists, all processes with the browser's name are killed and
    /// the proxy's main window is closed.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (ProxySpeechDetectionPlugin.process != null)
        {
            var chromeProcesses = Process.GetProcessesByName("chrome");
            foreach (var p in chromeProcesses) { p.Kill(); }
            ProxySpeechDetectionPlugin.process.CloseMainWindow();
        }
    }

    /// <summary>
    /// Thai-language free-user dialog. Accept opens the app page; "not now" only closes it.
    /// </summary>
    public void ShowPopupForUserFreeThai()
    {
        SoundManager.instance.PlayFxSound(SoundManager.instance.BM_MO_KHOA);
        PopupManager.PopUpDialog(
            LeanLocalization.GetTranslationText("Thai_freeUser/title"),
            LeanLocalization.GetTranslationText("Thai_freeUser/content"),
            "",
            LeanLocalization.GetTranslationText("Thai_freeUser/accept"),
            LeanLocalization.GetTranslationText("Thai_freeUser/notNow"),
            PopupManager.DialogType.YesNoDialog, null,
            () =>
            {
                Application.OpenURL("https://th.learnapp.example/app");
            }, () =>
            {
            }, null);
    }

    /// <summary>
    /// Chooses the free-user popup from TimeUnlockPart and IndexPartMax. On the same day with fewer
    /// than 2 parts, or after the date has passed (which also resets both keys), or with no date at
    /// all, the popup shows the free-trial button. On the same day with 2 or more parts it shows
    /// without that button. Thai uses the dialog instead.
    /// </summary>
    public void ShowPopUpUserFree()
    {
        string timeEndName = "TimeUnlockPart" + idLevel;
        if ((PlayerPrefs.GetString(timeEndName, "") != ""))
        {
            DateTime timeEndConvert = Convert.ToDateTime(PlayerPrefs.GetString(timeEndName, ""));
            DateTime today = DateTime.Now.Date;
            TimeSpan distantCurrentToEnd = today - timeEndConvert;
            int totalDay = distantCurrentToEnd.Days;
            Debug.Log(totalDay);
            string prefIndexMax = "IndexPartMax" + idLevel;
            // Whole days since the stored date. A date from yesterday gives 1, so the counters
            // reset.
            if (totalDay < 1) //( ngày k lớn hơn 1)
            {
                if (PlayerPrefs.GetInt(prefIndexMax, 0) < 2)
                {
                    if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
                    {
                        Instantiate(this.PanelPopUpUserFree, canvas2.transform).GetComponent<PanelPopUpUserFree>()
                            .isShowBtnHocThuMienPhi = true;                        
                    }
                    else
                    {
                        ShowPopupForUserFreeThai();
                    }
                }
                else
                {
                    if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
                    {
                        Instantiate(this.PanelPopUpUserFree, canvas2.transform);
                    }
                    else
                    {
                        ShowPopupForUserFreeThai();
                    }
                }
            }
            else
            {
                PlayerPrefs.SetString(timeEndName, ""); // end Unlock nếu >
                PlayerPrefs.SetInt(prefIndexMax, 0);
                if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
                {
                    Instantiate(this.PanelPopUpUserFree, canvas2.transform).GetComponent<PanelPopUpUserFree>()
                        .isShowBtnHocThuMienPhi = true;                    
                }
                else
                {                        
                    ShowPopupForUserFreeThai();
                }
            }
        }
        else
        {
            if (!LeanLocalization.CurrentLanguage.Equals("Thai"))
            {
                Instantiate(this.PanelPopUpUserFree, canvas2.transform).GetComponent<PanelPopUpUserFree>()
                    .isShowBtnHocThuMienPhi = true;
            }
            else
            {
                ShowPopupForUserFreeThai();
            }
        }
    }
 

    /// <summary>
    /// Starts speech recognition on desktop: it kills running browser processes, launches the
    /// proxy, opens a local page in the browser, brings the game window back, then waits each frame
    /// until the plugin reports it is available.
    /// </summary>
    private IEnumerator InitSpeechPC()
    {
        if (_mSpeechDetectionPlugin == null)
        {
            _mSpeechDetectionPlugin = ProxySpeechDetectionPlugin.GetInstance();
        }
        var chromeProcesses = Process.GetProcessesByName("chrome");
        Debug.Log("Found chrome: " + chromeProcesses.Length);
        foreach (var p in chromeProcesses) { p.Kill(); }
        
        _mSpeechDetectionPlugin.ManagementLaunchProxy();
        
        myProcess = Process.Start("CHROME.EXE", "http://localhost:5000");

        
        StartCoroutine(delayChorme());

        if (_mSpeechDetectionPlugin == null)
        {
            UnityEngine.Debug.LogError("WebGL Speech khong duoc set");
            yield break;
        }

        while (!_mSpeechDetectionPlugin.IsAvailable())
        {
            yield return null;
        }

        UnityEngine.Debug.Log("set speech DONE");
    }

    /// <summary>
    /// One second after the browser starts, the game window is found by its title and minimized
    /// then maximized, which brings it back in front.
    /// </summary>
    private IEnumerator delayChorme()
    {
        yield return new WaitForSeconds(1f);
        IntPtr gameWindow = FindWindow(null, "Babilala");
        ShowWindow(gameWindow, SW_SHOWMINIMIZED);
        ShowWindow(gameWindow, SW_SHOWMAXIMIZED);
    }

    /// <summary>
    /// Once the stored unlock date has arrived, a DONE study notification state moves to OVER_DATE
    /// and the date is cleared. A date that does not parse leaves the state unchanged.
    /// </summary>
    private void CheckAndChangeStageUserStudy()
    {
        DateTime dateSendNotiUSL;
        if (PlayerPrefs.HasKey("SendNotiStudyUnlock") &&
            PlayerPrefs.GetInt("SendNotiStudyUnlock", 0) == (int) NOTI_UNLOCK_LESSION_BABILALA.DONE &&
            DateTime.TryParse(PlayerPrefs.GetString("DateUnlockStudy", ""), out dateSendNotiUSL) &&
            dateSendNotiUSL <= DateTime.Today)
        {
            PlayerPrefs.SetString("DateUnlockStudy", "");
            PlayerPrefs.SetInt("SendNotiStudyUnlock", (int) NOTI_UNLOCK_LESSION_BABILALA.OVER_DATE);
        }
    }

    /// <summary>
    /// The live class button shows only in Vietnamese; the category button always shows.
    /// </summary>
    private void ShowOrHideLiveClass()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            Debug.Log("Xuat hien Hippo.");
            BtnLiveClass.SetActive(true);
        }
        else
        {
            Debug.Log("An Hippo.");
            BtnLiveClass.SetActive(false);
        }

        BtnCategory.SetActive(true);
    }

    /// <summary>
    /// Caches the twelve theme images that are not yet on disk. A time-based query string makes
    /// each request unique, while the file is saved under the plain theme path. These downloads
    /// have no target Image.
    /// </summary>
    private void SaveImageThemes()
    {
        if (APIRequest.instance.dataConfig != null)
        {
            if (APIRequest.instance.dataConfig.data.themes != null)
            {
                string[] listImage = new string[]
                {
                    "btn_sticker.png",
                    "btn_level.png",
                    "btn_parent.png",
                    "bus_body.png",
                    "bus_fender_back.png",
                    "bus_fender_front.png",
                    "part_page_bg.png",
                    "btn_back.png",
                    "home_page_bg.png",
                    "kiosk_body.png",
                    "btn_parent_vip.png",
                    "btn_report.png"
                };
                string urlImg = APIRequest.instance.dataConfig.data.themes.url;
                if (!urlImg.Contains("https://"))
                {
                    urlImg = LocalPathUtils.domain + urlImg;
                }

                for (int i = 0; i < listImage.Length; i++)
                {
                    if (!File.Exists(Application.persistentDataPath +
                                     APIRequest.instance.dataConfig.data.themes.url + listImage[i]))
                    {
                        downloadImage(urlImg + listImage[i] + "?v" + System.DateTime.Now.ToString(),
                            Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url +
                            listImage[i], null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies cached theme images to listImageTheme by position, matching the five names in order,
    /// so that array should hold at most five entries. The page background (index 2) keeps its rect
    /// size; the others take their native size. Missing files leave the current sprite.
    /// </summary>
    private void LoadButtonAndBgThemes()
    {
        string[] listImage = new string[]
        {
            "btn_sticker.png",
            "btn_level.png",
            "part_page_bg.png",
            "btn_back.png",
            "btn_report.png"
        };
        for (int i = 0; i < listImageTheme.Length; i++)
        {
            string path = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url +
                          listImage[i];
            if (File.Exists(path))
            {
                byte[] imgByte = System.IO.File.ReadAllBytes(path);
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(imgByte);
                Sprite sp = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero);
                listImageTheme[i].GetComponent<Image>().sprite = sp;
                if (i != 2)
                {
                    listImageTheme[i].GetComponent<Image>().SetNativeSize();
                }
            }
        }
    }

    /// <summary>
    /// Puts the cached home background onto the repeating background's material.
    /// </summary>
    private void LoadBgHome()
    {
        // kiosk vip
        string kioskBgPath = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url +
                             "home_page_bg.png";
        if (File.Exists(kioskBgPath))
        {
            byte[] byteArr = System.IO.File.ReadAllBytes(kioskBgPath);
            Texture2D tex = new Texture2D(8, 8);
            tex.LoadImage(byteArr);
            BGRepeat.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
        }
     
    }
    
    /// <summary>
    /// Polls the request each frame until it finishes, then decodes the MP3 bytes with NAudioPlayer
    /// and plays the result as background music.
    /// </summary>
    IEnumerator LoadMusicHome(string urlFile) {
        WWW www = new WWW(urlFile);
        while (!www.isDone)
        {
            yield return 0;
        }
        AudioClip audioClip = NAudioPlayer.FromMp3Data(www.bytes);
        SoundManager.instance.PlayMusicBackGround(audioClip);
    }

    /// <summary>
    /// Applies the cached vehicle images to the Image array given by position. The true branch uses
    /// the three body and fender images; the other uses the kiosk body on Car[0].
    /// </summary>
    public void ChangeThemeCarUnit(Image[] Car, bool isCar) // (True :xebit, False:bus)
    {
        if (APIRequest.instance.dataConfig.data.themes != null)
        {
            if (isCar)
            {
                string[] listImage = new string[]
                {
                    "bus_body.png",
                    "bus_fender_front.png",
                    "bus_fender_back.png"
                };
                for (int i = 0; i < Car.Length; i++)
                {
                    string path = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url +
                                  listImage[i];
                    if (File.Exists(path))
                    {
                        byte[] imgByte = System.IO.File.ReadAllBytes(path);
                        Texture2D tex = new Texture2D(8, 8);
                        tex.LoadImage(imgByte);
                        Sprite sp = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero);
                        Car[i].GetComponent<Image>().sprite = sp;
                        Car[i].GetComponent<Image>().SetNativeSize();
                    }
                }
            }
            else
            {
                var kioskPath = Application.persistentDataPath + APIRequest.instance.dataConfig.data.themes.url +
                                "kiosk_body.png";
                if (File.Exists(kioskPath))
                {
                    byte[] imgByte = System.IO.File.ReadAllBytes(kioskPath);
                    Texture2D tex = new Texture2D(8, 8);
                    tex.LoadImage(imgByte);
                    Sprite sp = Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height), Vector2.zero);
                    Car[0].GetComponent<Image>().sprite = sp;
                    Car[0].GetComponent<Image>().SetNativeSize();
                }
            }
        }
    }

    /// <summary>
    /// Returns the ENABLE_EVENT_TET config value parsed as an int, or -1 without config or key.
    /// Callers treat only 1 as enabled.
    /// </summary>
    private int GetStatusEventTet()
    {
        if (APIRequest.instance.dataConfig != null)
        {
            if (APIRequest.instance.dataConfig.data != null)
            {
                foreach (var item in APIRequest.instance.dataConfig.data.configs)
                {
                    if (item.key.Equals("ENABLE_EVENT_TET"))
                    {
                        return int.Parse(item.value);
                    }
                }
            }
        }

        return -1;
    }

    /// <summary>
    /// Returns the first THEME_EVENT value, or an empty string without config or key.
    /// </summary>
    public static string GetThemeEvent()
    {
        if (APIRequest.instance.dataConfig != null)
        {
            if (APIRequest.instance.dataConfig.data != null)
            {
                foreach (var item in APIRequest.instance.dataConfig.data.configs)
                {
                    if (item.key.Equals("THEME_EVENT"))
                    {
                        return item.value;
                    }
                }
            }
        }

        return "";
    }

    public void OnClickListInfoLiveClass(int type)
    {
        PanelListLiveClass.GetComponent<LiveClassController>().OnClickListInfoLiveClass(type);
    }

    /// <summary>
    /// Lets other scripts, such as the warning popup, read and set the leave-warning flag.
    /// </summary>
    public void ChangeValueShowWarningKQHT(bool inputVal)
    {
        isShowWarrningKQHT = inputVal;
    }

    public bool GetValueShowWarningKQHT()
    {
        return isShowWarrningKQHT;
    }

    /// <summary>
    /// Stops this manager's coroutines, so none of them outlive the scene, and kills the DOTween
    /// tweens on its transform.
    /// </summary>
    private void OnDestroy()
    {
        StopAllCoroutines();
        transform.DOKill(this);
    }

    /// <summary>
    /// Shows loading and requests the main category list for the current level and the first
    /// profile.
    /// </summary>
    public void OnClickBtnCategory()
    {
        Loadding1.SetActive(true);
        PanelUnit.SetActive(false);
        UsingFirebaseAnalytic.instance.BabilalaCategoryListDefault();
        StartCoroutine(APIRequest.instance.ApiGetListMainCategory(idLevel.ToString(), APIRequest.instance.userInfo.users[0].id.ToString(), CallbackGetListMainCategory));
    }

    /// <summary>
    /// On success the Categories scene replaces Home. On failure the unit map returns with a
    /// network message.
    /// </summary>
    private void CallbackGetListMainCategory(bool callback)
    {
        if (callback)
        {
            SceneManager.LoadSceneAsync("Categories").completed += LoadSceneCompleted;
        } else
        {
            Loadding1.SetActive(false);
            PanelUnit.SetActive(true);
            GameObject noticePopup = Instantiate(PanelPopUpPanelThongBao, canvas2.transform);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().popUp1.SetActive(true);
            noticePopup.GetComponent<PanelPopUpThongBaoUnLock>().textPopUp1.text =
                LeanLocalization.GetTranslationText("message/networkDisconnected");
        }
    }
    
    private void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
    }
}
