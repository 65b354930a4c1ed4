/*
 * Downloads files, textures and audio clips over HTTP with UnityWebRequest, awaiting each request
 * through UniTask with a caller-supplied cancellation token. Every public download reports its
 * outcome twice: through an optional callback that carries back the caller's asset id, and through
 * its return value. A thrown exception, including cancellation, and a network or HTTP error both
 * lead to a false or null result. One shared instance is exposed through a static field, and the
 * constructor is private.
 */
using Cysharp.Threading.Tasks;
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;

public class Downloader
{
    public static Downloader Instance = new Downloader();

    /// <summary>
    /// On failure, the string argument holds the exception text or the request error instead of a
    /// path.
    /// </summary>
    public delegate void DownloadFileCallback(bool result, string localFilePath, int assetId);

    public delegate void DownloadTextureCallback(bool result, Texture2D texture, int assetId);

    public delegate void DownloadAudioCallback(bool result, AudioClip clip, int assetId);

    private Downloader() { }

    public void Init() { }

    /// <summary>
    /// Streams the response body straight to disk instead of holding it in memory, then passes
    /// localPath to the callback on success.
    /// </summary>
    public async UniTask<bool> DownloadFile(string url, string localPath, CancellationTokenSource cancleToken, DownloadFileCallback cb, int assetID)
    {
        using (var www = UnityWebRequest.Get(url))
        {
            {

                Debug.Log("Download by win 10");

                // The file handler cannot write into folders that do not exist yet, so the parent
                // folders are created first.
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));

                www.downloadHandler = new DownloadHandlerFile(localPath);

                try
                {
                    // Cancelling the token makes this await throw, and the catch below handles
                    // that like any other failure.
                    await www.SendWebRequest().WithCancellation(cancleToken.Token);
                }
                catch(Exception ex)
                {
                    Debug.LogError(ex);
                    Debug.Log("error URL:" + url);
                    www.Dispose();
                    cb?.Invoke(false, ex.ToString(), assetID);
                    return false;
                }

                // This check covers requests that finished with an error without throwing during
                // the await.
                if (www.isNetworkError || www.isHttpError)
                {
                    Debug.LogError(www.error);
                    Debug.Log("error URL:" + url);
                    www.Dispose();
                    cb?.Invoke(false, www.error, assetID);
                    return false;
                }
                else
                {
                    Debug.Log("localPath: " + localPath + ", urlFile: " + url);
                    www.Dispose();
                    cb?.Invoke(true, localPath, assetID);
                    return true;
                }
            }
        }
    }

    /// <summary>
    /// FileMode.Create overwrites any existing file. Any exception is logged and turned into a
    /// false result.
    /// </summary>
    private bool SaveFile(string localpath, byte[] vidData)
    {
        try
        {
            FileStream fs = new FileStream(localpath, FileMode.Create);
            fs.Write(vidData, 0, vidData.Length);
            fs.Close();
            Debug.Log("Video Downloaded to: " + localpath.Replace("/", "\\"));
            return true;
        }
        catch (Exception error)
        {
            Debug.Log("Error while saving Video File: " + error.Message);
        }
        return false;
    }

    public async UniTask<Texture2D> DownloadTexture(string url, CancellationTokenSource cancleToken, DownloadTextureCallback cb, int assetID)
    {
        using (UnityWebRequest uwr = new UnityWebRequest(url))
        {
            // Passing false makes the texture non-readable, so its pixels stay on the GPU side and
            // cannot be read back with GetPixels.
            DownloadHandlerTexture texD = new DownloadHandlerTexture(false);
            uwr.downloadHandler = texD;
            try
            {
                await uwr.SendWebRequest().WithCancellation(cancleToken.Token);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                uwr.Dispose();
                cb?.Invoke(false, null, assetID);
                return null;
            }

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                uwr.Dispose();
                cb?.Invoke(false, null, assetID);
                return null;
            }
            else
            {
                // The texture is only taken from the handler once the request has succeeded.
                cb?.Invoke(true, texD.texture, assetID);
                return texD.texture;
            }
        }

    }

    /// <summary>
    /// audioType tells Unity how to decode the response, and name is assigned to the resulting
    /// clip.
    /// </summary>
    public async UniTask<AudioClip> GetAudioClip(string url, AudioType audioType, string name, CancellationTokenSource cancleToken, DownloadAudioCallback cb, int assetID)
    {
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
        {
            try
            {
                await uwr.SendWebRequest().WithCancellation(cancleToken.Token);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                Debug.Log("error URL:" + url);
                uwr.Dispose();
                cb?.Invoke(false, null, assetID);
                return null;
            }
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                Debug.LogError(uwr.error);
                Debug.Log("error URL:" + url);
                cb?.Invoke(false, null, assetID);
                uwr.Dispose();
                return null;
            }
            else
            {
                // Decodes the downloaded bytes into a clip of the requested audio type.
                AudioClip myClip = DownloadHandlerAudioClip.GetContent(uwr);
                myClip.name = name;
                cb?.Invoke(true, myClip, assetID);
                uwr.Dispose();
                return myClip;
            }
        }
    }
}
