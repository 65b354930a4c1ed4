/*
 * Popup with two button handlers that both destroy the popup: one stops the effect sound, the
 * other opens the category screen through HomeManager and logs an analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System.IO.Compression;
using PelraTroDemoBasicUtilities;

public class CategoryPopUpNotifyLocked : MonoBehaviour
{
    public void OnClickClosePanel()
    {
        SoundManager.instance.StopfxSource();
        Destroy(this.gameObject);
    }

    public void OnClickToCategory()
    {
        HomeManager.instance.OnClickBtnCategory();
        Destroy(this.gameObject);
        UsingFirebaseAnalytic.instance.TriggerEvents("Category_GoFromPopup", null);
    }
}
