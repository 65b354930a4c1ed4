/*
 * Detail popup for the register panel. OnEnter stores the panel and test key and shows the popup.
 * Closing resumes the panel's video through its OnEnter, and opening registration hands both on to
 * the register popup with the source "detailPopup".
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DetailPopupCtrl : MonoBehaviour
{
    public GameObject mRegisterPopup;
    private string mAB_Key;

    private RegisterPanelCtrl mParentPanle;

    // Start is called before the first frame update
    private void Start()
    {
    }

    public void OnEnter(RegisterPanelCtrl parrent, string abKey)
    {
        mParentPanle = parrent;
        mAB_Key = abKey;
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        mParentPanle.OnEnter();
        gameObject.SetActive(false);
    }

    public void OnOpenRegister()
    {
        gameObject.SetActive(false);
        mRegisterPopup.GetComponent<RegisterPopupCtrl>().OnEnter(mParentPanle, mAB_Key, "detailPopup");
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
