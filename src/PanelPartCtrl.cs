/*
 * Lesson part panel that applies themed background and back-button sprites when the current theme
 * event matches, and schedules a single warning check 5.5 seconds after Start. The check calls
 * HomeManager.instance.OnClickBackPart(true) only if autoShowWarningKQHT was set true through
 * SetValueAutoShowWarningKQHT before then and the trial, show-flag and lesson-code checks also
 * pass. CancelCoroutine stops the pending check.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PanelPartCtrl : MonoBehaviour
{

    public Image mBgImage;
    public Image btnBack;
    private bool autoShowWarningKQHT = false;
    private Coroutine showWarningPanelKQHT;
    void Start()
    {
        string eventUseName = HomeManager.GetThemeEvent();
        if (HomeManager.mCurrentThemeEvent.Equals(eventUseName))
        {
            Sprite imgBg = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.bgFolder, ResourcesLocation.bg_Lesson);
            // A missing sprite leaves the existing one in place.
            if (imgBg)
            {
                mBgImage.sprite = imgBg;
            }

            Sprite imgbtnBack = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.btnFolder, ResourcesLocation.icon_liveclass_btn_back);
            if (imgbtnBack)
            {
                btnBack.sprite = imgbtnBack;
            }
        }
        if(showWarningPanelKQHT == null)
        {
            showWarningPanelKQHT = StartCoroutine(ToShowWarningKQHT());

        }
    }

    private IEnumerator ToShowWarningKQHT()
    {
        yield return new WaitForSeconds(5.5f);
        ToShowPopupWarningKQHT();
    }

    private void ToShowPopupWarningKQHT()
    {
        // All four conditions must hold; a missing CompleteUnitTrial key counts as 0.
        if (PlayerPrefs.GetInt("CompleteUnitTrial", 0) == 0 && HomeManager.instance.GetValueShowWarningKQHT() && HomeManager.instance.lesson_Code.Equals("L1U01B01") && autoShowWarningKQHT)
        {
            HomeManager.instance.OnClickBackPart(true);
           

        }
    }

    public void CancelCoroutine()
    {
        if (showWarningPanelKQHT != null)
        {
            StopCoroutine(showWarningPanelKQHT);
            Debug.Log(showWarningPanelKQHT);

        }
    }
    public void SetValueAutoShowWarningKQHT(bool val)
    {
        autoShowWarningKQHT = val;
    }
}
