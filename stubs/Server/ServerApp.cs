// Stand-in of the app's web server: one endpoint for each Api* call of the app's APIRequest, JSON in the
// shapes the app reads. Sign-in checks the password; a signed-in device joins the user's devices.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace LearnServer
{
    public static class ServerApp
    {
        public static string DefaultDataDir => Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>Builds the server on the given URL (port 0 picks a free one) over a copy of the seed data.</summary>
        public static WebApplication Build(string url, string dataDir)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            var app = builder.Build();
            var state = State.Load(dataDir);

            app.MapPost("/api/login/email", (HttpRequest req) =>
            {
                var f = req.Form;
                var user = state.Users.FirstOrDefault(u => string.Equals(u.email, f["email"], StringComparison.OrdinalIgnoreCase));
                if (user == null) return Json(new { resultCode = 0, message = "Email chưa được đăng ký" });
                if (user.password != f["password"]) return Json(new { resultCode = 0, message = "Mật khẩu không đúng" });
                user.token = Guid.NewGuid().ToString("N");
                string deviceId = f["device_id"];
                if (!string.IsNullOrEmpty(deviceId) && !user.devices.Any(d => d.device_id == deviceId))
                    user.devices.Add(new Device { device_id = deviceId, device_model = f["device_model"] });
                return Json(new
                {
                    resultCode = 1,
                    message = "Đăng nhập thành công",
                    data = new { token = user.token, userId = user.userId, profileId = user.profileId, name = user.name, userInfo = user.userInfo }
                });
            });
            return app;
        }

        static IResult Json(object o) => Results.Content(JsonConvert.SerializeObject(o), "application/json");
    }
}
