/*
 * Second confirmation step, opened after a successful registration. SetData receives the name,
 * phone and address from the register form, and the user must fill two more fields before the
 * purchase is sent again with ApiBuyPackageV2. The request carries only the values from SetData;
 * the two fields here just have to be non-empty. On submit the popup hides itself and opens the
 * RegisterSuccessCtrl at once, and Update moves the form for a focused field in the same way as
 * RegisterPopupCtrl.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class RewardConfirmationPopup : MonoBehaviour
{

    public InputField mInputFild1;
    public InputField mInputFild2;

    private string mAB_Key;
    private RegisterPanelCtrl mParentPanle;

    public GameObject mErrorText;
    public GameObject mCountDownTxt;
    public GameObject mSucessPopup;

    public RegisterPanelCtrl mStaticRegisterPanel;

    public GameObject mMainObj;
    private List<InputField> mInputFieldsInSection;

    public AudioClip mConfirmVoice;

    /// <summary>
    /// Values from SetData. RegisterPopupCtrl calls OnEnter and then SetData, so these are in place
    /// before OnRegister can run.
    /// </summary>
    private string mName;
    private string mPhoneNumbers;
    private string mAddres;

    // Start is called before the first frame update
    private void Start()
    {

        var childCount = mErrorText.transform.childCount;
        for (var i = 0; i < childCount; i++) mErrorText.transform.GetChild(i).gameObject.SetActive(false);

        mInputFieldsInSection = new List<InputField> { mInputFild1, mInputFild2 };
    }

    public void SetData(string name, string phone, string address)
    {
        mName = name;
        mPhoneNumbers = phone;
        mAddres = address;
    }

    public void OnEnter(RegisterPanelCtrl parrent)
    {
        // Plays the confirmation voice on every open, then hides the error labels and clears both
        // fields.
        SoundManager.instance.PlayClip(mConfirmVoice);
        mParentPanle = parrent;
        gameObject.SetActive(true);
        var childCount = mErrorText.transform.childCount;
        for (var i = 0; i < childCount; i++) mErrorText.transform.GetChild(i).gameObject.SetActive(false);

        mInputFild1.text = "";
        mInputFild2.text = "";

    }

    private bool mIsFocused;
    public void OnClose()
    {
        // Only hides the popup and logs a denial event; unlike submitting, it opens nothing else.
        gameObject.SetActive(false);
        UsingFirebaseAnalytic.instance.SendTrackingEvent("COD_confirm2_Denied");
    }

    public void OnRegister()
    {
        var childCount = mErrorText.transform.childCount;
        for (var i = 0; i < childCount; i++) mErrorText.transform.GetChild(i).gameObject.SetActive(false);

        var input1 = mInputFild1.text;
        var input2 = mInputFild2.text;

        var isValidate = true;
        // Error labels 0 and 1 match the two fields. An empty field blocks the request without
        // sending any analytics event.
        if (input1 == "")
        {
            mErrorText.transform.GetChild(0).gameObject.SetActive(true);
            isValidate = false;
        }

        if (input2 == "")
        {
            mErrorText.transform.GetChild(1).gameObject.SetActive(true);
            isValidate = false;
        }

        if (isValidate)
        {
            var userId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
            var token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
            // Fires the request and, without waiting for its answer, hides this popup and opens
            // the success popup with the stored panel, whose close resumes the panel's video.
            StartCoroutine(APIRequest.instance.ApiBuyPackageV2(mName, mPhoneNumbers, mAddres, "1", "", "", "1", userId.ToString(), token, "", "", "", "", CallBackBuyPackage));
            gameObject.SetActive(false);
            mSucessPopup.GetComponent<RegisterSuccessCtrl>().OnEnter(mParentPanle);
            UsingFirebaseAnalytic.instance.SendTrackingEvent("COD_confirm2_success");
        }
    }

    private void CallBackBuyPackage(bool callback)
    {

    }


    private void Update()
    {
        var isFocus = false;
        var offSetPos = 0f;
        if (mInputFild1.isFocused)
        {
            isFocus = true;
            offSetPos = 800f;
        }
        if (mInputFild2.isFocused)
        {
            isFocus = true;
            offSetPos = 750f;
        }
        

        if (isFocus)
        {
            mIsFocused = true;
            var height = GetKeyboardHeight();
            var offSetDelta = height - offSetPos;
            offSetDelta = Mathf.Clamp(offSetDelta, 0, offSetDelta);
            // Uses the same offset rule as RegisterPopupCtrl: max(0, height minus 800 or 750),
            // scaled by Screen.width/750.
            offSetDelta *= (Screen.width * 1.0f / 750f);
            Debug.Log("virtual keyboard hight: " + height);
            var pos = mMainObj.GetComponent<RectTransform>().anchoredPosition;
            pos.y = offSetDelta;
            mMainObj.GetComponent<RectTransform>().anchoredPosition = pos;
            return;
        }

        mMainObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public int GetKeyboardHeight()
    {
        return 0;
    }

}
