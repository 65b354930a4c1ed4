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

        public static State Load(string dataDir)
        {
            var s = new State();
            s.Users = JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(Path.Combine(dataDir, "users.json")));
            return s;
        }
    }

    public class User
    {
        public string email, password, name, token;
        public int userId, profileId;
        /// <summary>What the app keeps as userInfo: info (days_vip, phone) and users (the profiles).</summary>
        public JObject userInfo;
        public List<Device> devices = new List<Device>();
    }

    public class Device
    {
        public string device_id, device_model;
    }
}
