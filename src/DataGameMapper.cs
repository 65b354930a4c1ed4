using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Downloads the pack files of a part's steps into persistentDataPath/GameData/&lt;lessonId&gt;/&lt;stepId&gt;/,
/// records each step in GameDataPool.resources (mBundleDataPath: the pack's local path, null for a
/// step without a pack, such as a video) and marks the part's statusDoneResources once all are there.
/// A pack already on disk is not downloaded again. The current part's download (StartNewData) is
/// counted in the static counters, for the loading panel.
/// </summary>
public class DataGameMapper
{
    /// <summary>Pack files of the current part, and how many of them are there.</summary>
    public static int totalFileLoad;
    public static int fileLoaded;

    /// <summary>Video files among them (none: videos are not packs, VideoGame plays them).</summary>
    public static int videoFilesNumber;

    /// <summary>Failed download tries of the current part.</summary>
    public static int errorTimesDownload;

    /// <summary>Tries per file before the part is given up.</summary>
    const int maxTries = 3;

    static CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

    private Action<string, int, string> onDownloadError;

    /// <summary>onError(url, HTTP code, error text) is called on each failed try.</summary>
    public void RegisterDownloadError(Action<string, int, string> onError)
    {
        onDownloadError = onError;
    }

    /// <summary>Cancels every download under way (when the Game scene goes away).</summary>
    public static void UseCancellationTokenSource()
    {
        cancellationTokenSource.Cancel();
        cancellationTokenSource.Dispose();
        cancellationTokenSource = new CancellationTokenSource();
    }

    /// <summary>Downloads the current part (of the open lesson), counting its progress.</summary>
    public async UniTaskVoid StartNewData(int partId)
    {
        totalFileLoad = 0;
        fileLoaded = 0;
        errorTimesDownload = 0;
        PartResourcesStatus part = LessonAndPartIdentity.partIdentity.Find(p => p.partIdentity == partId);
        if (part == null)
        {
            Debug.Log("[download] part not listed: " + partId);
            return;
        }
        foreach (int stepId in part.listStepsId)
        {
            if (!string.IsNullOrEmpty(APIRequest.instance.dicData[stepId.ToString()].pack_file_window))
            {
                totalFileLoad++;
            }
        }
        await DownloadPart(HomeManager.idLesson, part, true);
    }

    /// <summary>
    /// Downloads a part in the background: one of the open lesson's parts (downForCurrentLevel) or of
    /// the next lesson's (LessonAndPartIdentity.partIdentityNgam).
    /// </summary>
    public async UniTaskVoid StartNewDataNgam(int lessonId, int partId, bool downForCurrentLevel)
    {
        List<PartResourcesStatus> parts = downForCurrentLevel ? LessonAndPartIdentity.partIdentity : LessonAndPartIdentity.partIdentityNgam;
        PartResourcesStatus part = parts.Find(p => p.partIdentity == partId);
        if (part == null)
        {
            Debug.Log("[download] part not listed: " + partId);
            return;
        }
        await DownloadPart(lessonId, part, false);
    }

    async UniTask<bool> DownloadPart(int lessonId, PartResourcesStatus part, bool countProgress)
    {
        CancellationToken token = cancellationTokenSource.Token;
        foreach (int stepId in new List<int>(part.listStepsId))
        {
            string key = stepId.ToString();
            string pack = APIRequest.instance.dicData[key].pack_file_window;
            ResourceGame resource = new ResourceGame();
            if (!string.IsNullOrEmpty(pack))
            {
                string path = Application.persistentDataPath + "/GameData/" + lessonId + "/" + key + "/" + Path.GetFileName(pack);
                bool ok;
                try
                {
                    ok = File.Exists(path) || await DownloadFile(LocalPathUtils.domain + pack, path, token, countProgress);
                }
                catch (OperationCanceledException)
                {
                    Debug.Log("[download] cancelled: part " + part.partIdentity);
                    return false;
                }
                if (!ok)
                {
                    Debug.Log("[download] failed: part " + part.partIdentity + ", step " + key);
                    return false;
                }
                if (countProgress)
                {
                    fileLoaded++;
                }
                resource.mBundleDataPath = path;
            }
            GameDataPool.resources[key] = resource;
        }
        part.statusDoneResources = true;
        Debug.Log("[download] done: part " + part.partIdentity);
        return true;
    }

    /// <summary>
    /// Downloads url to path (through a temporary file, so that path only ever holds a whole file),
    /// trying up to maxTries times. Cancelling the token throws OperationCanceledException.
    /// </summary>
    async UniTask<bool> DownloadFile(string url, string path, CancellationToken token, bool countErrors)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        string tempPath = path + "." + Guid.NewGuid().ToString("N") + ".download";
        for (int i = 0; i < maxTries; i++)
        {
            using (UnityWebRequest www = UnityWebRequest.Get(url))
            {
                www.downloadHandler = new DownloadHandlerFile(tempPath) { removeFileOnAbort = true };
                await www.SendWebRequest().WithCancellation(token);
                if (!www.isNetworkError && !www.isHttpError)
                {
                    File.Move(tempPath, path, true);
                    return true;
                }
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                if (countErrors)
                {
                    errorTimesDownload++;
                }
                Debug.Log("[download] error " + www.responseCode + " " + www.error + ": " + url);
                onDownloadError?.Invoke(url, (int)www.responseCode, www.error);
            }
        }
        return false;
    }
}
