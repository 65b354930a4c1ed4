/*
 * Shows one game tile inside a unit list. On Start it loads the tile image from a cache under
 * persistentDataPath, downloading it there first when it is missing, and a click opens the game
 * through LoadCategoryItem by id. The caching works like CategoryItem's, but cache names carry an
 * extra "ab" before the extension, so a game tile and a category tile with the same image path and
 * id keep separate files.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CategoryItemGameUnit : MonoBehaviour
{
    public int categoryId = -1;
    public int id = -1;
    public string urlImg = "";

    private void Start()
    {
        StartDownloadResources(urlImg);
    }

    private void StartDownloadResources(string urlPart)
    {
        // Without an image path or an id nothing loads, and the tile keeps its existing sprite.
        if (!string.IsNullOrEmpty(urlPart) && id != -1)
        {
            string urlDownload = LocalPathUtils.domain + urlPart;
            string path = Application.persistentDataPath + urlPart;
            string tempFileName = CheckAndSetFileName(urlPart);
            if (!string.IsNullOrEmpty(tempFileName))
            {
                path = Application.persistentDataPath + tempFileName;
            }

            if (!File.Exists(path))
            {
                StartCoroutine(SaveResourceFile(urlDownload, path));
            }
            else
            {
                LoadImageLocal(path);
            }
        }
    }

    private IEnumerator SaveResourceFile(string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            DownloadHandlerFile dh = new DownloadHandlerFile(localPath);
            dh.removeFileOnAbort = true;
            www.downloadHandler = dh;
            www.timeout = 5;
            yield return www.SendWebRequest();
            // On a network or HTTP error, the partly written file or error body is deleted so that
            // the next Start retries the download.
            if (!(www.isNetworkError || www.isHttpError))
            {
                LoadImageLocal(localPath);
            }
            else if (File.Exists(localPath))
            {
                File.Delete(localPath);
            }
        }
    }

    private void LoadImageLocal(string localPath)
    {
        if (File.Exists(localPath))
        {
            byte[] imageData = File.ReadAllBytes(localPath);
            if (imageData.Length > 0)
            {
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(imageData);

                Sprite newSp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 1f);
                GetComponent<Image>().sprite = newSp;
            }
        }
    }

    /// <summary>
    /// For example, "/img/cat1.png" with id 7 gives "/img/cat7ab.png": the last five characters are
    /// dropped before the id and the suffix are added. Any other extension returns an empty string,
    /// and the caller then uses the raw path.
    /// </summary>
    private string CheckAndSetFileName(string path)
    {
        if (path.EndsWith(".png"))
        {
            return path.Substring(0, path.Length - 5) + id + "ab.png";
        }
        if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id + "ab.jpg";
        }
        return "";
    }

    public void OnClickItemGame()
    {
        UsingFirebaseAnalytic.instance.JalnenixCategoryPlayGame();
        FindObjectOfType<LoadCategoryItem>().LoadItem(id);
    }
}
