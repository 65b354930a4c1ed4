/*
 * Retention popup that the panel shows on a first quit attempt. Closing logs the choice and
 * destroys the panel through ForceQuitPanel. Continuing logs it, resumes the video and starts the
 * auto-scroll to the bottom form with tracking line "RemindPopup".
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class KeepUserPopupCtrl : MonoBehaviour
{
    private string mAB_Key;

    private RegisterPanelCtrl mParentPanle;

    public void OnEnter(RegisterPanelCtrl parrent, string abKey)
    {
        mParentPanle = parrent;
        mAB_Key = abKey;
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        UsingFirebaseAnalytic.instance.UserInteractRemindPopup("close", mAB_Key);
        gameObject.SetActive(false);
        mParentPanle.ForceQuitPanel();
    }

    public void ContinueProcess()
    {
        UsingFirebaseAnalytic.instance.UserInteractRemindPopup("contiue", mAB_Key);
        mParentPanle.OnEnter();
        mParentPanle.OnScrollToBottom("RemindPopup");
        gameObject.SetActive(false);
    }
}
