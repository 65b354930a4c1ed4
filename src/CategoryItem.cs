/*
 * Drives one tile in a category list. On Start it fills in the title and the video duration, marks
 * the tile as learned when its id is in CategoryPointData.idStepCompleted, and loads its image
 * from a local cache, downloading it there first if needed. A tile may start covered as a gift,
 * and the first click only plays the gift's opening animation. Later clicks either open the item
 * through LoadCategoryItem or, for type 3, ask the parent CategoryManager for a unit's game list.
 * A second button asks CategoryManager for the full list of the tile's category.
 */
using System;
using System.Collections;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class CategoryItem : MonoBehaviour
{
    public int categoryId = -1;
    public string categoryTypeName = "";

    public int id = -1;
    public string itemName = "";
    public string urlImg = "";
    public int duration = -1;
    public UnityEngine.UI.ProceduralImage.ProceduralImage imageStatus;
    public TMP_Text title;
    public TMP_Text durationVideo;

    /// <summary>
    /// When true, the tile starts transparent with a gift animation over it, and the first click
    /// opens the gift instead of the item.
    /// </summary>
    public bool isUsingPresentImage;
    public bool isItemInAPIList = true;

    public int ctgType = -1;
    public int ctgStatus = -1; // 1 is already learned
    /// <summary>
    /// Only index 1 is ever read, as the learned sprite, so the list needs at least two entries
    /// whenever the tile is learned.
    /// </summary>
    public System.Collections.Generic.List<Sprite> spriteStatusLearnedOrNot;
    public GameObject giftAnim;

    private void Start()
    {
        if (isUsingPresentImage)
        {
            LoadPresentImage();
        }
        StartDownloadResources(urlImg);
        // This must run before the ctgStatus check below, because it can raise ctgStatus to 1 from
        // the locally stored completed ids.
        CheckAndCompareWithLocalPointItem();
        if (ctgStatus == 1)
        {
            ChangeSpriteStatus();
        }
        if (title != null && !string.IsNullOrEmpty(itemName))
        {
            title.text = itemName;
        }
        // For a gift tile the duration label stays hidden here; ShowGiftAnimAndDestroyIt shows it
        // once the gift has opened.
        if (ctgType == 1 && duration > 0 && !isUsingPresentImage)
        {
            durationVideo.transform.parent.gameObject.SetActive(true);
            durationVideo.text = GetDurationString(duration);
        }
    }

    private void StartDownloadResources(string urlPart)
    {
        // Nothing loads without both an image path and an id, because the id becomes part of the
        // cache file name.
        if (!string.IsNullOrEmpty(urlPart) && id != -1)
        {
            // The same relative path is the suffix of the download URL and the cache location
            // under persistentDataPath, unless CheckAndSetFileName renames it.
            string urlDownload = LocalPathUtils.domain + urlPart;
            string path = Application.persistentDataPath + urlPart;
            string tempFileName = CheckAndSetFileName(urlPart);
            if (!string.IsNullOrEmpty(tempFileName))
            {
                path = Application.persistentDataPath + tempFileName;
            }

            // A cached file is reused as it is, without asking the server again.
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

    /// <summary>
    /// Writes the response straight to the cache path; removeFileOnAbort removes a partial file, and
    /// an error response written there is deleted, so a failed download is retried next time instead
    /// of read as a cached one.
    /// </summary>
    private IEnumerator SaveResourceFile(string url, string localPath)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            DownloadHandlerFile dh = new DownloadHandlerFile(localPath);
            dh.removeFileOnAbort = true;
            www.downloadHandler = dh;
            // The timeout is in seconds; a timed-out request counts as a network error, so its
            // file is deleted below.
            www.timeout = 5;
            yield return www.SendWebRequest();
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
                // 8x8 is only a starting size; LoadImage resizes the texture to the decoded image.
                Texture2D tex = new Texture2D(8, 8);
                tex.LoadImage(imageData);

                // The pivot is the bottom-left corner at one pixel per unit, and the sprite
                // replaces the one on this GameObject's Image.
                Sprite newSp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero, 1f);
                GetComponent<Image>().sprite = newSp;
            }
        }
    }

    private void LoadPresentImage()
    {
        if (isUsingPresentImage)
        {
            // Alpha 0 hides the tile's own image while the gift covers it;
            // ShowGiftAnimAndDestroyIt sets the alpha back to 1.
            GetComponent<Image>().color = new Color(255, 255, 255, 0);
            if (ctgType == 1 || ctgType == 2)
            {
                if (title != null)
                {
                    title.transform.parent.gameObject.SetActive(false);
                }
            }
            if (ctgType == 1 && duration > 0)
            {
                durationVideo.text = GetDurationString(duration);
            }
        }
        // The gift is parented to this tile so that ShowGiftAnimAndDestroyIt can find its Animator
        // through GetComponentInChildren.
        Instantiate(giftAnim, this.transform);
    }

    /// <summary>
    /// Formats seconds as mm:ss, padding each part to two digits. For example, 125 splits into 2
    /// and 5 and gives "02:05". Minutes are not capped, so 3725 gives "62:05".
    /// </summary>
    private string GetDurationString(int time)
    {
        int minute = time / 60;
        int second = time % 60;
        string minuteStr = "";
        string secondStr = "";
        if (minute < 10)
        {
            minuteStr = "0" + minute.ToString();
        }
        else
        {
            minuteStr = minute.ToString();
        }
        if (second < 10)
        {
            secondStr = "0" + second.ToString();
        }
        else
        {
            secondStr = second.ToString();
        }
        return minuteStr + ":" + secondStr;
    }

    public void OnClickItemButton()
    {
        // The flag is cleared first so that the next click goes to the item instead of back to the
        // gift.
        if (isUsingPresentImage)
        {
            isUsingPresentImage = false;
            StartCoroutine(ShowGiftAnimAndDestroyIt());
        }
        else
        {
            if (ctgType == 1 || ctgType == 2)
            {
                if (ctgType == 1)
                {
                    UsingFirebaseAnalytic.instance.JalnenixCategoryPlayVideo();
                }
                else
                {
                    UsingFirebaseAnalytic.instance.JalnenixCategoryPlayStory();
                }
                FindObjectOfType<LoadCategoryItem>().LoadItem(id);
            }
            else if (ctgType == 3)
            {
                UsingFirebaseAnalytic.instance.JalnenixCategoryOpenTopicGame();
                GetComponentInParent<CategoryManager>().StartCallAPIListGameUnit(id, itemName);
            }
        }
    }

    public void OnClickShowFullDetailBtn()
    {
        switch (ctgType)
        {
            case 1:
                UsingFirebaseAnalytic.instance.JalnenixCategoryVideoList();
                break;
            case 2:
                UsingFirebaseAnalytic.instance.JalnenixCategoryStoryList();
                break;
            case 3:
                UsingFirebaseAnalytic.instance.JalnenixCategoryTopicList();
                break;
        }
        GetComponentInParent<CategoryManager>().StartCallAPIDetail(categoryId, ctgType, categoryTypeName);
    }

    /// <summary>
    /// Builds the cache name by dropping the last five characters (the four-character extension
    /// plus the character before it) and appending the id and the extension. For example,
    /// "/img/cat1.png" with id 7 gives "/img/cat7.png". Only lowercase .png and .jpg match;
    /// anything else returns an empty string, and the caller then keeps the path unchanged.
    /// </summary>
    private string CheckAndSetFileName(string path)
    {
        if (path.EndsWith(".png"))
        {
            return path.Substring(0, path.Length - 5) + id + ".png";
        }
        if (path.EndsWith(".jpg"))
        {
            return path.Substring(0, path.Length - 5) + id + ".jpg";
        }
        return "";
    }

    private IEnumerator ShowGiftAnimAndDestroyIt()
    {
        Animator giftImageAnim = GetComponentInChildren<Animator>();
        if (giftImageAnim != null)
        {
            // The button stays disabled while the gift animates, so clicks during the animation
            // are ignored.
            this.GetComponent<Button>().interactable = false;
            giftImageAnim.SetBool("isOpen", true);
            // The gift object is destroyed 2.6 s after opening, which is one second after the tile
            // is revealed at 1.6 s.
            Destroy(giftImageAnim.gameObject, 2.6f);
            yield return new WaitForSeconds(1.6f);
            this.GetComponent<Image>().color = new Color(255, 255, 255, 1);
            if (ctgType == 1 || ctgType == 2)
            {
                if (title != null)
                {
                    title.transform.parent.gameObject.SetActive(true);
                }
            }
            if (ctgType == 1 && duration > 0)
            {
                durationVideo.transform.parent.gameObject.SetActive(true);
            }
            this.GetComponent<Button>().interactable = true;
        }
    }

    private void CheckAndCompareWithLocalPointItem()
    {
        if (ctgStatus == 1)
        {
            return;
        }

        // idStepCompleted is a static list, so a completion recorded anywhere in the process shows
        // on any tile that starts afterwards.
        if (id != -1 && CategoryPointData.idStepCompleted.Exists(x => x == id))
        {
            ctgStatus = 1;
        }
    }

    public void ChangeSpriteStatus()
    {
        // This only ever switches to the learned sprite; no code here switches back.
        if (imageStatus != null && spriteStatusLearnedOrNot[1] != null)
        {
            imageStatus.sprite = spriteStatusLearnedOrNot[1];
        }
    }
}
