/*
 * Password step of an email login. When the panel is enabled, it shows the username that was set
 * beforehand and clears the previous password and error. The login action checks connectivity
 * first, then rejects a blank password. Otherwise it shows the spinner and starts the login
 * coroutine, whose callback either shows an error or loads the Home scene asynchronously. Back
 * returns to the sign-up panel, and reset-password records an analytics event before opening the
 * reset panel.
 */
using Lean.Localization;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GlobalSignUpPass : MonoBehaviour
{
    public TMPro.TMP_InputField password;
    public GameObject panelSigUp;
    public TMPro.TMP_Text error;
    public string username;
    public GameObject imgError;
    public TMPro.TMP_Text textEmail;
    public GameObject panelResetPass;

    // Use this for initialization
    void Start()
    {
    }
    void OnEnable()
    {
        // The username has to be assigned before this panel is enabled, because it is copied into
        // the label only at that point.
        textEmail.text = username;
        password.text = "";
        error.text = "";
        imgError.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnClickBack()
    {
        panelSigUp.SetActive(true);
        gameObject.SetActive(false);
    }

    public void LoginUserNameAndPasswordGlobal()
    {
        //Đăng nhập vào tài khoản bằng UserName(email) và Password đã đăng ký
        error.text = "";
        imgError.SetActive(false);

        // The connectivity check runs before the blank-password check, so an offline user sees the
        // network popup even when the field is empty.
        if (CheckInternetConnection.CheckConnectionNow())
        {
            if (!ValidateInputText(password.text))
            {
                {
                    error.text = LeanLocalization.GetTranslationText("global/Enter_your_pass");
                    error.gameObject.SetActive(true);
                    imgError.SetActive(true);
                    return;
                }
            }
            WaitingCycle.WaitingForResponse(null);
            StartCoroutine(
                APIRequest.instance.ApiLoginByEmailAndPassword(username, password.text, LoginGlobalSuccess));

        }
        else
        {
            PopupNetworkingWarning();
        }
    }

    /// <summary>
    /// result 0 shows message as the error text and 1 goes Home; any other value only hides the
    /// spinner.
    /// </summary>
    private void LoginGlobalSuccess(int result, string message, string name)
    {
        switch (result)
        {
            case 0:
                // error
                error.text = message;
                error.gameObject.SetActive(true);
                imgError.SetActive(true);
                break;
            case 1:
                GoToHomeScene();
                break;
        }
        // On success this hides the spinner right after the scene load starts. LoadSceneCompleted
        // hides it again once the load finishes.
        WaitingCycle.HideCycle();
    }

    private void GoToHomeScene()
    {
        //Chuyển qua màn hinh Home
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("Home");
        // The completed event fires after the Home scene has finished loading.
        asyncOperation.completed += LoadSceneCompleted;
    }

    private void LoadSceneCompleted(AsyncOperation asyncOperation)
    {
        WaitingCycle.HideCycle();
    }


    #region Check input text

    bool ValidateInputText(string text)
    {
        // A password made only of spaces counts as missing, just like an empty or null one.
        if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
        {
            return false;
        }

        return true;
    }
    #endregion

    private void PopupNetworkingWarning()
    {
        //Popup thông báo lỗi kiểm tra kết nối mạng
        PopupManager.PopUpDialog(LeanLocalization.GetTranslationText("common/notification"),
            LeanLocalization.GetTranslationText("message/unknownNetworkError"),
            LeanLocalization.GetTranslationText("common/close"), "", "",
            PopupManager.DialogType.OkDialog, null, () => { });
    }

    /// <summary>
    /// Records the reset-password analytics event, then opens the reset panel on top of the current
    /// one.
    /// </summary>
    public void OnClickResetPass()
    {
        UsingFirebaseAnalytic.instance.ResetPassword();
        panelResetPass.SetActive(true);
    }
}
