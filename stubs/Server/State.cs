// Stand-in of the app's web server: its state, in memory, seeded from the JSON files of data/.
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LearnServer
{
    public class State
    {
        public List<User> Users = new List<User>();
        public JArray Levels;
        /// <summary>Units (with their lessons and activities) by server level id.</summary>
        public JObject Units;
        public JObject Config;
        /// <summary>Each lesson's info and parts, by lesson id.</summary>
        public JObject Parts;
        /// <summary>Each part's steps (the app's game data), by part id.</summary>
        public JObject Steps;
        public JArray Stickers;
        /// <summary>The category screen: each level's categories (levels), each game topic's games (topics), each item's game info (games).</summary>
        public JObject Categories;
        /// <summary>Logs the app sends (reports, download errors), newest last.</summary>
        public List<JObject> Logs = new List<JObject>();
        /// <summary>The VIP orders received (name, phone, address, package), newest last; none grants VIP days.</summary>
        public List<JObject> Orders = new List<JObject>();

        public static State Load(string dataDir)
        {
            JToken Read(string f) => JToken.Parse(File.ReadAllText(Path.Combine(dataDir, f)));
            return new State
            {
                Users = Read("users.json").ToObject<List<User>>(),
                Levels = (JArray)Read("levels.json"),
                Units = (JObject)Read("units.json"),
                Config = (JObject)Read("config.json"),
                Parts = (JObject)Read("parts.json"),
                Steps = (JObject)Read("steps.json"),
                Stickers = (JArray)Read("stickers.json"),
                Categories = (JObject)Read("categories.json")
            };
        }

        /// <summary>A level's categories (none for a level without a library).</summary>
        public JArray Library(string levelId) => (JArray)Categories["levels"][levelId] ?? new JArray();

        public User UserById(string userId) => Users.Find(u => u.userId.ToString() == userId);
        public User UserByProfile(string profileId) => Users.Find(u => u.profileId.ToString() == profileId);
    }

    public class User
    {
        public string email, password, name, token;
        public int userId, profileId;
        /// <summary>What the app keeps as userInfo: info (days_vip, phone) and users (the profiles).</summary>
        public JObject userInfo;
        public List<Device> devices = new List<Device>();
        /// <summary>Progress by server level id, in the shape of the app's profile.</summary>
        public JObject levelInfos = new JObject();
        /// <summary>The steps sent with each part's point (point, result by turn), by lesson id then step id.</summary>
        public JObject lessonSteps = new JObject();
        /// <summary>The points of the category items played (point, unitId, levelId), by item id.</summary>
        public JObject categoryPoints = new JObject();

        public object Profile() => new { data = new { levelInfos } };

        /// <summary>
        /// Keeps a part's point; when every part of the lesson has one, the lesson is finished with
        /// the mean of its parts' points, and the level once every lesson of it is finished.
        /// </summary>
        public void KeepPoint(string levelId, string unitId, string lessonId, string partId, float point, IEnumerable<string> lessonParts, IEnumerable<string> levelLessons, JObject steps)
        {
            var kept = (JObject)(lessonSteps[lessonId] ??= new JObject());
            foreach (var step in steps) kept[step.Key] = step.Value;
            var level = (JObject)(levelInfos[levelId] ??= JObject.FromObject(new
            {
                isFinishedLevel = false, lessonFinished = new string[0], lessonPoints = new { }, partPoints = new { }, unitPoints = new { }
            }));
            level["partPoints"][partId] = point;
            var points = lessonParts.Select(p => level["partPoints"][p]).ToList();
            if (points.Any(p => p == null)) return;
            level["lessonPoints"][lessonId] = points.Average(p => (float)p);
            var finished = (JArray)level["lessonFinished"];
            if (!finished.Any(f => (string)f == lessonId)) finished.Add(lessonId);
            level["isFinishedLevel"] = levelLessons.All(l => finished.Any(f => (string)f == l));
            level["unitPoints"][unitId] = level["lessonPoints"].Count();
        }
    }

    public class Device
    {
        public string device_id, device_model;
    }
}
