/*
 * Registration form that collects name, phone and address, sends a purchase request and, on
 * success, opens a RewardConfirmationPopup with the entered values. It works either as a popup
 * opened through OnEnter, which records the calling panel, or as a form embedded in the panel that
 * receives its tracking line and test key from SetTrackingLine and SetABTest. Analytics are logged
 * when the form opens, closes, submits and gets a result. Update refreshes a countdown to midnight
 * and shifts the form up while a field has focus.
 */
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class RegisterPopupCtrl : MonoBehaviour
{
    public InputField mInputName;
    public InputField mInputPhone;

    public InputField mInputAddress;
    private string mAB_Key;
    private RegisterPanelCtrl mParentPanle;

    public GameObject mErrorText;
    public GameObject mCountDownTxt;
    public GameObject mSucessPopup;

    /// <summary>
    /// Chooses the success path in CallBackBuyPackage: true uses the panel from OnEnter, false uses
    /// mStaticRegisterPanel.
    /// </summary>
    public bool mIsPopup;
    public RegisterPanelCtrl mStaticRegisterPanel;

    public GameObject mMainObj;

    private List<InputField> mInputFieldsInSection;

    public bool isFromBackground;
    public Image mImageBody;

    // Start is called before the first frame update
    private void Start()
    {
        mInputPhone.text = APIRequest.instance.userInfo.info.phone;

        var childCount = mErrorText.transform.childCount;
        // Error labels are children of mErrorText in field order: 0 is name, 1 is phone and 2 is
        // address.
        for (var i = 0; i < childCount; i++) mErrorText.transform.GetChild(i).gameObject.SetActive(false);

        mInputFieldsInSection = new List<InputField> { mInputName, mInputPhone, mInputAddress };
    }

    public void SetTrackingLine(string line)
    {
        mTrackingLine = line;
    }

    public void SetABTest(string ab)
    {
        mAB_Key = ab;
    }

    public void OnEnter(RegisterPanelCtrl parrent, string abKey,string fromWhich)
    {
        // fromWhich is the analytics source for this open and also the tracking line for the later
        // close, submit and result events.
        mTrackingLine = fromWhich;
        UsingFirebaseAnalytic.instance.OpenRegisterPopup(fromWhich, abKey);
        mParentPanle = parrent;
        mAB_Key = abKey;
        gameObject.SetActive(true);
        var childCount = mErrorText.transform.childCount;
        for (var i = 0; i < childCount; i++) mErrorText.transform.GetChild(i).gameObject.SetActive(false);
        // Name and address are cleared on every open, while phone is refilled from the stored user
        // info.
        mInputPhone.text = APIRequest.instance.userInfo.info.phone;
        mInputName.text = "";
        mInputAddress.text = "";
    }

    /// <summary>
    /// mIsFocused and mNumOfTry are reported on close and then reset, so each opening is measured
    /// on its own.
    /// </summary>
    private bool mIsFocused;
    /// <summary>
    /// Counts submits that failed validation; successful submits do not increase it.
    /// </summary>
    private int mNumOfTry;
    private string mTrackingLine = "";
    public void OnClose()
    {
        UsingFirebaseAnalytic.instance.CloseRegisterPopup(mTrackingLine, mAB_Key, mIsFocused, mNumOfTry);
        mParentPanle.OnEnter();
        gameObject.SetActive(false);
        mIsFocused = false;
        mNumOfTry = 0;
    }

    /// <summary>
    /// Hides every error label before revalidating so that only current problems show. All three
    /// fields are checked, so several labels can appear at once, and any empty field blocks the
    /// request.
    /// </summary>
    public void OnRegister()
    {
        var childCount = mErrorText.transform.childCount;
        for (var i = 0; i < childCount; i++) mErrorText.transform.GetChild(i).gameObject.SetActive(false);

        var name = mInputName.text;
        var phone = mInputPhone.text;
        var address = mInputAddress.text;

        var isValidate = true;
        if (name == "")
        {
            mErrorText.transform.GetChild(0).gameObject.SetActive(true);
            isValidate = false;
        }

        if (phone == "")
        {
            mErrorText.transform.GetChild(1).gameObject.SetActive(true);
            isValidate = false;
        }

        if (address == "")
        {
            mErrorText.transform.GetChild(2).gameObject.SetActive(true);
            isValidate = false;
        }

        if (isValidate)
        {
            // User id defaults to -1 and token to empty when not stored, and the id is sent as a
            // string. The final 1 or 0 in SendRegisterRequest marks a valid or an invalid submit.
            var userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            var token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            UsingFirebaseAnalytic.instance.SendRegisterRequest(mTrackingLine, mAB_Key, 1);
            StartCoroutine(APIRequest.instance.ApiBuyPackage(name, phone, address, "1", "1", userId.ToString(), token,"","","","",CallBackBuyPackage));
        }
        else
        {
            UsingFirebaseAnalytic.instance.SendRegisterRequest(mTrackingLine, mAB_Key, 0);
            mNumOfTry++;
        }
    }

    /// <summary>
    /// Result codes sent to analytics: 0 for success, 1 when the request answers with a resultCode
    /// other than 1, and 2 when the request fails (callback false). Both failures show the same
    /// fixed error dialog.
    /// </summary>
    private void CallBackBuyPackage(bool callback)
    {
        if (callback)
        {
            if (APIRequest.instance.buyPackage.resultCode == 1)
            {
                Debug.Log("BUY SUCSESS");
                CasePushNotificationCtrls.instance.CancelNotification_RegisterVip();
                CasePushNotificationCtrls.instance.SendNotification_BecameVip();
                // An embedded form never passes through OnEnter, so its panel is looked up on the
                // direct parent object.
                if (mParentPanle == null)
                {
                    mParentPanle = gameObject.transform.parent.gameObject.GetComponent<RegisterPanelCtrl>();
                }
                if (mIsPopup)
                {
                    gameObject.SetActive(false);
                    mSucessPopup.GetComponent<RewardConfirmationPopup>().OnEnter(mParentPanle);
                    mSucessPopup.GetComponent<RewardConfirmationPopup>().SetData(mInputName.text, mInputPhone.text,
                        mInputAddress.text);
                    // Marking the panel as registered stops OnQuit from offering the keep-user
                    // popup.
                    mParentPanle.OnUserRegistered();
                }
                else
                {
                    mSucessPopup.GetComponent<RewardConfirmationPopup>().OnEnter(mStaticRegisterPanel);
                    mSucessPopup.GetComponent<RewardConfirmationPopup>().SetData(mInputName.text, mInputPhone.text,
                        mInputAddress.text);
                    mStaticRegisterPanel.OnUserRegistered();
                }
                UsingFirebaseAnalytic.instance.RegisterResult(mTrackingLine, mAB_Key, 0);
            }
            else
            {
                UsingFirebaseAnalytic.instance.RegisterResult(mTrackingLine, mAB_Key, 1);
                PopupManager.PopUpDialog("Thông báo","Có lỗi xảy ra vui lòng thử lại sau!","Đóng","","",PopupManager.DialogType.OkDialog,null,()=>{},null,null);
            }
        }
        else
        {
            UsingFirebaseAnalytic.instance.RegisterResult(mTrackingLine, mAB_Key, 2);
            PopupManager.PopUpDialog("Thông báo","Có lỗi xảy ra vui lòng thử lại sau!","Đóng","","",PopupManager.DialogType.OkDialog,null,()=>{},null,null);
        }
    }

    private void Update()
    {
        // Example: at 21:15:30 local time, left is 2:44:30 and the text reads 00:02:44:30, with
        // the leading 00 as fixed text. Exactly at midnight left is a full day whose Hours part is
        // 0, so the text shows 00:00:00:00.
        var timeNow = System.DateTime.Now;
        // Shows the time left until midnight.
        var left = timeNow.Date.AddDays(1) - timeNow;
        var h = left.Hours;
        var m = left.Minutes;
        var s = left.Seconds;

        mCountDownTxt.GetComponent<TextMeshProUGUI>().text = "00:" + h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");


        // The checks run in field order, so if more than one field reports focus, the last one's
        // offset wins.
        var isFocus = false;
        var offSetPos = 0f;
        if (mInputName.isFocused)
        {
            isFocus = true;
            offSetPos = 800f;
        }
        if (mInputPhone.isFocused)
        {
            isFocus = true;
            offSetPos = 750f;
        }

        if (mInputAddress.isFocused)
        {
            isFocus = true;
            offSetPos = 680f;
        }

        if (isFocus)
        {
            mIsFocused = true;
            var height = GetKeyboardHeight();
            // The offset is max(0, keyboard height minus the field's threshold), scaled by
            // Screen.width/750. Example: a height of 1000 on the phone field gives 250, which
            // becomes 500 on a 1500-pixel-wide screen. Clamp with the value itself as max acts
            // only as a lower bound of 0.
            var offSetDelta = height - offSetPos;
            offSetDelta = Mathf.Clamp(offSetDelta, 0, offSetDelta);
            offSetDelta *= (Screen.width * 1.0f / 750f);
            Debug.Log("virtual keyboard hight: " + height);
            var pos = mMainObj.GetComponent<RectTransform>().anchoredPosition;
            pos.y = offSetDelta;
            mMainObj.GetComponent<RectTransform>().anchoredPosition = pos;
            HideImageBackgroundFromiOS(true, pos);
            return;
        }

        // With no field focused, the form returns to its resting position on every frame.
        mMainObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        HideImageBackgroundFromiOS(false, new Vector2(0, 0));
    }

    private void HideImageBackgroundFromiOS(bool isFocused, Vector2 currentPos)
    {
    }

    public int GetKeyboardHeight()
    {
        return 0;
    }

}
