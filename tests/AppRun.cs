using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the program as the example starts it: a fresh server stand-in on a loopback port, a
    /// fresh data folder, the scenes the example builds; typed commands drive it in virtual time.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        readonly WebApplication server;
        readonly string dataDir = Path.Combine(Path.GetTempPath(), "apptest-" + Guid.NewGuid().ToString("N"));
        readonly System.Threading.SynchronizationContext testContext = System.Threading.SynchronizationContext.Current;
        public readonly StringWriter Log = new StringWriter();

        /// <param name="seed">edits a copy of the server's seed data (a JSON file name, its content) before it starts</param>
        public AppRun(Func<string, JToken, JToken> seed = null)
        {
            var serverData = LearnServer.ServerApp.DefaultDataDir;
            if (seed != null)
            {
                serverData = Path.Combine(dataDir, "server");
                Directory.CreateDirectory(serverData);
                foreach (var f in Directory.GetFiles(LearnServer.ServerApp.DefaultDataDir, "*.json"))
                    File.WriteAllText(Path.Combine(serverData, Path.GetFileName(f)),
                        seed(Path.GetFileName(f), JToken.Parse(File.ReadAllText(f))).ToString());
            }
            FreshStatics();
            server = LearnServer.ServerApp.Build("http://127.0.0.1:0", serverData);
            server.StartAsync().GetAwaiter().GetResult();
            Application.persistentDataPath = dataDir;
            Application.consoleOut = Log;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Example.Program.Start(new Uri(server.Urls.First()).Authority);
        }

        static System.Collections.Generic.List<(System.Reflection.FieldInfo field, object value)> initialStatics;

        /// <summary>
        /// Puts the app's static fields back as a new process starts them (a fresh instance where
        /// the field starts with one), so each run is a program started anew.
        /// </summary>
        static void FreshStatics()
        {
            initialStatics ??= typeof(HomeManager).Assembly.GetTypes()
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .Select(f => (f, f.GetValue(null))).ToList();
            foreach (var (field, value) in initialStatics)
                field.SetValue(null, value == null || value is string || value.GetType().IsValueType
                    ? value : Activator.CreateInstance(value.GetType(), nonPublic: true));
        }

        /// <summary>Signs the seeded user in and lets Home load.</summary>
        public AppRun SignIn() => Do("type InputEmail be.an@example.com", "click BtnNext", "type InputPassword hoctienganh", "click BtnLogin", "wait 3");

        /// <summary>Posts a form to the server stand-in's API, as the app does, and parses the answer.</summary>
        public JObject Api(string path, params (string, string)[] form)
        {
            using var http = new System.Net.Http.HttpClient();
            var content = new System.Net.Http.FormUrlEncodedContent(form.Select(f => new System.Collections.Generic.KeyValuePair<string, string>(f.Item1, f.Item2)));
            return JObject.Parse(http.PostAsync(server.Urls.First() + "/api/" + path, content).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>The screen's lines whose path contains the text.</summary>
        public string[] Lines(string pathPart) => Screen.Split('\n').Where(l => l.Split("  [")[0].Contains(pathPart)).ToArray();

        /// <summary>Lets the app run until the screen shows the path (a minute at most).</summary>
        public AppRun WaitFor(string path)
        {
            for (int i = 0; i < 600 && !Screen.Contains(path); i++) Player.Wait(0.1f);
            Assert.True(Screen.Contains(path), "the screen never showed " + path + "\n" + Log);
            return this;
        }

        /// <summary>Runs the typed commands in order.</summary>
        public AppRun Do(params string[] commands)
        {
            foreach (var c in commands) Player.Execute(c, Log);
            return this;
        }

        public string Screen => Player.Show();

        /// <summary>The server stand-in's state (what it keeps and records).</summary>
        public LearnServer.State Server => (LearnServer.State)server.Services.GetService(typeof(LearnServer.State));

        public void Dispose()
        {
            Player.Reset();
            Application.consoleOut = Console.Out;
            System.Threading.SynchronizationContext.SetSynchronizationContext(testContext);
            server.StopAsync().GetAwaiter().GetResult();
            try { Directory.Delete(dataDir, true); } catch (IOException) { }
        }
    }
}
