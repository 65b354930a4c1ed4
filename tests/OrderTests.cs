/*
 * Drives the order form reached from the parent area. It checks that validation blocks an empty
 * form, that an order reaches app.Server.Orders and that the confirmation and success screens
 * follow. The second test selects the notice layout by pointing the FIREBASE_REMOTE_CONFIG
 * environment variable at a temporary JSON file before the run starts. It clears that variable in
 * finally so other tests are not affected.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class OrderTests
    {
        [Fact]
        public void TheOrderPageChecksTheFormThenSendsTheOrderAndOpensTheConfirmation()
        {
            using var app = new AppRun().SignIn().Do("click BtnCloseIntro", "click BtnInfoParent");
            ParentAreaTests.PassGate(app).Do("click BtnDangKyMua", "wait 2");
            // The phone field comes prefilled from the signed-in user.
            Assert.Contains(app.Lines("FormCore/Main/InputPhone"), l => l.EndsWith("\"0912345678\""));

            // Registering with name and address empty shows an error line and sends nothing to the
            // server.
            app.Do("click FormCore/Main/BtnRegister", "wait 1");
            Assert.Contains("FormCore/Main/Errors/Error", app.Screen);
            Assert.Empty(app.Server.Orders);

            app.Do("type FormCore/Main/InputName Nguyễn Văn Bình", "type FormCore/Main/InputAddress 12 Hàng Bài, Hà Nội",
                "click FormCore/Main/BtnRegister", "wait 2");
            Assert.Contains("FormCore/Confirmation/Main/BtnConfirm", app.Screen);
            var order = Assert.Single(app.Server.Orders);
            Assert.Equal("Nguyễn Văn Bình|0912345678|12 Hàng Bài, Hà Nội", $"{order["name"]}|{order["phone"]}|{order["address"]}");
            // Sending an order leaves days_vip at 0, while reminder #700 is scheduled right away.
            Assert.Equal(0, (int)APIRequest.instance.userInfo.info.days_vip);
            Assert.Contains("scheduled #700 \"Chúc mừng con đã là VIP\"", app.Log.ToString());

            app.Do("type InputConfirm1 Nguyễn Văn Bình", "type InputConfirm2 12 Hàng Bài, Hà Nội", "click BtnConfirm", "wait 1");
            Assert.Contains("FormCore/Success/Info", app.Screen);
            app.Do("click BtnCloseSuccess", "wait 1");
            Assert.DoesNotContain("FormCore/Success", app.Screen);
            Assert.Contains("PanelDangKyMua(Clone)/BtnQuitOrder", app.Screen);

            // the popup form hides itself on an accepted order; its confirmation opens beside it
            app.Do("click BtnOpenRegister", "wait 0.1");
            // The countdown text parses as a TimeSpan once its first three characters are dropped.
            // It must match the time left until midnight within two seconds.
            var countDown = System.TimeSpan.Parse(app.Lines("RegisterPopup/Main/CountDown").Single().Split('"')[1].Substring(3));
            Assert.InRange((System.DateTime.Today.AddDays(1) - System.DateTime.Now - countDown).TotalSeconds, -2, 2);
            app.Do("type RegisterPopup/Main/InputName Nguyễn Văn Bình", "type RegisterPopup/Main/InputAddress 12 Hàng Bài, Hà Nội",
                "click RegisterPopup/Main/BtnRegister", "wait 2");
            // Orders held a single entry after the first register and now holds three, so the
            // later steps added two.
            Assert.Equal(3, app.Server.Orders.Count);
            Assert.Contains("PanelDangKyMua(Clone)/Confirmation/Main/BtnConfirm", app.Screen);
        }
    
        [Fact]
        public void QuittingBeforeOrderingAsksToStayOnceAndTheNoticeLayoutShowsOthersOrders()
        {
            var config = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(config, "{ \"RegisterABOptimizeIAP\": \"Register_Op_2\" }");
            System.Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", config);
            try
            {
                using var app = new AppRun().SignIn().Do("click BtnCloseIntro", "click BtnInfoParent");
                // The twelve-second wait gives the notice layout time to show its alert about
                // other users' orders.
                ParentAreaTests.PassGate(app).Do("click BtnDangKyMua", "wait 12");
                Assert.Contains("BodyNotice/Text", app.Screen);
                Assert.Contains(app.Lines("PopupNotice/Alert"), l => l.Contains("đã đăng ký"));

                // The first quit is caught by the keep-user popup. After it is closed, a second
                // quit does close the panel, and the chosen ab_key shows in the log.
                app.Do("click BtnQuitOrder", "wait 1");
                Assert.Contains("KeepUserPopup/BtnKeepClose", app.Screen);
                app.Do("click BtnKeepClose", "click BtnQuitOrder", "wait 1");
                Assert.DoesNotContain("PanelDangKyMua(Clone)", app.Screen);
                Assert.Contains("\"ab_key\":\"Register_Op_2\"", app.Log.ToString());
            }
            finally { System.Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", null); }
        }
    }
}
