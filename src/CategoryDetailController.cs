/*
 * Runs one category exercise inside the additively loaded CategoryDetail scene. `Start` hides the
 * PopupRoot canvas, wires the pause and Escape handlers, creates the cancellation source the
 * loader's download uses, and records in `GameDataPool.resources` where the exercise's content
 * lives. When the loader sets `_StartInstantiateGames`, `CreateListPartGame` picks what to
 * instantiate under `gameRoot`, using the number before the first dot of `platform_code` and
 * whether a bundle path was recorded, then removes the loading panel. `OnGameEnded` shows the
 * PartRating scene, starts the point upload and marks the step completed. After a delay it unloads
 * the scene and brings the category canvas back with its refresh flag set.
 */
using MiniGameFrameWork;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CategoryDetailController : StatusManagerWhilePlayingGame
{
    /// <summary>
    /// Backing flag for `_StartInstantiateGames`. It is set back to false immediately after it
    /// triggers, so it never stays true.
    /// </summary>
    private bool _startGameStatus = false;
    private Dictionary<string, bool> keyLoadVideo = new Dictionary<string, bool>();
    /// <summary>
    /// Created lazily by the `CancellationTokenSource` property. The loader passes it to
    /// `Downloader`, and `UseCancellationTokenSource` cancels it.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource = null;
    /// <summary>
    /// The PopupRoot object. It stays hidden while the detail runs and is shown again by
    /// `UnloadCategoryDetail`.
    /// </summary>
    private GameObject _categoryCanvas;

    #region GameObject_properties
    /// <summary>
    /// Works as a one-shot trigger. Assigning true starts `CreateListPartGame` once per assignment,
    /// and reading the property afterwards gives false. Each further assignment of true starts
    /// another run.
    /// </summary>
    public bool _StartInstantiateGames
    {
        get
        {
            return _startGameStatus;
        }
        set
        {
            _startGameStatus = value;
            if (_startGameStatus)
            {
                _startGameStatus = false;
                StartCoroutine(CreateListPartGame());
            }
        }
    }
    #endregion

    void Start()
    {
        // `FindWithTag` only finds active objects, so the reference is taken before hiding the
        // object and kept, because a later lookup would not find it while inactive.
        _categoryCanvas = GameObject.FindWithTag("PopupRoot");

        _categoryCanvas.SetActive(false);
        serialStep = 0;

        buttonPause.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The pause button and the Escape key both route through `CheckAndCreatePanelQuit`.
            CheckAndCreatePanelQuit((res) => OnApplicationPause(res));
        });

        // Tells the loader's `Update` to start tracking the `DataGameMapper` file counters.
        loadingPanelController.isStartGetResourcesGame = true;

        // The pool dictionary must exist before `SetupResources` writes into it.
        CheckConditionForDataPool();
        // Reading the property forces the lazy source to exist, so the download and
        // `UseCancellationTokenSource` have one to work with.
        _ = CancellationTokenSource;
        SetupResources(APIRequest.instance.CategoryExerciseID);

        // Pause stays hidden until `CreateListPartGame` finishes and shows it again.
        buttonPause.gameObject.SetActive(false);

        // The next-game button is shown only when `AppConfig` allows it.
        if (AppConfig.GetInstance().mAllowNextGame)
        {
            mCheatNextBtn.SetActive(true);
        }
        else
        {
            mCheatNextBtn.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CheckAndCreatePanelQuit((res) => OnApplicationPause(res));
        }
    }

    /// <summary>
    /// With a bundle path, three cases are handled: extra games, the level-3 story platform, and
    /// everything else as a mini game. Without a bundle path, a prefab is instantiated by platform
    /// code. Once the content is loaded, the first child under `gameRoot` is activated and the
    /// loading panel is removed.
    /// </summary>
    private IEnumerator CreateListPartGame()
    {
        PrepareUpPointObj();

        var categoryId = APIRequest.instance.CategoryExerciseID;
        // Only the integer part before the first dot of `platform_code` is used. For example,
        // "5.1" gives 5. A value that does not start with an integer makes `int.Parse` throw.
        var platformCode = int.Parse(APIRequest.instance.dicData[categoryId.ToString()].platform_code.Split('.')[0]);

        // `SetupResources` records a bundle path only when `pack_file_window` is non-empty. Video
        // exercises leave it empty and take the prefab branch.
        var bundlePath = GameDataPool.resources[categoryId.ToString()].mBundleDataPath;
        if (!string.IsNullOrEmpty(bundlePath))
        {
            if (IsExtraGame((eGamePlatform)platformCode))
            {
                // Waits for the load to finish before toggling the camera or placeholder.
                yield return StartCoroutine(LoadExtraGame((eGamePlatform)platformCode, categoryId, bundlePath, gameRoot));
                if (platformCode == (int)eGamePlatform.G_PLATFORM_EXTRA_RACING)
                {
                    mDefaultCamera.SetActive(false);
                }
                else
                {
                    mGamePlaceholder.SetActive(false);
                }
            }
            else if (platformCode == (int)eGamePlatform.G_PLATFORM_STORY_LVL3)
            {
                // This load is not waited on; the coroutine goes straight on to the steps below.
                LoadStoryLvl3Game((eGamePlatform)(platformCode), categoryId, bundlePath, gameRoot);
            }
            else
            {
                yield return StartCoroutine(LoadMiniGame(bundlePath, gameRoot));
                var placeholder = mGamePlaceholder;
                if (placeholder != null)
                {
                    // Once loaded, the mini game on the placeholder receives the exercise id and
                    // the end, point and final-score callbacks that lead back into this
                    // controller.
                    var eduMiniGame = placeholder.GetComponent<EduMiniGame>();
                    if (eduMiniGame != null)
                    {
                        eduMiniGame.SetGameId(categoryId);
                        eduMiniGame.RegisterEndgame(NextStep);
                        eduMiniGame.RegisterUpPointHandler(SetGamePointObject);
                        eduMiniGame.RegisterUpFinalPointHandler(SetFinalGameScore);
                    }
                }
            }
        }
        else
        {
            GameObject tempGameType = null;
            if (platformCode == (int)eGamePlatform.G_PLATFORM_NUMBER_DRAG_N_DROP)
            {
                var objPrefab = Resources.Load<GameObject>("GameVietChuNew_Resource");
                tempGameType = Instantiate(objPrefab, gameRoot);
            }
            else
            {
                // `GameType` is indexed directly by platform code, so its order must match the
                // codes.
                tempGameType = Instantiate(GameType[platformCode], gameRoot);
            }
            switch (platformCode)
            {
                case (int)eGamePlatform.G_PLATFORM_VIDEO:
                    tempGameType.GetComponent<VideoGame>().gameId = categoryId;
                    tempGameType.GetComponent<VideoGame>().typeVideo = 1;

                    var typeVideoCanSkip = "videoCanSkip";
                    // The first comparison is between two different literals and is always true,
                    // so `typeVideo` becomes 0 only when `HomeManager.instance.part_Code` equals
                    // the given code.
                    if (!"default".Equals(typeVideoCanSkip) && "L1U01B01P01".Equals(HomeManager.instance.part_Code))
                    {
                        tempGameType.GetComponent<VideoGame>().typeVideo = 0;
                    }
                    break;
                // Any other platform code is instantiated without further setup.
                default:
                    Debug.Log("[Category] Old games're trying to load!");
                    break;
            }

        }

        // Clear GPU video RAM
        videoTexture.DiscardContents();
        videoTexture.Release();

        // For every platform except the racing extra game, `gameRoot` must already have a child
        // here. `GetChild(0)` throws otherwise.
        if (platformCode != (int)eGamePlatform.G_PLATFORM_EXTRA_RACING)
        {
            var firstChild = gameRoot.GetChild(0);
            firstChild.gameObject.SetActive(true);
            var eduMiniGame = firstChild.GetComponent<EduMiniGame>();
            if (eduMiniGame)
            {
                eduMiniGame.StartIntro();
            }
        }


        // Destroying the loading panel and its controller component also stops that component's
        // `Update` from running.
        loadingPanelController.panelLoading.gameObject.SetActive(false);
        Destroy(loadingPanelController.panelLoading.gameObject);
        Destroy(loadingPanelController);
        AgeCalculator.end = DateTime.Now;
        Debug.Log("Total times load a game part: " + AgeCalculator.end.Subtract(AgeCalculator.begin).TotalSeconds);
        buttonPause.gameObject.SetActive(true);
    }

    /// <summary>
    /// Prepare points for up point request
    /// </summary>
    void PrepareUpPointObj()
    {
        // A fresh `UpPoint` replaces the old one on every run, so only the current exercise's step
        // is present. For the same reason the `ContainsKey` check below is always false here.
        APIRequest.instance.upPoint = new UpPoint();
        APIRequest.instance.upPoint.steps = new Dictionary<string, StepInfo>();
        var stepInfo = new StepInfo();
        if (int.Parse(APIRequest.instance.dicData[APIRequest.instance.CategoryExerciseID.ToString()].platform_code.Split('.')[0]) == (int)eGamePlatform.G_PLATFORM_VIDEO)
        {
            // Video exercises start with 100 points. Other platforms keep whatever default
            // `StepInfo` gives.
            stepInfo.point = 100;
        }

        if (!APIRequest.instance.upPoint.steps.ContainsKey(APIRequest.instance.CategoryExerciseID.ToString()))
        {
            APIRequest.instance.upPoint.steps.Add(APIRequest.instance.CategoryExerciseID.ToString(), stepInfo);
        }
        // Per-round results start empty for each run.
        APIRequest.instance.upPoint.steps[APIRequest.instance.CategoryExerciseID.ToString()].result = new Dictionary<string, InfoPerRound>();
    }

    /// <summary>
    /// Runs a fixed sequence: show the rating with 100 points, clear the cache, start the upload
    /// without waiting for it, and after 0.2 s turn off the camera and record the step as
    /// completed. Ten seconds later it unloads PartRating, schedules `TryToFreeResource` 11 s on,
    /// resumes the background music and leaves the detail scene.
    /// </summary>
    public IEnumerator OnGameEnded()
    {
        ShowPartRatingScene(100);
        Caching.ClearCache();

        // Init info
        string profileId = PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString();
        string levelId = PlayerPrefs.GetInt("LevelId", 24).ToString();
        string stepId = APIRequest.instance.CategoryExerciseID.ToString();
        string unitId = PanelCategoryListGameUnitController.unitID.ToString();
        string steps_point = "";
        try
        {
            steps_point = APIRequest.instance.upPoint.steps[stepId].point.ToString();
        }
        catch
        {
            // Used when `upPoint` or its entry for this step is missing, so the upload always
            // sends a point.
            steps_point = "100";
        }
        string token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");

        // debug
        Debug.Log("[Category] Uppointing: ProfileID " + profileId + ", stepid " + stepId + ", point " + steps_point + ", unitid " + unitId + ", levelid " + levelId);

        StartCoroutine(APIRequest.instance.ApiCategoryUpPoint(profileId, stepId, steps_point, unitId, levelId, token, UpPointCallback));

        yield return new WaitForSeconds(0.2f);
        mDefaultCamera.SetActive(false);
        var stepIdCompleted = APIRequest.instance.CategoryExerciseID;
        // The completed list gets each step id at most once. `SetItemStatusInLocal` reads this
        // list to change tile sprites.
        if (!CategoryPointData.idStepCompleted.Exists(x => { return (x == stepIdCompleted); }))
        {
            CategoryPointData.idStepCompleted.Add(stepIdCompleted);
        }

        yield return new WaitForSeconds(10f);

        SceneManager.UnloadSceneAsync("PartRating", UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        Invoke("TryToFreeResource", 11.0f);
        SoundManager.instance.PauseIsPlayMusicBackGround(false);

        UnloadCategoryDetail();
    }

    void TryToFreeResource()
    {
        Resources.UnloadUnusedAssets();
        Caching.ClearCache();
    }

    void ShowPartRatingScene(float point)
    {
        // Thresholds: 30 or less gives 1 star, above 30 and below 80 gives 2, and 80 or more gives
        // 3. `OnGameEnded` passes 100, which gives 3.
        if (point <= 30)
        {
            AnimtionStarRatingPart.NumberStar = 1;
        }
        else if (point > 30 && point < 80)
        {
            AnimtionStarRatingPart.NumberStar = 2;
        }
        else
        {
            AnimtionStarRatingPart.NumberStar = 3;
        }
        SceneManager.LoadScene("PartRating", LoadSceneMode.Additive);

        Debug.Log("[Complete partttttt] : " + LessonAndPartIdentity.partIdentity);

        Debug.Log("[CC1] JSON:" + HomeManager.idPart);
        Debug.Log("[CC1] JSON2:" + Newtonsoft.Json.JsonConvert.SerializeObject(LessonAndPartIdentity.partIdentity));
    }

    private void UpPointCallback(bool result)
    {
        if (result)
        {
            Debug.Log("Point uploading successed.");
        }
        else
        {
            Debug.Log("Point uploading failed.");
        }
    }

    /// <summary>
    /// Recursively deletes the downloaded category folder and ignores any error while doing so. It
    /// then shows the category canvas, sets `_IsUpdateStatusInPanel` so the panel refreshes, and
    /// unloads this scene. The loader also calls it on network loss.
    /// </summary>
    public void UnloadCategoryDetail()
    {
        var folderPath = LocalPathUtils.GetCategoryDetailFolder();
        if (System.IO.Directory.Exists(folderPath))
        {
            try
            {
                System.IO.Directory.Delete(folderPath, true);
            }
            catch (Exception)
            {

            }

        }
        _categoryCanvas.SetActive(true);
        _categoryCanvas.GetComponent<CategoryManager>()._IsUpdateStatusInPanel = true;
        SceneManager.UnloadSceneAsync("CategoryDetail");
    }

    void CheckConditionForDataPool()
    {
        if (GameDataPool.resources == null)
        {
            GameDataPool.resources = new Dictionary<string, ResourceGame>();
        }
    }

    /// <summary>
    /// Each call replaces any existing pool entry for the exercise with an empty one. With a pack
    /// file, the bundle path is the download location without an extension. Otherwise only video
    /// platform codes get a video entry, through `GetDataGameVideo`.
    /// </summary>
    void SetupResources(int exerciseID)
    {
        var keyName = exerciseID.ToString();
        var resourceGame = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>(),
        };
        if (GameDataPool.resources.ContainsKey(keyName))
        {
            GameDataPool.resources[keyName] = resourceGame;
        }
        else
        {
            GameDataPool.resources.Add(keyName, resourceGame);
        }
        var dataGameResources = APIRequest.instance.dicData[keyName];
        if (dataGameResources != null)
        {
            if (!string.IsNullOrEmpty(dataGameResources.pack_file_window))
            {
                string bundlePath = LocalPathUtils.GetCategoryDetailItemData(keyName);
                GameDataPool.resources[keyName].mBundleDataPath = bundlePath;
            }
            else
            {
                var gameType = int.Parse(dataGameResources.platform_code.Split('.')[0]);
                if (gameType == (int)eGamePlatform.G_PLATFORM_VIDEO)
                {
                    GetDataGameVideo(keyName);
                }
                else
                {
                    Debug.Log("[Category] Do something with the old games.");
                }
            }
        }
    }

    /// <summary>
    /// Replaces the pool entry again and, when the exercise has a video, adds one "video" entry
    /// pointing at the local file with `.mp4` added. This matches the name the loader saves to.
    /// </summary>
    private void GetDataGameVideo(string exerciseid)
    {
        var resourceGame = new ResourceGame()
        {
            allSprite = new Dictionary<string, List<Sprite_Details>>(),
            allAudio = new Dictionary<string, List<Audio_Details>>(),
            allVideo = new Dictionary<string, List<Video_Details>>()
        };
        if (GameDataPool.resources.ContainsKey(exerciseid))
        {
            GameDataPool.resources[exerciseid] = resourceGame;
        }
        else
        {
            GameDataPool.resources.Add(exerciseid, resourceGame);
        }
        var dataGameResources = APIRequest.instance.dicData[exerciseid];
        if (!string.IsNullOrEmpty(dataGameResources.video))
        {
            var pathToFile = LocalPathUtils.GetCategoryDetailItemData(exerciseid);
            if (!pathToFile.Contains(".mp4"))
            {
                pathToFile += ".mp4";
            }
            if (!keyLoadVideo.ContainsKey(exerciseid))
            {
                keyLoadVideo.Add(exerciseid, true);
            }
            var video = new List<Video_Details>();
            video.Add(
                new Video_Details()
                {
                    resourceName = "video",
                    url_Video = pathToFile,
                    isDownloadDone = true
                }
            );
            resourceGame.allVideo.Add("video", video);
        }
    }

    /// <summary>
    /// Lazily creates the source on first read and returns the same instance afterwards.
    /// </summary>
    public CancellationTokenSource CancellationTokenSource
    {
        get
        {
            if (_cancellationTokenSource == null)
            {
                _cancellationTokenSource = new CancellationTokenSource();
                return _cancellationTokenSource;
            }
            else
            {
                return _cancellationTokenSource;
            }
        }
    }

    /// <summary>
    /// Cancels and disposes the source the first time. Later calls, such as `OnApplicationQuit`
    /// followed by `OnDestroy`, see `IsCancellationRequested` already true and do nothing.
    /// </summary>
    public void UseCancellationTokenSource()
    {
        if (!_cancellationTokenSource.IsCancellationRequested)
        {
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }
    }

    private void OnApplicationQuit()
    {
        UseCancellationTokenSource();
    }

    private void OnDestroy()
    {
        UseCancellationTokenSource();
    }
}
