// The host's part: the builder of each scene the app loads (scene files are not written).
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public const string First = "Login";

        /// <summary>Registers every scene builder with the engine stand-in.</summary>
        public static void Register()
        {
            Player.RegisterScene("Login", BuildLogin);
            Player.RegisterScene("Home", HomeScene.Build);
        }

        /// <summary>Email sign-in: the email step, then the password step (GlobalSignUpPass).</summary>
        static void BuildLogin()
        {
            var canvas = Ui.Canvas("Canvas");

            var email = Ui.Node(canvas, "PanelEmail").AddComponent<RegisterLoginController>();
            Ui.Label(email.transform, "Title", "Đăng nhập bằng email");
            email.email = Ui.TmpInput(email.transform, "InputEmail");
            Ui.Button(email.transform, "BtnNext", "Tiếp tục", email.OnClickNext);

            var passGo = Ui.Node(canvas, "PanelPassword");
            passGo.SetActive(false);
            var pass = passGo.AddComponent<GlobalSignUpPass>();
            pass.textEmail = Ui.TmpLabel(passGo.transform, "TextEmail");
            pass.password = Ui.TmpInput(passGo.transform, "InputPassword");
            pass.imgError = Ui.Image(passGo.transform, "ImgError", "icon_error").gameObject;
            pass.error = Ui.TmpLabel(passGo.transform, "TextError");
            Ui.Button(passGo.transform, "BtnLogin", "Đăng nhập", pass.LoginUserNameAndPasswordGlobal);
            Ui.Button(passGo.transform, "BtnForgot", "Quên mật khẩu?", pass.OnClickResetPass);
            Ui.Button(passGo.transform, "BtnBack", "Quay lại", pass.OnClickBack);
            pass.panelSigUp = email.gameObject;
            email.panelPassword = pass;

            var reset = Ui.Node(canvas, "PanelResetPass");
            reset.SetActive(false);
            Ui.Label(reset.transform, "Title", "Quên mật khẩu");
            pass.panelResetPass = reset;
        }
    }
}
