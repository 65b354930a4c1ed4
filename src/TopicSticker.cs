using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One topic of the sticker book. It stays locked until the child has finished the level it needs;
/// an open topic shows its page, named and with its own background.
/// </summary>
public class TopicSticker : MonoBehaviour
{
    public int idTopic;
    public string nameTopic;
    public string urlBgTopicDetail;

    /// <summary>The lock drawn over a locked topic.</summary>
    public GameObject imgLock;
    /// <summary>The topic's page, with its title and background.</summary>
    public GameObject panelTopicDetail;
    public Text textNameTopic;
    public Image imgBgTopicDetail;

    private int profileLevel;
    private int unlockLevel;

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
        panelTopicDetail.SetActive(true);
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
