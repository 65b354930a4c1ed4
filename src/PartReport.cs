using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The report card after a lesson's parts; it opens the lesson report once every part is done.
/// </summary>
public class PartReport : MonoBehaviour
{
    public Text textNumber;
    /// <summary>The lock over the card, on until every part is done.</summary>
    public GameObject btnVisible;
    public GameObject imgComplete;
    /// <summary>Its child 1 holds the three stars.</summary>
    public GameObject Star;

    public void OnclickPartReport()
    {
        if (btnVisible.activeSelf)
        {
            SoundManager.instance.StopfxSource();
            SoundManager.instance.PlayFxSound(SoundManager.instance.KHOA_BAI_HOC);
            return;
        }
        HomeManager.instance.isClickPartReport = true;
        // The card stops pulsing once opened.
        transform.GetChild(1).DOKill();
        SoundManager.instance.PlayFxSound("roadmap_onclick");
        HomeManager.instance.OnClickLessonReport();
    }
}
