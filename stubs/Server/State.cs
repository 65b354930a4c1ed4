// Stand-in of the app's web server: its state, in memory, seeded from the JSON files of data/.
using System.Collections.Generic;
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

        public static State Load(string dataDir)
        {
            JToken Read(string f) => JToken.Parse(File.ReadAllText(Path.Combine(dataDir, f)));
            return new State
            {
                Users = Read("users.json").ToObject<List<User>>(),
                Levels = (JArray)Read("levels.json"),
                Units = (JObject)Read("units.json"),
                Config = (JObject)Read("config.json")
            };
        }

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

        public object Profile() => new { data = new { levelInfos } };
    }

    public class Device
    {
        public string device_id, device_model;
    }
}
