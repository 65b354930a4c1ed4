using System;
using System.Collections;
using System.Collections.Generic;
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

    public UserInfo userInfo;

    /// <summary>
    /// Signs in with email and password. On success the token, user id and profile id are kept in
    /// PlayerPrefs and userInfo is filled; the callback gets 1, the server's message and the user's
    /// name. Otherwise it gets 0 and the message to show.
    /// </summary>
    public IEnumerator ApiLoginByEmailAndPassword(string email, string password, Action<int, string, string> callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        form.AddField("password", password);
        form.AddField("device_id", SystemInfo.deviceUniqueIdentifier);
        form.AddField("device_model", SystemInfo.deviceModel);
        form.AddField("platform", Application.platform.ToString());
        JObject res = null;
        yield return Request("login/email", form, r => res = r);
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
        callback(1, (string)res["message"], (string)data["name"]);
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
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError(path + ": " + www.error);
                done(null);
            }
            else
            {
                done(JObject.Parse(www.downloadHandler.text));
            }
        }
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
