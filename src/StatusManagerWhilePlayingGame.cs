/*
 * Runs one lesson part inside the Game scene. On Start it either records that the part was already
 * downloaded or starts downloading it. It also prefetches the lesson's other parts and, when this
 * is the last part, the first part of the next lesson. Setting _StartInstantiateGames to true runs
 * CreateListPartGame, which builds one GameObject per step from an asset bundle or a built-in
 * prefab, adds them to listGame in step order and shows the first. Most step end callbacks go to
 * NextStep, which advances serialStep until the part ends. Pause, the quit panel, score collection
 * into APIRequest.instance.upPoint and download analytics all share serialStep, listGame and
 * _isLiveClass.
 */
using Cysharp.Threading.Tasks;
using Lean.Localization;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class StatusManagerWhilePlayingGame : MonoBehaviour {
 /// <summary>
 /// Playable step objects in the order of the part's listStepsId. The racing extra game is never
 /// added, so serialStep indexes this list and not the step id list.
 /// </summary>
 private List<GameObject> listGame = new List<GameObject>();
 /// <summary>
 /// Chooses whether CreateListPartGame sends the load-done analytics event. Start sets it to false
 /// only for a part whose resources were already downloaded and which is not a live class.
 /// </summary>
 private bool mIsNewDownloadPart = true;

 public LoadingPanelController loadingPanelController;
 public CustomSpeechRecognizer customSpeechRecognizer;
 public Transform gameRoot;

 public Transform canvas_2;
 public GameObject buttonPause;
 public GameObject btnBack;
 public GameObject mCheatNextBtn;

 public GameObject panelQuitPrefab;
 public RenderTexture videoTexture;
 public List<GameObject> GameType;
 public List<GameObject> listCharacter;
 public GameObject PanelLiveClass;

 public GameObject mDefaultCamera;
 public GameObject mDefaultCanvas;

 /// <summary>
 /// Index into listGame of the step now showing. Start sets it to 0, and NextStep increments it
 /// before showing the next game.
 /// </summary>
 protected int serialStep;

 /// <summary>
 /// Seconds accumulated in Update since Start reset it. OnUserQuitPart buckets this value. Because
 /// it uses Time.deltaTime, it stops growing while Time.timeScale is 0.
 /// </summary>
 private float mDownloadTime;
 /// <summary>
 /// Set by OnDownloadError. It becomes "ErrorDetected" in the timeout and last-failure events.
 /// </summary>
 private bool mIsDownloadSesionHasError;

 private bool _startInstantiateGames;
 public bool _StartInstantiateGames {
  get {
   return _startInstantiateGames;
  }
  // Assigning true starts a new CreateListPartGame coroutine each time and puts the backing field
  // straight back to false. Assigning false only stores false.
  set {
   _startInstantiateGames = value;
   if (_startInstantiateGames) {
    _startInstantiateGames = false;
    StartCoroutine(CreateListPartGame());
   }
  }
 }
 public bool _isLiveClass = false;

 private void Start() {
  // Find must return an entry for HomeManager.idPart here and in the lookup below, because its
  // fields are read without a null check.
  _isLiveClass = LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == HomeManager.idPart).isLiveClass;
  HomeManager.instance.Loadding1.SetActive(false);
  HomeManager.instance.StopEventVFX();
  // Reset before any step is shown so that the first NextStep call moves to index 1.
  serialStep = 0;

  // gán sự thực thi nút menu
  buttonPause.GetComponent<Button>().onClick.AddListener(() =>
  {
   // The same toggle as the Escape key: it opens the quit panel and pauses with true, or closes
   // the panel and resumes with false.
   CheckAndCreatePanelQuit((res) => {
    OnApplicationPause(res);
   });
  });

  if (LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == HomeManager.idPart).statusDoneResources) {
   if (!_isLiveClass) {
    Dictionary<string, string> eventContent = new Dictionary<string, string>();
    eventContent["PartId"] = HomeManager.idPart.ToString();
    UsingFirebaseAnalytic.instance.TriggerEvents("part_start_Downloaded", eventContent);
    mIsNewDownloadPart = false;
   }
  }
  else {
   // The part is not on disk yet, so the mapper downloads it. Download errors flow back into
   // OnDownloadError, which marks the session as having an error. The timer and error flag restart
   // for this download session.
   loadingPanelController.isStartGetResourcesGame = true;
   DataGameMapper mapper = new DataGameMapper();
   mapper.RegisterDownloadError(OnDownloadError);
   mapper.StartNewData(HomeManager.idPart).Forget();
   
   if (!_isLiveClass) {
    Dictionary<string, string> eventContent = new Dictionary<string, string>();
    eventContent["PartId"] = HomeManager.idPart.ToString();
    UsingFirebaseAnalytic.instance.TriggerEvents("part_start_New_Download", eventContent);
    mIsNewDownloadPart = true;
   }
   mDownloadTime = 0;
   mIsDownloadSesionHasError = false;
  }

  // Collects every part of the lesson except the current one. These are fetched in the background
  // through DownloadNgam with downForCurrentLevel true.
  List<int> lstIdPart = new List<int>();
  // load tất cả part con này 
  foreach (PartResourcesStatus p in LessonAndPartIdentity.partIdentity) {
   if (p.partIdentity != HomeManager.idPart) {
    lstIdPart.Add(p.partIdentity);
   }
  }
  
  Debug.Log("[download] StartCoroutine(DownloadNgam)");
  bool downForCurrentLevel = true; // true if DownloadNgam for stept in current Part, false :for NextPart when running video
  StartCoroutine(DownloadNgam(HomeManager.idLesson, lstIdPart, downForCurrentLevel));

  /*
   * down ngam for part next
   */
  bool islastPartOfSession = checkIsLastPart(HomeManager.idPart);
  Debug.Log("[download] bf checkIsLastPart:" + islastPartOfSession.ToString());
  // Only the last part of the lesson prefetches ahead. getNextLessionId returns -1 when there is
  // no next lesson in the unit, and then nothing is started.
  if (islastPartOfSession) {
   int nextLessionId = getNextLessionId();
   Debug.Log("[download] startdownnextLession");
   Debug.Log("[download] nextLessionId:" + nextLessionId);
   if (nextLessionId != -1) {
    StartCoroutine(DownloadNgamFromLessionId(nextLessionId));
   }
  }
  // Stays hidden while games are loading. CreateListPartGame turns it back on once the step list
  // is built.
  buttonPause.gameObject.SetActive(false);

  if (AppConfig.GetInstance().mAllowNextGame) {
   mCheatNextBtn.SetActive(true);
  }
  else {
   mCheatNextBtn.SetActive(false);
  }
 }
 /// <summary>
 /// True only when the list is non-empty and its last entry has partId. For example, parts [11, 12,
 /// 13] with partId 13 give true, and with 12 give false.
 /// </summary>
 bool checkIsLastPart(int partId) {
  List<PartResourcesStatus> parts = LessonAndPartIdentity.partIdentity;
  if (parts.Count > 0 && parts[parts.Count - 1].partIdentity == partId) {
   return true;
  }
  return false;
 }
 /// <summary>
 /// Finds the unit whose info.id equals HomeManager.idUnit, then returns the id of the lesson right
 /// after HomeManager.idLesson. For example, lessons [5, 7, 9] with idLesson 7 give 9. The result
 /// is -1 when the unit or lesson is not found or the lesson is the unit's last.
 /// </summary>
 int getNextLessionId() {
  int result = -1;
  Unit unit = null;
  for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++) {
   if (APIRequest.instance.dataUnit.data[i].info.id == HomeManager.idUnit) {
    unit = APIRequest.instance.dataUnit.data[i];
    break;
   }
  }
  if (unit != null) {
   for (int i = 0; i < unit.lessons.Count; i++) {
    if (unit.lessons[i].id == HomeManager.idLesson) {
     if (i < unit.lessons.Count - 1) {
      result = unit.lessons[i + 1].id;
      return result;
     }
    }
   }
  }
  return result;
 }
 /// <summary>
 /// Logs the requested parts, then starts downloadNgamGameByPartId without awaiting it. The
 /// coroutine therefore finishes one frame later while the downloads keep running on their own.
 /// </summary>
 public IEnumerator DownloadNgam(int idLession, List<int> lstIdPart, bool downForCurrentLevel) {
  Debug.Log("[download] start1DownloadNgam:" + idLession);
  try {
   Debug.Log("[download] start1:" + lstIdPart);
   foreach (int idPart in lstIdPart) {
    Debug.Log("[download] start1DownloadNgam:" + "idLession: " + idLession + "ipPart:" + idPart);
   }
  } catch (Exception) {
  }
  
  downloadNgamGameByPartId(idLession, lstIdPart, downForCurrentLevel).Forget();
  yield return null;
 }
 /// <summary>
 /// Asks the server for the next lesson's part list. The download itself starts only in
 /// callbackDownloadNext, once the request reports back.
 /// </summary>
 public IEnumerator DownloadNgamFromLessionId(int lessionId) {
  Debug.Log("[download] start2DownloadNgam:"+ "DownloadNgamFromLessionId: " + lessionId);
  CallApiListPartNextLession(lessionId, callbackDownloadNext);
  yield return null;
 }
 public void CallApiListPartNextLession(int idLesson, Action<int, bool> callback) {
  var deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;

  // The stored user id defaults to -1 when none is saved. The subscription flag defaults to "0".
  // Gender is read from the first entry of userInfo.users, so that list must not be empty.
  string userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1).ToString();
  Debug.Log("[download] idLesson:" + idLesson);
  StartCoroutine(APIRequest.instance.ApiGetListPartNgam(idLesson, APIRequest.instance.userInfo.users[0].gender.ToString(),
                    PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(), deviceUniqueIdentifier, userId, callback));
 }

 void callbackDownloadNext(int idLesson, bool success) {
  // Runs after ApiGetListPartNgam has filled LessonAndPartIdentity.partIdentityNgam. Only the
  // first part of the next lesson is prefetched, with downForCurrentLevel false so the mapper
  // knows it belongs to the next lesson.
  if (success && LessonAndPartIdentity.partIdentityNgam.Count > 0) {
   int firstpart = LessonAndPartIdentity.partIdentityNgam[0].partIdentity;
   Debug.Log("[download] firstpartnext:" + firstpart);
   List<int> lstIdPart = new List<int>();
   lstIdPart.Add(firstpart);
   Debug.Log("[download] DownloadNgam Nextpart:" + "idLesson" + idLesson + ", firstpart" + firstpart);
   bool downForCurrentLevel = false;
   StartCoroutine(DownloadNgam(idLesson, lstIdPart, downForCurrentLevel));
  }
 }

 /// <summary>
 /// Error handler registered on every DataGameMapper this class creates. It sends analytics and a
 /// server log, and sets the session error flag.
 /// </summary>
 public void OnDownloadError(string content, int code, string errorString) {
  Debug.Log("Dev log: OnDownloadError---  " + content + " --- " + errorString);
  UsingFirebaseAnalytic.instance.DowloadFileError(content, code, errorString);
  mIsDownloadSesionHasError = true;
  StartCoroutine(APIRequest.instance.ApiSaveLogDownloadError(HomeManager.userId, HomeManager.deviceId, content, errorString));
 }

 private void Update() {
  mDownloadTime += Time.deltaTime;
  if (Input.GetKeyDown(KeyCode.Escape)) {
   // When the live class panel is hidden and the native-build flag is off, Escape toggles the quit
   // panel. Otherwise the back action is handed to LiveClassController.
   if (!PanelLiveClass.activeSelf && !HomeManager.instance.isBuildAndroidNative_IOS) {
    CheckAndCreatePanelQuit((res) => {
     OnApplicationPause(res);
    });
   }
   else {
    PanelLiveClass.GetComponent<LiveClassController>().OnClickBackLiveClass();
   }
  }
 }

 /// <summary>
 /// Loads the bundle at the path, instantiates its "MiniGame" prefab under parent as an inactive
 /// object and leaves it in mGamePlaceholder for the caller. Unload(false) frees the bundle but
 /// keeps the instance. When loading fails, mGamePlaceholder is not touched, which is why the
 /// caller clears it after each use.
 /// </summary>
 public IEnumerator LoadMiniGame(string bundleDatapath, Transform parent) {     
  var assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
  yield return assetBundleRequest;

  var myLoadedAssetBundle = assetBundleRequest.assetBundle;
  if (myLoadedAssetBundle == null) {
   Debug.Log("Failed to load AssetBundle!");
   yield break;
  }

  var assetLoadRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("MiniGame");
  
  yield return assetLoadRequest;
  var gamePrefab = assetLoadRequest.asset as GameObject;
  if (gamePrefab != null) {
   mGamePlaceholder = Instantiate(gamePrefab, parent.transform);
   mGamePlaceholder.gameObject.name = "MiniGame";
   mGamePlaceholder.gameObject.SetActive(false);
   myLoadedAssetBundle.Unload(false);
  }
 }

 /// <summary>
 /// Output slot shared between the loaders and CreateListPartGame. A loader writes the new instance
 /// here, and the caller reads it and then clears it.
 /// </summary>
 protected GameObject mGamePlaceholder;
 public GameObject mExtraPlaceholder;
 /// <summary>
 /// Handles only the racing and tracing platforms; any other value does nothing. The bundle is
 /// handed to the game's manager and not unloaded here. Racing is placed under mExtraPlaceholder
 /// instead of parent, and its end goes to OnExtraGameDone rather than NextStep.
 /// </summary>
 protected IEnumerator LoadExtraGame(eGamePlatform platformID, int gameID, string bundleData, Transform parent) {
  switch (platformID) {
   case eGamePlatform.G_PLATFORM_EXTRA_RACING: {

     var assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleData);
     yield return assetBundleRequest;

     var myLoadedAssetBundle = assetBundleRequest.assetBundle;
     if (myLoadedAssetBundle == null) {
      Debug.Log("Failed to load AssetBundle!");
      yield break;
     }

     var assetLoadRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("GameExtra");
     yield return assetLoadRequest;
     var gamePrefab = assetLoadRequest.asset as GameObject;

     if (gamePrefab != null) {
      mGamePlaceholder = Instantiate(gamePrefab, mExtraPlaceholder.transform);
      mGamePlaceholder.GetComponent<RacingGame.GameManager>().SetBundleData(myLoadedAssetBundle);
      mGamePlaceholder.GetComponent<RacingGame.GameManager>().SetGameID(gameID);
      mGamePlaceholder.GetComponent<RacingGame.GameManager>().RegisterEndgame(OnExtraGameDone);
      mGamePlaceholder.GetComponent<RacingGame.GameManager>().RegisterUpPointHandler(SetGamePointObject);
      mGamePlaceholder.GetComponent<RacingGame.GameManager>().RegisterUpFinalPointHandler(SetFinalGameScore);
      mGamePlaceholder.gameObject.name = "GameExtra";
     }
    }
    break;
   case eGamePlatform.G_PLATFORM_EXTRA_TRACING: {
     var assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleData);
     yield return assetBundleRequest;

     var myLoadedAssetBundle = assetBundleRequest.assetBundle;
     if (myLoadedAssetBundle == null) {
      Debug.Log("Failed to load AssetBundle!");
      yield break;
     }

     var assetLoadRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>("TracingGame");
     yield return assetLoadRequest;
     var gamePrefab = assetLoadRequest.asset as GameObject;

     if (gamePrefab != null) {
      // Unlike racing, tracing goes under the given parent and ends through NextStep. This lets
      // CreateListPartGame put it in listGame like a normal step.
      mGamePlaceholder = Instantiate(gamePrefab, parent.transform);
      mGamePlaceholder.GetComponent<TracingGame.GameManager>().SetBundleData(myLoadedAssetBundle);
      mGamePlaceholder.GetComponent<TracingGame.GameManager>().SetGameID(gameID);
      mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterEndgame(NextStep);
      mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterUpPointHandler(SetGamePointObject);
      mGamePlaceholder.GetComponent<TracingGame.GameManager>().RegisterUpFinalPointHandler(SetFinalGameScore);
      mGamePlaceholder.gameObject.name = "GameExtraTracing";
     }
    }
    break;
  }
 }

 IEnumerator LoadAsynExtraGame(AssetBundle bundle) {
  var op = bundle.LoadAssetAsync("myObject", typeof(GameObject));

  yield return op;
 }

 /// <summary>
 /// Exactly the two platforms that LoadExtraGame knows how to build.
 /// </summary>
 protected bool IsExtraGame(eGamePlatform platform) {
  return platform == eGamePlatform.G_PLATFORM_EXTRA_RACING ||
                platform == eGamePlatform.G_PLATFORM_EXTRA_TRACING;
 }

 /// <summary>
 /// Loads synchronously. It returns null for any other platform or on a load failure, and the
 /// caller adds only a loaded game to listGame.
 /// </summary>
 protected GameObject LoadStoryLvl3Game(eGamePlatform platformID, int gameID, string bundleData, Transform parent) {
  if (platformID != eGamePlatform.G_PLATFORM_STORY_LVL3) {
   return null;
  }

  // This is a blocking load, unlike the async loaders above. The bundle stays loaded because
  // StoryCtrl receives it through AssignBundle.
  var assetbundle = AssetBundle.LoadFromFile(bundleData);
  if (assetbundle == null) {
   Debug.Log("Failed to load AssetBundle!");
   return null;
  }

  var gamePrefab = assetbundle.LoadAsset<GameObject>("StoryGameCtrl");

  if (gamePrefab != null) {
   GameObject go = Instantiate(gamePrefab, parent);
   // Kept inactive until NextStep, or the first-game activation in CreateListPartGame, reaches its
   // index.
   go.SetActive(false);

   go.GetComponent<StoryGame.StoryCtrl>().AssignBundle(assetbundle);
   go.GetComponent<StoryGame.StoryCtrl>().SetGameID(gameID);
   go.GetComponent<StoryGame.StoryCtrl>().RegisterEndgame(NextStep);
   go.GetComponent<StoryGame.StoryCtrl>().RegisterUpPointHandler(SetGamePointObject);
   go.GetComponent<StoryGame.StoryCtrl>().RegisterUpFinalPointHandler(SetFinalGameScore);
   go.GetComponent<StoryGame.StoryCtrl>().customSpeechRecognizer = customSpeechRecognizer;
   go.gameObject.name = "StoryGameCtrl";

   return go;
  }
  return null;
 }

 public IEnumerator CreateListPartGame() {
  // Runs first so that every step id has an entry in upPoint.steps before any game can report a
  // score.
  PrepareUpPointObj();
  yield return new WaitForSeconds(0.2f);
  _isLiveClass = LessonAndPartIdentity.partIdentity.Find(a => a.partIdentity == HomeManager.idPart).isLiveClass;
  // chỗ này đang load từng game của part
  PartResourcesStatus partInfo = LessonAndPartIdentity.partIdentity.Find(x => x.partIdentity == HomeManager.idPart);

  for (int index = 0; index < partInfo.listStepsId.Count; index++) {
   // The platform id is the integer before the first '.' of platform_code. For example, "12.3"
   // gives 12. It throws if the text there is not an integer.
   int platformGameId = int.Parse(APIRequest.instance.dicData[partInfo.listStepsId[index].ToString()].platform_code.Split('.')[0]);
   string bundlePathData = GameDataPool.resources[partInfo.listStepsId[index].ToString()].mBundleDataPath;
   // A non-empty bundle path means the step is built from a downloaded asset bundle. A null or
   // empty path falls through to the built-in prefabs.
   if (bundlePathData != null && !bundlePathData.Equals("")) {
    if (IsExtraGame((eGamePlatform)platformGameId)) {
     yield return StartCoroutine(LoadExtraGame((eGamePlatform)platformGameId, partInfo.listStepsId[index],
                                                                                    bundlePathData, gameRoot));
     // Racing never enters listGame. Its scene replaces the default camera and canvas, which
     // OnPartEnded switches back on.
     if (platformGameId == (int)eGamePlatform.G_PLATFORM_EXTRA_RACING) {
      mDefaultCamera.SetActive(false);
      mDefaultCanvas.SetActive(false);
     }
     else if (mGamePlaceholder) {
      listGame.Add(mGamePlaceholder);
      mGamePlaceholder.SetActive(false);
      mGamePlaceholder = null;
     }
    }
    else if (platformGameId == (int)eGamePlatform.G_PLATFORM_STORY_LVL3) {
     GameObject go = LoadStoryLvl3Game((eGamePlatform)platformGameId, partInfo.listStepsId[index], bundlePathData, gameRoot);
     if (go != null) {
      listGame.Add(go);
     }
    }
    else {
     Debug.Log("DevLog - minigame Data: " + bundlePathData);
     yield return StartCoroutine(LoadMiniGame(bundlePathData, gameRoot));
     if (mGamePlaceholder != null) {
      MiniGameFrameWork.EduMiniGame miniGame = mGamePlaceholder.GetComponent<MiniGameFrameWork.EduMiniGame>();
      if (miniGame != null) {
       miniGame.SetGameId(partInfo.listStepsId[index]);
       // In a live class the end callback is left unset, so the minigame does not advance steps by
       // itself.
       if (!_isLiveClass) {
        miniGame.RegisterEndgame(NextStep);
       }
       miniGame.RegisterUpPointHandler(SetGamePointObject);
       miniGame.RegisterUpFinalPointHandler(SetFinalGameScore);
       if (miniGame.mIsSupportIspeak) {
        miniGame.mIspeakHandler.SetSpeechPlugin(customSpeechRecognizer);
       }
       // Only objects that carry EduMiniGame are added. The slot is cleared in every case so the
       // next step cannot reuse this instance.
       listGame.Add(mGamePlaceholder);
      }
      mGamePlaceholder = null;
     }
    }
   }
   else {
    GameObject go = null;
    if (platformGameId == (int)eGamePlatform.G_PLATFORM_NUMBER_DRAG_N_DROP) {
     //Nếu mà platformGameId bằng 6 thì cho tải game mới
     go = Instantiate(Resources.Load<GameObject>("GameVietChuNew_Resource"), gameRoot);
    }
    else {
     //Nếu không phải 6 thì vẫn giữ game cũ
     go = Instantiate(GameType[platformGameId], gameRoot);
    }

    switch (platformGameId) {
     case (int)eGamePlatform.G_PLATFORM_PART_RATING: {
       go.GetComponent<Game_1_Demo.BindingDatasGame1>().gameID = partInfo.listStepsId[index]; break;
      }
     case (int)eGamePlatform.G_PLATFORM_SPEECH: {
       go.GetComponent<Game_2.BindingDatasGame2>().gameID = partInfo.listStepsId[index]; break;
      }
     case (int)eGamePlatform.G_PLATFORM_FREE: {
       go.GetComponent<Game_4.BindingDatasGame4>().gameID = partInfo.listStepsId[index]; break;
      }
     case (int)eGamePlatform.G_PLATFORM_DRAG_N_DROP: {
       go.GetComponent<GameKeoThaController>().gameId = partInfo.listStepsId[index]; break;
      }
     case (int)eGamePlatform.G_PLATFORM_ISPEAK: {
       if (LeanLocalization.CurrentLanguage.Equals("Vietnamese")) {
        // In Vietnamese, the guide is shown on the first three iSpeak loads. The counter goes 0,
        // 1, 2 to 1, 2, 3 while the guide shows, and at 3 it stops showing.
        if (PlayerPrefs.GetInt("isShowGuidingISpeak", 0) < 3) {
         int dem = PlayerPrefs.GetInt("isShowGuidingISpeak", 0);
         PlayerPrefs.SetInt("isShowGuidingISpeak", dem + 1);
         go.GetComponent<GameISpeakManager>().isShowGuide = true;
        }
        go.GetComponentInChildren<GameSpeechController>(true).gameId = partInfo.listStepsId[index];
        go.GetComponentInChildren<GameSpeechController>(true).ISpeakLoai1 = true;
       }
       else {
        go.GetComponentInChildren<GameSpeechController>(true).gameId = partInfo.listStepsId[index];
        go.GetComponentInChildren<GameSpeechController>(true).ISpeakLoai1 = true;
       }
       break;
      }
     case (int)eGamePlatform.G_PLATFORM_ISPEAK_LOAI2: {
       go.GetComponentInChildren<GameSpeechController>(true).gameId = partInfo.listStepsId[index];
       go.GetComponentInChildren<GameSpeechController>(true).ISpeakLoai1 = false;
       break;
      }
     case (int)eGamePlatform.G_PLATFORM_VIDEO: {
       go.GetComponent<VideoGame>().gameId = partInfo.listStepsId[index];
       go.GetComponent<VideoGame>().typeVideo = 1;
       string _StatusVideo = "videoCanSkip";
       // With the value set just above, typeVideo ends as 0 only for the "L1U01B01P01" part code
       // and stays 1 for every other part.
       if (_StatusVideo != "default") {
        if (HomeManager.instance.part_Code.Equals("L1U01B01P01")) {
         go.GetComponent<VideoGame>().typeVideo = 0;
        }
       }
       break;
      }
     case (int)eGamePlatform.G_PLATFORM_NUMBER_DRAG_N_DROP: {
       go.GetComponent<NumberController>().gameId = partInfo.listStepsId[index]; break;
      }
     case (int)eGamePlatform.G_PLATFORM_TRACING: {
       go.GetComponent<Game2NewController>().gameId = partInfo.listStepsId[index]; break;
      }
     case (int)eGamePlatform.G_PLATFORM_SELECT: {
       go.GetComponent<BindingDatasGame12>().gameID = partInfo.listStepsId[index]; break;
      }
     case (int)eGamePlatform.G_PLATFORM_FLASH_CARD: {
       go.GetComponent<GameFlashCardManager>().gameID = partInfo.listStepsId[index]; break;
      }
     case (int)eGamePlatform.G_PLATFORM_DISCOVERY: {
       go.GetComponent<GameThuyetTrinhManager>().gameID = partInfo.listStepsId[index]; break;
      }
     case (int)eGamePlatform.G_PLATFORM_STORY: {
       go.GetComponent<VideoGame>().gameId = partInfo.listStepsId[index];
       go.GetComponent<VideoGame>().typeVideo = 2;
       break;
      }
     default: break;
    }
    listGame.Add(go);
   }
  }
  // Frees the shared video render texture's contents after all steps are built and before the
  // loading panel is dismissed.
  videoTexture.DiscardContents();
  videoTexture.Release();
  loadingPanelController.OnListGameLoadingDone();
  yield return new WaitForSeconds(0.49f);
  // Outside a live class the first game is shown at once and its intro started. The loading panel
  // is destroyed, HomeManager.idStep is set to the first step id, and step timing starts. That
  // indexes listStepsId[0], so the step list must not be empty.
  if (!_isLiveClass) {
   if (listGame.Count > 0) {
    listGame[0].SetActive(true);
    MiniGameFrameWork.EduMiniGame eduMiniGame = listGame[0].GetComponent<MiniGameFrameWork.EduMiniGame>();
    if (eduMiniGame) {
     eduMiniGame.StartIntro();
    }
   }
   loadingPanelController.panelLoading.gameObject.SetActive(false);
   Destroy(loadingPanelController.panelLoading.gameObject);
   Destroy(loadingPanelController);
   PopupManager.HideAll();
   AgeCalculator.end = DateTime.Now;
   Debug.Log("Total times load a game part: " + AgeCalculator.end.Subtract(AgeCalculator.begin).TotalSeconds);
   HomeManager.idStep = partInfo.listStepsId[0];
   HomeManager.instance.timeStartStep = System.DateTime.Now;
   loadingPanelController = null;
  }
  else {
   // In a live class no game is activated here. The live class panel is shown and takes over.
   PanelLiveClass.SetActive(true);
   loadingPanelController.panelLoading.gameObject.SetActive(false);
   Destroy(loadingPanelController.panelLoading.gameObject);
   Destroy(loadingPanelController);
   loadingPanelController = null;
  }
  buttonPause.gameObject.SetActive(true);
  // Sent only for parts that had to be downloaded in this session.
  if (mIsNewDownloadPart && !_isLiveClass) {
   Dictionary<string, string> eventContent = new Dictionary<string, string>();
   eventContent["PartId"] = HomeManager.idPart.ToString();
   UsingFirebaseAnalytic.instance.TriggerEvents("part_LoadDone_New_Downloaded", eventContent);
  }
 }

 #region PREPARE PART SCORE OBJECT
 /// <summary>
 /// Replaces upPoint with a fresh object, with one StepInfo per step id. Video steps start at 100
 /// points. A repeated step id keeps a single entry, and its round results are reset to an empty
 /// dictionary.
 /// </summary>
 void PrepareUpPointObj() {
  APIRequest.instance.upPoint = new UpPoint();
  APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();

  PartResourcesStatus partInfo = LessonAndPartIdentity.partIdentity.Find(x => x.partIdentity == HomeManager.idPart);
  for (int index = 0; index < partInfo.listStepsId.Count; index++) {
   StepInfo newStep = new StepInfo();
   //Neu la Game Video. set diem luon la 100. -.-
   if (int.Parse(APIRequest.instance.dicData[partInfo.listStepsId[index].ToString()].platform_code.Split('.')[0]) == (int)eGamePlatform.G_PLATFORM_VIDEO) {
    newStep.point = 100;
   }
   if (!APIRequest.instance.upPoint.steps.ContainsKey(partInfo.listStepsId[index].ToString())) {
    APIRequest.instance.upPoint.steps.Add(partInfo.listStepsId[index].ToString(), newStep);
   }
   APIRequest.instance.upPoint.steps[partInfo.listStepsId[index].ToString()].result = new Dictionary<string, InfoPerRound>();
  }
 }

 /// <summary>
 /// Ignored in a live class. Otherwise it inserts or overwrites the round keyed by turn. For
 /// example, turn 2 reported twice keeps only the second content and score. gameId must be a step
 /// id that PrepareUpPointObj registered, or the lookup throws.
 /// </summary>
 public void SetGamePointObject(int gameId, int turn, string turnContent, int score) {
  if (_isLiveClass) return;

  if (APIRequest.instance.upPoint.steps[gameId.ToString()].result.ContainsKey(turn.ToString())) {
   APIRequest.instance.upPoint.steps[gameId.ToString()].result[turn.ToString()] = CreateInfoPerRound(turnContent, score);
  }
  else {
   APIRequest.instance.upPoint.steps[gameId.ToString()].result.Add(turn.ToString(), CreateInfoPerRound(turnContent, score));
  }
 }

 /// <summary>
 /// A live class keeps the score in LiveClassController's static field instead of upPoint. The log
 /// prints that static field in both cases.
 /// </summary>
 public void SetFinalGameScore(int gameId, int finalScore) {
  if (_isLiveClass) {
   LiveClassController.scroreLiveClass = finalScore;
  }
  else {
   APIRequest.instance.upPoint.steps[gameId.ToString()].point = finalScore;
  }
  Debug.Log(string.Format("Score: {0}", LiveClassController.scroreLiveClass));
 }

 InfoPerRound CreateInfoPerRound(string contentString, int point) {
  return new InfoPerRound() {
   content = contentString,
   point = point
  };
 }
 #endregion

 /// <summary>
 /// Looks up the part after the current one in partIdentity. If the server returns its game list,
 /// it starts a mapper download for it without awaiting.
 /// </summary>
 public async UniTaskVoid Example() {
  if (LessonAndPartIdentity.partIdentity.Count > 1) {
   int currentIndex = LessonAndPartIdentity.partIdentity.FindIndex(x => x.partIdentity == HomeManager.idPart);
   if (currentIndex < (LessonAndPartIdentity.partIdentity.Count - 1)) {
    int nextPartId = LessonAndPartIdentity.partIdentity[currentIndex + 1].partIdentity;
    bool statusGetData = await APIRequest.instance.TaskGetListGame(nextPartId, APIRequest.instance.userInfo.users[0].gender.ToString(),
               PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(),
               HomeManager.deviceId, HomeManager.userId);
    if (statusGetData) {
     DataGameMapper mapper = new DataGameMapper();
     mapper.StartNewData(nextPartId).Forget();
    }
   }
  }
 }

 /// <summary>
 /// Game lists are fetched one part at a time, in order. Each successful fetch starts a mapper
 /// download that is not awaited, so downloads of earlier parts overlap with later list requests. A
 /// failed fetch skips that part only.
 /// </summary>
 public async UniTaskVoid downloadNgamGameByPartId(int idLession, List<int> lstIdPart, bool downForCurrentLevel) {
  foreach (int idPart in lstIdPart) {
   Debug.Log("[download] start2:" + idPart);
   bool listFetched = await APIRequest.instance.TaskGetListGameNgam(idPart, APIRequest.instance.userInfo.users[0].gender.ToString(),
             PlayerPrefs.GetString("Sub_UnSub", "0"), Application.platform.ToString(),
               HomeManager.deviceId, HomeManager.userId);
   Debug.Log("[download] result234:" + listFetched + ", idLession: " + idLession + ", partid : " + idPart);
   if (listFetched) {
    DataGameMapper mapper = new DataGameMapper();
    mapper.RegisterDownloadError(OnDownloadError);
    mapper.StartNewDataNgam(idLession,idPart, downForCurrentLevel).Forget();
   }

  }
 }

 public void ClearOutRenderTexture(RenderTexture renderTexture) {
  // Makes the texture the active render target, clears its color and depth to transparent, and
  // then restores the previous target.
  RenderTexture previousActive = RenderTexture.active;
  RenderTexture.active = renderTexture;
  GL.Clear(true, true, Color.clear);
  RenderTexture.active = previousActive;
 }

 /// <param name="idGame">Id game</param>
 public void NextStep(int idGame) {
  // Without a HomeManager, this component must be a CategoryDetailController. It hides gameRoot's
  // first child and hands the end of the game to OnGameEnded.
  if (HomeManager.instance == null) {
   gameRoot.GetChild(0).gameObject.SetActive(false);
   SoundManager.instance.StopfxSource();

   CategoryDetailController categoryDetailController = this as CategoryDetailController;
   StartCoroutine(categoryDetailController.OnGameEnded());
   return;
  }
  if (HomeManager.instance.part_Code == "L1U01B01P01") {
   Debug.Log("HOC XONG STEP" + idGame);
   StartCoroutine(APIRequest.instance.ApiSaveLogReport(HomeManager.userId, HomeManager.deviceId, HomeManager.idLesson.ToString(), HomeManager.idPart.ToString(), idGame.ToString(), "9"));
  }
  // Shows listGame[serialStep] and hides all the others. For example, with three games, going from
  // 1 to 2 shows index 2 and hides 0 and 1. Once serialStep reaches the list count, the loop ends
  // the part through OnPartEnded, and HomeManager.idStep is not updated.
  serialStep++;
  for (int i = 0; i < listGame.Count; i++) {
   if (serialStep < listGame.Count) {
    if (i == serialStep) {
     listGame[i].SetActive(true);

     MiniGameFrameWork.EduMiniGame eduMiniGame = listGame[i].GetComponent<MiniGameFrameWork.EduMiniGame>();
     if (eduMiniGame) {
      eduMiniGame.StartIntro();
     }
     // Video steps hide the pause button, and every other step shows it.
     if (listGame[i].tag == "Video") {
      buttonPause.gameObject.SetActive(false);
     }
     else {
      buttonPause.gameObject.SetActive(true);
     }
    }
    else {
     Debug.Log("CALLED");
     listGame[i].SetActive(false);
    }
   }
   else {
    listGame[i].SetActive(false);
    OnPartEnded();
    return;
   }
  }
  HomeManager.idStep = idGame;
  HomeManager.instance.timeStartStep = System.DateTime.Now;
 }
 /// <summary>
 /// Restores the default camera and canvas, which racing turns off, and sets HomeManager's
 /// _StartUpPoint flag.
 /// </summary>
 public void OnPartEnded() {
  mDefaultCamera.SetActive(true);
  mDefaultCanvas.SetActive(true);
  HomeManager.instance._StartUpPoint = true;
 }

 /// <summary>
 /// End callback of the racing extra game. It follows the same no-HomeManager handoff as NextStep
 /// but hides the first child of mExtraPlaceholder, since racing is placed there.
 /// </summary>
 public void OnExtraGameDone(int gameid) {
  if (HomeManager.instance == null) {
   mExtraPlaceholder.transform.GetChild(0).gameObject.SetActive(false);
   SoundManager.instance.StopfxSource();

   CategoryDetailController categoryDetailController = this as CategoryDetailController;
   StartCoroutine(categoryDetailController.OnGameEnded());
   return;
  }
  OnPartEnded();
 }

 public void OnClickQuitGame()//is called by next/back button in warning panel
 {
  HomeManager.instance.PanelHome.SetActive(true);
  SceneManager.UnloadSceneAsync("Game");
 }

 /// <summary>
 /// Unity also calls this on app pause and resume, and the quit panel calls it directly. Pausing
 /// stops the tagged video's first child player, sets timeScale to 0, pauses audio and forwards the
 /// pause to the current step's EduMiniGame or StoryCtrl.
 /// </summary>
 protected void OnApplicationPause(bool pause) {
  if (pause) {
   var video = GameObject.FindGameObjectWithTag("Video");
   if (video != null && video.activeSelf) {
    video.transform.GetChild(0).GetComponent<VideoPlayer>().Pause();
   }
   Time.timeScale = 0;
   SoundManager.instance.PauseFxAndMusic();
   if(HomeManager.idUnit == 48) {
    StartCoroutine(APIRequest.instance.ApiSaveLogReport(HomeManager.userId, HomeManager.deviceId, HomeManager.idLesson.ToString(), HomeManager.idPart.ToString(), HomeManager.idStep.ToString(), "15"));
   }
    
   Debug.Log("PAUSE");
   if (serialStep < listGame.Count) {
    MiniGameFrameWork.EduMiniGame eduMiniGame = listGame[serialStep].GetComponent<MiniGameFrameWork.EduMiniGame>();
    if (eduMiniGame) {
     eduMiniGame.OnPauseGame();
    }
    StoryGame.StoryCtrl storyCtrl = listGame[serialStep].GetComponent<StoryGame.StoryCtrl>();
    if (storyCtrl) {
     storyCtrl.OnPauseGame();
    }
   }
  }
  else {
   // A resume takes effect only when no active "PanelQuit" object exists. If the app returns to
   // the foreground while the quit panel is open, everything stays paused.
   if (CheckPanelQuitExist()) {
    var video = GameObject.FindGameObjectWithTag("Video");
    if (video != null && video.activeSelf) {
     video.transform.GetChild(0).GetComponent<VideoPlayer>().Play();
    }
    SoundManager.instance.PlayFxAndMusic();
    Time.timeScale = 1;
    OnStepResume();
   }
   else {
    var video = GameObject.FindGameObjectWithTag("Video");
    if (video != null && video.activeSelf) {
     video.transform.GetChild(0).GetComponent<VideoPlayer>().Pause();
    }
    Time.timeScale = 0;
    SoundManager.instance.PauseFxAndMusic();
   }
  }
 }

 /// <summary>
 /// Forwards the resume to the current step's EduMiniGame or StoryCtrl, if it has one. Nothing
 /// happens once serialStep is past the end of the list.
 /// </summary>
 public void OnStepResume() {
  if (serialStep < listGame.Count) {
   MiniGameFrameWork.EduMiniGame eduMiniGame = listGame[serialStep].GetComponent<MiniGameFrameWork.EduMiniGame>();
   if (eduMiniGame) {
    eduMiniGame.OnResumeGame();
   }
   StoryGame.StoryCtrl storyCtrl = listGame[serialStep].GetComponent<StoryGame.StoryCtrl>();
   if (storyCtrl) {
    storyCtrl.OnResumeGame();
   }
  }
 }

 /// <summary>
 /// Does nothing while the PartRating scene is loaded. With no panel open and no iSpeak guide
 /// visible, it pauses through action(true) and creates the panel under canvas_2 with its own
 /// sorting. With a panel open, it closes the panel and resumes.
 /// </summary>
 protected void CheckAndCreatePanelQuit(Action<bool> action) {
  if (!SceneManager.GetSceneByName("PartRating").isLoaded) {
   GameObject panel = GameObject.FindGameObjectWithTag("PanelQuit");
   if (panel == null) {
    if (!CheckGuideGameISpeakAvailable()) {
     action(true);
     panel = Instantiate(panelQuitPrefab, canvas_2);
     panel.GetComponent<Canvas>().overrideSorting = true;
    }
   }
   else {
    // Hidden first: Destroy takes effect at the end of the frame, and the resume callback resumes
    // only when no active panel is found.
    panel.SetActive(false);
    action(false);
    Destroy(panel);
   }
  }
 }

 /// <summary>
 /// True when the current step has an iSpeak guide active in the hierarchy. The quit panel is not
 /// opened over it.
 /// </summary>
 private bool CheckGuideGameISpeakAvailable() {
  if (listGame != null && serialStep < listGame.Count) {
   var gameIspeak = listGame[serialStep].GetComponent<GameISpeakManager>();
   if (gameIspeak && gameIspeak.guide && gameIspeak.guide.activeInHierarchy) {
    return true;
   }
  }
  return false;
 }

 /// <summary>
 /// True when no active object is tagged "PanelQuit", meaning no quit panel is open.
 /// </summary>
 private bool CheckPanelQuitExist() {
  if (GameObject.FindGameObjectWithTag("PanelQuit") == null) {
   return true;
  }
  return false;
 }

 /// <summary>
 /// The same static DataGameMapper call is made on app quit and in OnDestroy, so both exit paths
 /// reach it.
 /// </summary>
 void OnApplicationQuit() {
  DataGameMapper.UseCancellationTokenSource();
 }

 void OnDestroy() {
  DataGameMapper.UseCancellationTokenSource();
 }
 public void OnUserQuitPart() {
  if (_isLiveClass) return;

  if (!_startInstantiateGames) {
   var segment = "";
   // Buckets mDownloadTime by its upper bound. For example, 25 seconds gives "10-30", and exactly
   // 90 gives "90+".
   if (mDownloadTime < 10) {
    segment = "-10";
   }
   else if (mDownloadTime < 30) {
    segment = "10-30";
   }
   else if (mDownloadTime < 90) {
    segment = "30-90";
   }
   else {
    segment = "90+";
   }
   Dictionary<string, string> eventContent = new Dictionary<string, string>();
   eventContent["PartId"] = HomeManager.idPart.ToString();
   eventContent["DownloadTime"] = segment;
   UsingFirebaseAnalytic.instance.TriggerEvents("CancelDownloadPart", eventContent);
  }
 }
 public void OnDownloadReachTimeout(float downloadTime, bool isPlayerQuit) {
  if (_isLiveClass) return;

  // The time is truncated to whole seconds. For example, 45.8 is sent as "45". isPlayerQuit
  // chooses "Quit" or "WaitMore".
  int timeout = (int)downloadTime;
  string userAction = "";
  if (isPlayerQuit) {
   userAction = "Quit";
  }
  else {
   userAction = "WaitMore";
  }
  string errorCheck = mIsDownloadSesionHasError ? "ErrorDetected" : "NoError";
  Dictionary<string, string> eventContent = new Dictionary<string, string>();
  eventContent["PartId"] = HomeManager.idPart.ToString();
  eventContent["UserAction"] = userAction;
  eventContent["DownloadTime"] = timeout.ToString();
  eventContent["ErrorCheck"] = errorCheck;
  UsingFirebaseAnalytic.instance.TriggerEvents("DownloadTimeout", eventContent);
 }

 public void OnDownloadFailLastTry() {
  if (_isLiveClass) return;

  // Reports the last failed download attempt, together with whether OnDownloadError fired in this
  // session.
  string errorCheck = mIsDownloadSesionHasError ? "ErrorDetected" : "NoError";
  Dictionary<string, string> eventContent = new Dictionary<string, string>();
  eventContent["PartId"] = HomeManager.idPart.ToString();
  eventContent["ErrorCheck"] = errorCheck;
  UsingFirebaseAnalytic.instance.TriggerEvents("LastDownloadFail", eventContent);
 }

 public void OnDownloadFail_NoInternet(float downloadTime) {
  if (_isLiveClass) return;

  // The time is truncated the same way as in OnDownloadReachTimeout. Like the other download
  // events, this is skipped for live classes.
  int timeout = (int)downloadTime;
  Dictionary<string, string> eventContent = new Dictionary<string, string>();
  eventContent["PartId"] = HomeManager.idPart.ToString();
  eventContent["DownloadTime"] = timeout.ToString();
  UsingFirebaseAnalytic.instance.TriggerEvents("DownloadFailNoInternet", eventContent);
 }
}
