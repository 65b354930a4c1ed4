/*
 * Signs in through the login screen with the seeded email and password. Success must switch to
 * Home and store the user id, profile id and token in PlayerPrefs. Refused attempts must show why
 * and keep the Login scene, whether the cause is a wrong password, a blank one or no network.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class SignInTests
    {
        [Fact]
        public void SeededEmailAndPasswordSignInAndLoadHome()
        {
            using var app = new AppRun();
            // The email is sent with Next before the password field is used.
            app.Do("type InputEmail be.an@example.com", "click BtnNext", "type InputPassword hoctienganh", "click BtnLogin", "wait 1");

            Assert.Equal("Home", SceneManager.GetActiveScene().name);
            Assert.Equal(1001, PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1));
            Assert.Equal(2001, PlayerPrefs.GetInt(DataInfo.KEY_PROFILE_ID, -1));
            Assert.NotEqual("", PlayerPrefs.GetString(DataInfo.KEY_TOKEN, ""));
            Assert.Equal(0, APIRequest.instance.userInfo.info.days_vip);
        }

        [Fact]
        public void RefusedSignInShowsWhyAndStays()
        {
            using var app = new AppRun();
            app.Do("type InputEmail be.an@example.com", "click BtnNext", "type InputPassword sai", "click BtnLogin", "wait 1");
            // Screen lines read as name, two spaces, the component in brackets, two spaces, then
            // the quoted text.
            Assert.Contains("TextError  [Text]  \"Mật khẩu không đúng\"", app.Screen);
            Assert.Contains("ImgError", app.Screen);

            // A password of only spaces counts as empty and gets its own message.
            app.Do("type InputPassword    ", "click BtnLogin", "wait 1");
            Assert.Contains("TextError  [Text]  \"Vui lòng nhập mật khẩu\"", app.Screen);

            // No network is set before the third try, so the valid password gets a connection
            // error dialog, which Button1 closes.
            Application.internetReachability = NetworkReachability.NotReachable;
            app.Do("type InputPassword hoctienganh", "click BtnLogin", "wait 1");
            Assert.Contains("Không thể kết nối tới máy chủ", app.Screen);
            app.Do("click PopupDialog/Button1");
            Assert.DoesNotContain("PopupDialog", app.Screen);
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
        }
    }
}
