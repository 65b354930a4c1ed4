// Stand-in of the Firebase Unity SDK: Analytics prints each event with its parameters (no server);
// Remote Config answers from a settings file (firebase-remote-config.json beside the program, or the
// file FIREBASE_REMOTE_CONFIG names). Messaging and Extensions are imported but nothing is used.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Firebase
{
    public sealed class FirebaseApp { public static FirebaseApp DefaultInstance { get; } = new FirebaseApp(); }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name; internal readonly object value;
        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        /// <summary>Events logged so far, newest last (name and parameters).</summary>
        public static readonly List<(string name, Dictionary<string, object> parameters)> logged = new List<(string, Dictionary<string, object>)>();
        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);
        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var p = parameters.ToDictionary(x => x.name, x => x.value);
            logged.Add((name, p));
            Debug.Log("[Analytics] " + name + (p.Count > 0 ? " " + JsonConvert.SerializeObject(p) : ""));
        }
    }
}

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        internal string value;
        public string StringValue => value ?? "";
        public bool BooleanValue => bool.TryParse(value, out var b) && b;
        public long LongValue => long.TryParse(value, out var l) ? l : 0;
    }

    public static class FirebaseRemoteConfig
    {
        /// <summary>The settings file, read at each call, as a fetched config would be.</summary>
        static Dictionary<string, string> Values
        {
            get
            {
                var file = Environment.GetEnvironmentVariable("FIREBASE_REMOTE_CONFIG") ?? Path.Combine(AppContext.BaseDirectory, "firebase-remote-config.json");
                return File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            }
        }
        public static ConfigValue GetValue(string key) => new ConfigValue { value = Values.TryGetValue(key, out var v) ? v : null };
    }
}

namespace Firebase.Messaging { internal static class MessagingStandIn { } }
namespace Firebase.Extensions { internal static class ExtensionsStandIn { } }
