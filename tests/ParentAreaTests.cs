/*
 * Covers the parent gate and the parent area behind it: live classes, the policy link and device
 * management. PassGate answers the gate from the question on screen and is also used by the order
 * tests. The device test edits app.Server.Users between clicks so that a single run covers the
 * server's not-found reply and then a real delete.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ParentAreaTests
    {
        /// <summary>Answers the parent gate's multiplication as a parent would, from the screen.</summary>
        internal static AppRun PassGate(AppRun app)
        {
            // Takes the question text between the first quotes, collects every run of digits and
            // types the product of the first two. For a question with 3 and 4 it types 12, then
            // confirms and waits 4 s for the area to open.
            var q = app.Lines("Gate/Question").Single().Split('"')[1];
            var nums = System.Text.RegularExpressions.Regex.Matches(q, @"\d+").Select(m => int.Parse(m.Value)).ToArray();
            return app.Do("type InputAnswer " + nums[0] * nums[1], "click BtnXacNhan", "wait 4");
        }

        [Fact]
        public void TheParentButtonAsksTheGateThenOpensTheParentAreaAndBackReturnsHome()
        {
            using var app = new AppRun().SignIn().Do("click BtnCloseIntro", "click BtnInfoParent");
            // A wrong answer of 1 shows the retry message and keeps the parent panel closed.
            app.Do("type InputAnswer 1", "click BtnXacNhan");
            Assert.Contains(app.Lines("Gate/Message"), l => l.Contains("thử lại"));
            Assert.False(HomeManager.instance.PanelInfoParent.activeSelf);

            PassGate(app);
            Assert.True(HomeManager.instance.PanelInfoParent.activeSelf);
            Assert.DoesNotContain("PanelParentLock", app.Screen);
            // The policy button opens its page through Application.OpenURL, which the log records.
            app.Do("click BtnChinhSach");
            Assert.Contains("[OpenURL] https://www.learnapp.example/chinh-sach-bao-mat", app.Log.ToString());

            app.Do("click BtnBackParent", "wait 4");
            Assert.True(HomeManager.instance.PanelUnit.activeSelf);
        }

        [Fact]
        public void TheLiveClassPanelShowsAClasssPageAndBackClosesIt()
        {
            using var app = new AppRun();
            // The Tutorial flag is set before SignIn, so BtnLiveClass can be clicked without
            // closing an intro.
            PlayerPrefs.SetInt("Tutorial", 1);
            app.SignIn().Do("click BtnLiveClass");
            Assert.Contains("PanelListLiveClass/InfoLop1/Text", app.Screen);
            // Switching to class 2 replaces the class 1 info rather than adding to it.
            app.Do("click BtnLop2");
            Assert.Contains("PanelListLiveClass/InfoLop2/Text", app.Screen);
            Assert.DoesNotContain("InfoLop1", app.Screen);
            app.Do("click BtnBackLiveClass");
            Assert.DoesNotContain("PanelListLiveClass", app.Screen);
        }

        [Fact]
        public void TheDevicesPanelListsTheUsersDevicesAndDeletesAnotherOnYes()
        {
            using var app = new AppRun().SignIn().Do("click BtnCloseIntro", "click BtnInfoParent");
            PassGate(app).Do("click BtnQuanLyThietBi", "wait 1");
            Assert.Equal(2, app.Lines("Device(Clone)/NameDevice").Length);
            Assert.Contains(app.Lines("DeviceCurrent"), l => l.EndsWith("\"Thiết bị hiện tại\""));
            // Two devices are listed but only one has a delete button, because the current device
            // gets the label instead.
            Assert.Single(app.Lines("Device(Clone)/BtnDelete/Text"));

            app.Do("click BtnDelete");
            Assert.Contains(app.Lines("PopupDialog/Title"), l => l.EndsWith("\"Xóa thiết bị\""));
            // Button1 cancels, so both devices are still listed.
            app.Do("click PopupDialog/Button1");
            Assert.Equal(2, app.Lines("Device(Clone)/NameDevice").Length);

            // Removing the other device on the server before confirming makes the delete fail with
            // a not-found message. The waiting spinner must not be left on screen.
            var other = app.Server.Users[0].devices.Single(d => d.device_id != SystemInfo.deviceUniqueIdentifier);
            app.Server.Users[0].devices.Remove(other);
            app.Do("click BtnDelete", "click PopupDialog/Button2", "wait 1");
            Assert.Contains(app.Lines("PopupDialog/Message"), l => l.EndsWith("\"Không tìm thấy thiết bị\""));
            Assert.DoesNotContain("WaitingCycle", app.Screen);
            // The device is put back and the dialog closed, so the next delete can succeed.
            app.Server.Users[0].devices.Add(other);
            app.Do("click PopupDialog/Button1");

            app.Do("click BtnDelete", "click PopupDialog/Button2", "wait 1");
            Assert.Single(app.Lines("Device(Clone)/NameDevice"));
            // The devices API must now list only this machine's deviceUniqueIdentifier.
            var listed = app.Api("devices", ("userId", "1001"), ("token", PlayerPrefs.GetString(DataInfo.KEY_TOKEN)))["data"]["devices"];
            Assert.Equal(new[] { SystemInfo.deviceUniqueIdentifier }, listed.Select(d => (string)d["device_id"]).ToArray());
        }
    }
}
