// The host's part: the builder of each scene the app loads (scene files are not written).
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Maps scene names to the methods that build them, with Register doing the mapping.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Must match the name Register uses for BuildLogin.
        /// </summary>
        public const string First = "Login";

        /// <summary>Registers every scene builder with the engine stand-in.</summary>
        public static void Register()
        {
            // Login is built in this class, and every other scene is built by its own scene class.
            Player.RegisterScene("Login", BuildLogin);
            Player.RegisterScene("Home", HomeScene.Build);
            Player.RegisterScene("Game", GameScene.Build);
            Player.RegisterScene("PartRating", GameScene.BuildPartRating);
            Player.RegisterScene("Categories", CategoryScene.Build);
            Player.RegisterScene("CategoryDetail", CategoryScene.BuildDetail);
        }

        /// <summary>Email sign-in: the email step, then the password step (GlobalSignUpPass).</summary>
        static void BuildLogin()
        {
            var canvas = Ui.Canvas("Canvas");

            // The email step starts visible, and its RegisterLoginController reads the TMP input
            // set here.
            var email = Ui.Node(canvas, "PanelEmail").AddComponent<RegisterLoginController>();
            Ui.Label(email.transform, "Title", "Đăng nhập bằng email");
            email.email = Ui.TmpInput(email.transform, "InputEmail");
            Ui.Button(email.transform, "BtnNext", "Tiếp tục", email.OnClickNext);

            // The password panel is deactivated before GlobalSignUpPass is added, so Unity delays
            // that component's Awake until the panel is shown.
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
            // The two steps point to each other: the email controller holds the password
            // controller, and the password controller holds the email panel for going back.
            pass.panelSigUp = email.gameObject;
            email.panelPassword = pass;

            // the reminder scheduler, kept across scenes; its series as a scene file would hold them
            var reminders = Ui.Node(null, "Reminders");
            // Kept inactive while the list is filled and activated at the end, so the scheduler's
            // Awake and OnEnable see the full series.
            reminders.SetActive(false);
            var push = reminders.AddComponent<CasePushNotificationCtrls>();
            // GameNotificationsManager is added to the same object and assigned to the manager
            // field by name.
            Ui.Set(push, "manager", reminders.AddComponent<NotificationSamples.GameNotificationsManager>());
            string[][] series =
            {
                new[] { "Chào mừng con!", "Đăng nhập để bắt đầu học nhé." },
                new[] { "Bài học đầu tiên đang chờ con", "Cùng học phần 1 của bài 1 nào!" },
                new[] { "Con sắp xong phần 1 rồi", "Hoàn thành phần 1 để nhận sao nhé." },
                new[] { "Phần 2 đang chờ con", "Cùng học tiếp phần 2 nào!" },
                new[] { "Chỉ còn phần 3 thôi", "Học nốt phần 3 để xong bài 1 nhé." },
                new[] { "Học không giới hạn", "Đăng ký VIP để mở khoá tất cả bài học." },
                new[] { "Chúc mừng con đã là VIP", "Tất cả bài học đã mở, cùng học nhé!" },
            };
            // Each series entry becomes one UserNotification with a single detail. Ids step by 100
            // from the index, so entry 0 is 100 and entry 6 is 700.
            for (int i = 0; i < series.Length; i++)
                push.userNotificationAll.userNotifications.Add(new UserNotification
                {
                    id = (i + 1) * 100,
                    notificationDetails = new[] { new NotificationDetails { title = series[i][0], subTitle = "", content = series[i][1] } }
                });
            reminders.SetActive(true);

            // The reset panel starts hidden and is passed to the password controller, which opens
            // it from the forgot-password button.
            var reset = Ui.Node(canvas, "PanelResetPass");
            reset.SetActive(false);
            Ui.Label(reset.transform, "Title", "Quên mật khẩu");
            pass.panelResetPass = reset;
        }
    }
}
