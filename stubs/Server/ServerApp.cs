// Stand-in of the app's web server: one endpoint for each Api* call of the app's APIRequest, JSON in the
// shapes the app reads. Sign-in checks the password; a signed-in device joins the user's devices.
using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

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
            var state = State.Load(dataDir);
            builder.Services.AddSingleton(state);
            var app = builder.Build();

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
                    data = new
                    {
                        token = user.token, userId = user.userId, profileId = user.profileId, name = user.name,
                        userInfo = user.userInfo, profile = user.Profile(), config = new { data = Config(state) }
                    }
                });
            });

            app.MapPost("/api/levels", () => Json(new { resultCode = 1, data = state.Levels }));

            app.MapPost("/api/units", (HttpRequest req) =>
            {
                var units = state.Units[(string)req.Form["levelId"]];
                if (units == null) return Json(new { resultCode = 0, message = "Không có cấp độ này" });
                var user = state.UserByProfile(req.Form["profileId"]) ?? state.UserById(req.Form["userId"]);
                return Json(new { resultCode = 1, data = units, profile = user?.Profile() });
            });

            app.MapPost("/api/parts", (HttpRequest req) =>
            {
                var lesson = state.Parts[(string)req.Form["lessonId"]];
                return lesson == null ? Json(new { resultCode = 0, message = "Không có bài học này" }) : Json(new { resultCode = 1, data = lesson });
            });

            app.MapPost("/api/games", (HttpRequest req) =>
            {
                var steps = state.Steps[(string)req.Form["partId"]];
                return steps == null ? Json(new { resultCode = 0, message = "Không có phần học này" }) : Json(new { resultCode = 1, data = new { games = steps } });
            });

            app.MapPost("/api/points", (HttpRequest req) =>
            {
                var f = req.Form;
                var user = state.UserByProfile(f["profileId"]);
                if (!SignedIn(user, req)) return Expired;
                string lessonId = f["lessonId"];
                var lessonParts = ((JArray)state.Parts[lessonId]?["parts"] ?? new JArray()).Select(p => (string)p["id"]);
                var levelLessons = ((JArray)state.Units[(string)f["levelId"]] ?? new JArray()).SelectMany(u => u["lessons"]).Select(l => (string)l["id"]);
                user.KeepPoint(f["levelId"], f["unitId"], lessonId, f["partId"], float.Parse(f["point"], System.Globalization.CultureInfo.InvariantCulture), lessonParts, levelLessons,
                    string.IsNullOrEmpty(f["listStep"]) ? new JObject() : JObject.Parse(f["listStep"]));
                return Json(new { resultCode = 1, message = "Đã lưu điểm" });
            });

            app.MapPost("/api/report/lesson", (HttpRequest req) =>
            {
                var user = state.UserByProfile(req.Form["profileId"]);
                if (!SignedIn(user, req)) return Expired;
                return Json(new { resultCode = 1, data = Report.Of(state, user, req.Form["lessonId"]) });
            });

            app.MapPost("/api/stickers", () => Json(new { resultCode = 1, data = state.Stickers }));

            app.MapPost("/api/devices", (HttpRequest req) =>
            {
                var user = state.UserById(req.Form["userId"]);
                if (!SignedIn(user, req)) return Expired;
                return Json(new { resultCode = 1, data = new { devices = user.devices } });
            });

            app.MapPost("/api/devices/delete", (HttpRequest req) =>
            {
                var user = state.UserById(req.Form["userId"]);
                if (!SignedIn(user, req)) return Expired;
                int removed = user.devices.RemoveAll(d => d.device_id == req.Form["deviceId"]);
                return Json(removed > 0 ? new { resultCode = 1, message = "Đã xoá thiết bị" } : new { resultCode = 0, message = "Không tìm thấy thiết bị" });
            });

            app.MapPost("/api/orders", (HttpRequest req) =>
            {
                var f = req.Form;
                var user = state.UserById(f["userId"]);
                if (!SignedIn(user, req)) return Expired;
                if (new[] { "name", "phone", "address" }.Any(k => string.IsNullOrWhiteSpace(f[k])))
                    return Json(new { resultCode = 0, message = "Thiếu thông tin đặt hàng" });
                state.Orders.Add(new JObject { ["userId"] = user.userId, ["name"] = f["name"].ToString(), ["phone"] = f["phone"].ToString(),
                    ["address"] = f["address"].ToString(), ["packageId"] = f["packageId"].ToString() });
                return Json(new { resultCode = 1, message = "Đã nhận đơn hàng, chúng tôi sẽ liên hệ với bố mẹ" });
            });

            app.MapPost("/api/categories", (HttpRequest req) =>
            {
                return Json(new { resultCode = 1, data = Learned(state.Library(req.Form["levelId"]), state.UserByProfile(req.Form["userId"])) });
            });

            app.MapPost("/api/categories/items", (HttpRequest req) =>
            {
                var group = state.Library(req.Form["levelId"]).SelectMany(c => c["items"]).FirstOrDefault(g => (string)g["categoryId"] == req.Form["categoryId"]);
                return group == null ? Json(new { resultCode = 0, message = "Không có danh mục này" })
                    : Json(new { resultCode = 1, data = Learned(group["items"], state.UserByProfile(req.Form["userId"])) });
            });

            app.MapPost("/api/categories/games", (HttpRequest req) =>
            {
                var games = state.Categories["topics"][(string)req.Form["unitId"]];
                return games == null ? Json(new { resultCode = 0, message = "Không có chủ đề này" })
                    : Json(new { resultCode = 1, data = Learned(games, state.UserByProfile(req.Form["userId"])) });
            });

            app.MapPost("/api/game", (HttpRequest req) =>
            {
                var game = state.Categories["games"][(string)req.Form["id"]];
                return game == null ? Json(new { resultCode = 0, message = "Không có bài này" }) : Json(new { resultCode = 1, data = game });
            });

            app.MapPost("/api/categories/points", (HttpRequest req) =>
            {
                var f = req.Form;
                var user = state.UserByProfile(f["profileId"]);
                if (!SignedIn(user, req)) return Expired;
                user.categoryPoints[(string)f["stepId"]] = new JObject { ["point"] = int.Parse(f["point"]), ["unitId"] = f["unitId"].ToString(), ["levelId"] = f["levelId"].ToString() };
                return Json(new { resultCode = 1, message = "Đã lưu điểm" });
            });

            app.MapPost("/api/log/{kind}", (string kind, HttpRequest req) =>
            {
                var entry = new JObject { ["kind"] = kind };
                foreach (var field in req.Form) entry[field.Key] = field.Value.ToString();
                state.Logs.Add(entry);
                return Json(new { resultCode = 1, message = "OK" });
            });

            // files of the static domains (thumbnails, theme images, packs); missing art is a blank image
            var files = Path.Combine(dataDir, "files");
            app.MapGet("/{**path}", (string path) =>
            {
                var full = Path.GetFullPath(Path.Combine(files, path ?? ""));
                if (full.StartsWith(Path.GetFullPath(files)) && File.Exists(full)) return Results.File(full);
                var ext = Path.GetExtension(full).ToLowerInvariant();
                if (ext == ".png" || ext == ".jpg") return Results.File(BlankPng, "image/png");
                if (ext == ".mp3") return Results.File(SilentMp3, "audio/mpeg");
                return ext == ".mp4" ? Results.File(new byte[16], "video/mp4") : Results.NotFound();
            });
            return app;
        }

        /// <summary>A copy of the items (at any depth) where each one the user has played has status 1.</summary>
        static JToken Learned(JToken items, User user)
        {
            var copy = items.DeepClone();
            foreach (var item in copy.SelectTokens("$..status").Select(s => (JObject)s.Parent.Parent).ToList())
                if (user?.categoryPoints[(string)item["id"]] != null) item["status"] = 1;
            return copy;
        }

        /// <summary>The config with the server's current time, as the app reads it.</summary>
        static JObject Config(State state)
        {
            var c = (JObject)state.Config.DeepClone();
            c["current_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return c;
        }

        static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        /// <summary>Two seconds of silence: 77 empty MPEG-1 layer III frames (128 kbit/s, 44.1 kHz).</summary>
        static readonly byte[] SilentMp3 = Enumerable.Range(0, 77).SelectMany(i =>
            new byte[] { 0xFF, 0xFB, 0x90, 0x64 }.Concat(new byte[413])).ToArray();

        /// <summary>Whether the request carries the user's current token (given at sign-in).</summary>
        static bool SignedIn(User user, HttpRequest req) => user != null && user.token == req.Form["token"];

        static readonly IResult Expired = Json(new { resultCode = 0, message = "Phiên đăng nhập đã hết hạn" });

        static IResult Json(object o) => Results.Content(JsonConvert.SerializeObject(o), "application/json");
    }
}
