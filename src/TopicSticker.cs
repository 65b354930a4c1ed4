using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One topic of the sticker book. It stays locked until the child has finished the level it needs;
/// an open topic shows its page, named and with its own background, and its stickers.
/// </summary>
public class TopicSticker : MonoBehaviour
{
    public int idTopic;
    public string nameTopic;
    public string urlBgTopicDetail;

    /// <summary>The topic's name on its icon.</summary>
    public Text textName;
    /// <summary>The lock drawn over a locked topic.</summary>
    public GameObject imgLock;
    /// <summary>The topic's page, with its title and background.</summary>
    public GameObject panelTopicDetail;
    public Text textNameTopic;
    public Image imgBgTopicDetail;
    /// <summary>The page's panel that holds one stickerPrefab per sticker of the topic.</summary>
    public GameObject panelStickers;
    /// <summary>One sticker: an Image whose child 0 is the lock over a sticker not unlocked yet.</summary>
    public GameObject stickerPrefab;

    private int profileLevel;
    private int unlockLevel;

    void Start()
    {
        textName.text = nameTopic;
    }

    /// <summary>
    /// The last level the child has finished (a server level id, 0 for none).
    /// </summary>
    public void SetProfileLevel(int level)
    {
        profileLevel = level;
        ShowLock();
    }

    /// <summary>
    /// The level that opens this topic.
    /// </summary>
    public void SetUnlockLvl(int level)
    {
        unlockLevel = level;
        ShowLock();
    }

    public void OnClickTopic()
    {
        if (IsLocked())
        {
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
            return;
        }
        textNameTopic.text = nameTopic;
        // Home has already cached the background under persistentDataPath.
        HomeManager.instance.LoadImage(urlBgTopicDetail, imgBgTopicDetail.gameObject);
        ShowStickers();
        panelTopicDetail.SetActive(true);
    }

    /// <summary>
    /// The page's back button: back to the list of topics.
    /// </summary>
    public void OnClickBackTopic()
    {
        panelTopicDetail.SetActive(false);
    }

    private void ShowStickers()
    {
        for (int i = 0; i < panelStickers.transform.childCount; i++)
        {
            Destroy(panelStickers.transform.GetChild(i).gameObject);
        }
        StickerTopic topic = StickerManager.Instance.GetTopic(idTopic);
        if (topic == null || topic.stickers == null)
        {
            return;
        }
        foreach (StickerItem sticker in topic.stickers)
        {
            GameObject item = Instantiate(stickerPrefab, panelStickers.transform);
            item.name = "Sticker" + sticker.id;
            item.transform.GetChild(0).gameObject.SetActive(!LocalStickerProfile.Instance.IsUnlocked(sticker.id));
        }
    }

    private void ShowLock()
    {
        if (imgLock)
        {
            imgLock.SetActive(IsLocked());
        }
    }

    private bool IsLocked()
    {
        return unlockLevel > profileLevel;
    }
}
