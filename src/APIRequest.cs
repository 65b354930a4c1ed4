using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using Lean.Localization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The app's calls to its server. Each Api* is a coroutine that sends one request, keeps what the
/// screens read afterwards in the fields below, then calls back.
/// </summary>
public class APIRequest
{
    public static APIRequest instance = new APIRequest();

    public const string API_URL = "https://api.learnapp.example/api/";

    public static string source_banner;

    public UserInfo userInfo;
    public ProfileUser profileUser;
    public DataConfig dataConfig;
    public DataHome dataHome;
    public DataUnit dataUnit;
    public DataPart dataPart;
    public DataListGame dataListGame;
    public Dictionary<string, Data> dicData = new Dictionary<string, Data>();
    public List<StickerTopic> dataListStickerTopic;
    public LessonReport lessonReport;
    public DeviceListData dataListDevice;
    public Response buyPackage;
    public DataCategories dataCategories;
    public CategoryListByType categoryDataList;
    public CategoryListGame categoryListGame;
    public UpPoint upPoint;
    public bool isShowPanelThanhToan;

    /// <summary>The category item being played, and the path of its pack or video file.</summary>
    public int CategoryExerciseID;
    public string CategoryURL;

    /// <summary>
    /// Signs in with email and password. On success the token, user id and profile id are kept in
    /// PlayerPrefs, and userInfo, profileUser and dataConfig are filled (Home reads them as it
    /// starts); the callback gets 1, the server's message and the user's name. Otherwise it gets 0
    /// and the message to show.
    /// </summary>
    public IEnumerator ApiLoginByEmailAndPassword(string email, string password, Action<int, string, string> callback)
    {
        JObject res = null;
        yield return Request("login/email", Form("email", email, "password", password,
            "device_id", SystemInfo.deviceUniqueIdentifier, "device_model", SystemInfo.deviceModel,
            "platform", Application.platform.ToString()), r => res = r);
        if (res == null)
        {
            callback(0, LeanLocalization.GetTranslationText("message/unknownNetworkError"), "");
            yield break;
        }
        if ((int)res["resultCode"] != 1)
        {
            callback(0, (string)res["message"], "");
            yield break;
        }
        JToken data = res["data"];
        PlayerPrefs.SetString(DataInfo.KEY_TOKEN, (string)data["token"]);
        PlayerPrefs.SetInt(DataInfo.KEY_USER_ID, (int)data["userId"]);
        PlayerPrefs.SetInt(DataInfo.KEY_PROFILE_ID, (int)data["profileId"]);
        userInfo = data["userInfo"].ToObject<UserInfo>();
        profileUser = data["profile"].ToObject<ProfileUser>();
        dataConfig = data["config"].ToObject<DataConfig>();
        callback(1, (string)res["message"], (string)data["name"]);
    }

    public IEnumerator ApiGetListLevel(string gender, string subUnSub, string platform, Action<bool> callback)
    {
        JObject res = null;
        yield return Request("levels", Form("gender", gender, "sub", subUnSub, "platform", platform), r => res = r);
        if (IsOk(res))
        {
            dataHome = res.ToObject<DataHome>();
        }
        callback(IsOk(res));
    }

    /// <summary>
    /// The units and lessons of a level; the answer also brings the user's progress (profileUser),
    /// which the map reads as it unlocks lessons.
    /// </summary>
    public IEnumerator ApiGetListUnitAndLesson(int idLevel, string gender, string subUnSub, string platform,
        string deviceId, string userId, Action<bool, int> callback)
    {
        JObject res = null;
        yield return Request("units", Form("levelId", idLevel.ToString(), "gender", gender, "sub", subUnSub,
            "platform", platform, "deviceId", deviceId, "userId", userId,
            "profileId", PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1).ToString()), r => res = r);
        if (IsOk(res))
        {
            dataUnit = res.ToObject<DataUnit>();
            profileUser = res["profile"].ToObject<ProfileUser>();
        }
        callback(IsOk(res), idLevel);
    }

    public IEnumerator ApiGetListPart(int idLesson, string gender, string subUnSub, string platform,
        string deviceId, string userId, Action<bool> callback)
    {
        JObject res = null;
        yield return Request("parts", Form("lessonId", idLesson.ToString(), "gender", gender, "sub", subUnSub,
            "platform", platform, "deviceId", deviceId, "userId", userId), r => res = r);
        if (IsOk(res))
        {
            dataPart = res["data"].ToObject<DataPart>();
            RecordParts(LessonAndPartIdentity.partIdentity, dataPart.parts);
        }
        callback(IsOk(res));
    }

    /// <summary>
    /// The parts of another lesson (the next one), kept in LessonAndPartIdentity.partIdentityNgam
    /// so their steps can download in the background; dataPart stays as it is.
    /// </summary>
    public IEnumerator ApiGetListPartNgam(int idLesson, string gender, string subUnSub, string platform,
        string deviceId, string userId, Action<int, bool> callback)
    {
        JObject res = null;
        yield return Request("parts", Form("lessonId", idLesson.ToString(), "gender", gender, "sub", subUnSub,
            "platform", platform, "deviceId", deviceId, "userId", userId), r => res = r);
        if (IsOk(res))
        {
            LessonAndPartIdentity.partIdentityNgam.Clear();
            RecordParts(LessonAndPartIdentity.partIdentityNgam, res["data"].ToObject<DataPart>().parts);
        }
        callback(idLesson, IsOk(res));
    }

    private static void RecordParts(List<PartResourcesStatus> list, List<PartItem> parts)
    {
        foreach (PartItem part in parts)
        {
            if (!list.Exists(p => p.partIdentity == part.id))
            {
                list.Add(new PartResourcesStatus { partIdentity = part.id });
            }
        }
    }

    /// <summary>
    /// The steps of a part: dataListGame, each step's data in dicData by step id, and the step ids
    /// in the part's LessonAndPartIdentity entry.
    /// </summary>
    public async UniTask<bool> TaskGetListGame(int idPart, string gender, string subUnSub, string platform,
        string deviceId, string userId)
    {
        DataListGame games = await FetchGames(idPart, gender, subUnSub, platform, deviceId, userId);
        if (games != null)
        {
            dataListGame = games;
        }
        return games != null;
    }

    /// <summary>
    /// The steps of a part fetched in the background: dicData and the part's step ids, as
    /// TaskGetListGame, leaving dataListGame as it is.
    /// </summary>
    public async UniTask<bool> TaskGetListGameNgam(int idPart, string gender, string subUnSub, string platform,
        string deviceId, string userId)
    {
        return await FetchGames(idPart, gender, subUnSub, platform, deviceId, userId) != null;
    }

    private async UniTask<DataListGame> FetchGames(int idPart, string gender, string subUnSub, string platform,
        string deviceId, string userId)
    {
        WWWForm form = Form("partId", idPart.ToString(), "gender", gender, "sub", subUnSub, "platform", platform,
            "deviceId", deviceId, "userId", userId);
        using (UnityWebRequest www = UnityWebRequest.Post(API_URL + "games", form))
        {
            www.timeout = 30;
            await www.SendWebRequest().WithCancellation(CancellationToken.None);
            JObject res = Parse("games", www);
            if (!IsOk(res))
            {
                return null;
            }
            DataListGame games = res["data"].ToObject<DataListGame>();
            foreach (Data game in games.games)
            {
                dicData[game.id.ToString()] = game;
            }
            PartResourcesStatus part = LessonAndPartIdentity.partIdentity.Find(p => p.partIdentity == idPart)
                                       ?? LessonAndPartIdentity.partIdentityNgam.Find(p => p.partIdentity == idPart);
            if (part != null)
            {
                part.listStepsId = games.games.ConvertAll(g => g.id);
                part.statusDoneDataPart = true;
            }
            return games;
        }
    }

    public IEnumerator ApiUpPoint(string profileId, string token, string levelId, string unitId, string lessonId,
        string partId, string point, string listStep, string userId, int unlockStickerTopicId,
        Action<bool, string> callback)
    {
        JObject res = null;
        yield return Request("points", Form("profileId", profileId, "token", token, "levelId", levelId,
            "unitId", unitId, "lessonId", lessonId, "partId", partId, "point", point, "listStep", listStep,
            "userId", userId, "unlockStickerTopicId", unlockStickerTopicId.ToString()), r => res = r);
        callback(IsOk(res), res == null ? "" : (string)res["message"]);
    }

    public IEnumerator ApiLessonReport(string profileId, string token, string lessonId, Action<bool> callback)
    {
        JObject res = null;
        yield return Request("report/lesson", Form("profileId", profileId, "token", token, "lessonId", lessonId),
            r => res = r);
        if (IsOk(res))
        {
            lessonReport = res.ToObject<LessonReport>();
        }
        callback(IsOk(res));
    }

    public IEnumerator ApiGetStickerTopic(Action<bool> callback)
    {
        JObject res = null;
        yield return Request("stickers", Form(), r => res = r);
        if (IsOk(res))
        {
            dataListStickerTopic = res["data"].ToObject<List<StickerTopic>>();
        }
        callback(IsOk(res));
    }

    /// <summary>
    /// Sends a VIP order (name, phone, address and the package); buyPackage keeps the server's
    /// answer, whose resultCode is 1 for an order it accepts. The order grants nothing by itself.
    /// </summary>
    public IEnumerator ApiBuyPackage(string name, string phone, string address, string a4, string a5,
        string userId, string token, string a8, string a9, string a10, string a11, Action<bool> callback)
    {
        JObject res = null;
        yield return Request("orders", Form("name", name, "phone", phone, "address", address, "packageId", a4,
            "quantity", a5, "userId", userId, "token", token, "a8", a8, "a9", a9, "a10", a10, "a11", a11),
            r => res = r);
        buyPackage = res?.ToObject<Response>();
        callback(res != null);
    }

    /// <summary>
    /// Sends the order again from the confirmation, with its own fields; the answer is not kept.
    /// </summary>
    public IEnumerator ApiBuyPackageV2(string name, string phone, string address, string a4, string a5,
        string a6, string a7, string userId, string token, string a10, string a11, string a12, string a13,
        Action<bool> callback)
    {
        JObject res = null;
        yield return Request("orders", Form("name", name, "phone", phone, "address", address, "packageId", a4,
            "a5", a5, "a6", a6, "quantity", a7, "userId", userId, "token", token, "a10", a10, "a11", a11,
            "a12", a12, "a13", a13), r => res = r);
        callback(IsOk(res));
    }

    public IEnumerator ApiGetListDevice(string userId, string token, Action<bool> callback)
    {
        JObject res = null;
        yield return Request("devices", Form("userId", userId, "token", token), r => res = r);
        if (IsOk(res))
        {
            dataListDevice = res["data"].ToObject<DeviceListData>();
        }
        callback(IsOk(res));
    }

    /// <summary>
    /// Signs a device out of the account; the callback gets whether the server removed it and its
    /// message.
    /// </summary>
    public IEnumerator ApiDeleteDevice(string userId, string token, string deviceId, Action<bool, string> callback)
    {
        JObject res = null;
        yield return Request("devices/delete", Form("userId", userId, "token", token, "deviceId", deviceId),
            r => res = r);
        callback(IsOk(res), res == null ? "" : (string)res["message"]);
    }

    public IEnumerator ApiGetListMainCategory(string levelId, string userId, Action<bool> callback)
    {
        JObject res = null;
        yield return Request("categories", Form("levelId", levelId, "userId", userId), r => res = r);
        if (IsOk(res))
        {
            dataCategories = res.ToObject<DataCategories>();
        }
        callback(IsOk(res));
    }

    /// <summary>
    /// All items of one category (the show-all list) in categoryDataList; the callback gets the
    /// category's type and name back.
    /// </summary>
    public IEnumerator ApiGetListCategoryByType(string userId, string levelId, string categoryId, int categoryType,
        string categoryName, Action<bool, int, string> callback)
    {
        JObject res = null;
        yield return Request("categories/items", Form("userId", userId, "levelId", levelId, "categoryId", categoryId,
            "categoryType", categoryType.ToString()), r => res = r);
        categoryDataList = IsOk(res) ? res.ToObject<CategoryListByType>() : new CategoryListByType();
        callback(IsOk(res), categoryType, categoryName);
    }

    /// <summary>
    /// The games of a game topic in categoryListGame; the callback gets the topic's id and name back.
    /// </summary>
    public IEnumerator ApiGetListCategoryGamesInUnit(string userId, int unitId, string unitName,
        Action<bool, int, string> callback)
    {
        JObject res = null;
        yield return Request("categories/games", Form("userId", userId, "unitId", unitId.ToString()), r => res = r);
        categoryListGame = IsOk(res) ? res.ToObject<CategoryListGame>() : new CategoryListGame();
        callback(IsOk(res), unitId, unitName);
    }

    /// <summary>
    /// The game info of a category item, kept in dicData by its id; the callback gets the path of
    /// the file to download: its pack, or its video when it has none.
    /// </summary>
    public IEnumerator ApiGetGameInfo(int exerciseId, Action<bool, int, string> callback)
    {
        JObject res = null;
        yield return Request("game", Form("id", exerciseId.ToString()), r => res = r);
        if (!IsOk(res))
        {
            callback(false, exerciseId, "");
            yield break;
        }
        Data data = res.ToObject<DataGame>().data;
        dicData[exerciseId.ToString()] = data;
        callback(true, exerciseId, string.IsNullOrEmpty(data.pack_file_window) ? data.video : data.pack_file_window);
    }

    public IEnumerator ApiCategoryUpPoint(string profileId, string stepId, string point, string unitId, string levelId,
        string token, Action<bool> callback)
    {
        JObject res = null;
        yield return Request("categories/points", Form("profileId", profileId, "stepId", stepId, "point", point,
            "unitId", unitId, "levelId", levelId, "token", token), r => res = r);
        callback(IsOk(res));
    }

    /// <summary>
    /// Logs a report of a lesson (and part, step and code when given) on the server; nothing waits
    /// for the answer.
    /// </summary>
    public IEnumerator ApiSaveLogReport(string id1, string id2, string idLesson, string idPart = null,
        string idStep = null, string code = null)
    {
        yield return Request("log/report", Form("id1", id1, "id2", id2, "lessonId", idLesson, "partId", idPart,
            "stepId", idStep, "code", code), r => { });
    }

    public IEnumerator ApiSaveLogDownloadError(string userId, string deviceId, string content, string error)
    {
        yield return Request("log/download-error", Form("userId", userId, "deviceId", deviceId, "content", content,
            "error", error), r => { });
    }

    private static WWWForm Form(params string[] fields)
    {
        WWWForm form = new WWWForm();
        for (int i = 0; i + 1 < fields.Length; i += 2)
        {
            form.AddField(fields[i], fields[i + 1] ?? "");
        }
        return form;
    }

    private static bool IsOk(JObject res)
    {
        return res != null && (int)res["resultCode"] == 1;
    }

    /// <summary>
    /// Sends a GET (no form) or a POST to the API and hands on the parsed answer, or null when the
    /// server could not be reached or answered an HTTP error.
    /// </summary>
    private IEnumerator Request(string path, WWWForm form, Action<JObject> done)
    {
        using (UnityWebRequest www = form == null
                   ? UnityWebRequest.Get(API_URL + path)
                   : UnityWebRequest.Post(API_URL + path, form))
        {
            www.timeout = 30;
            yield return www.SendWebRequest();
            done(Parse(path, www));
        }
    }

    private static JObject Parse(string path, UnityWebRequest www)
    {
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.LogError(path + ": " + www.error);
            return null;
        }
        return JObject.Parse(www.downloadHandler.text);
    }
}

public class UserInfo
{
    public UserInfoDetail info { get; set; }
    public List<UserItem> users { get; set; }
}

public class UserInfoDetail
{
    public int days_vip { get; set; }
    public string phone { get; set; }
}

public class UserItem
{
    public int id { get; set; }
    public int gender { get; set; }
    public int starting_level { get; set; }
    public string avatar { get; set; }
    public string created_at { get; set; }
}
