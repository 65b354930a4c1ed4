using UnityEngine;

/// <summary>
/// Email step of email sign-in: hands the typed email to the password step (GlobalSignUpPass) and
/// opens it.
/// </summary>
public class RegisterLoginController : MonoBehaviour
{
    public static bool isShowLoginPanelNow;

    public TMPro.TMP_InputField email;
    public GlobalSignUpPass panelPassword;

    public void OnClickNext()
    {
        panelPassword.username = email.text.Trim();
        panelPassword.gameObject.SetActive(true);
        gameObject.SetActive(false);
    }
}
