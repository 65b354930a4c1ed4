using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using UnityEngine;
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
            server = LearnServer.ServerApp.Build("http://127.0.0.1:0", serverData);
            server.StartAsync().GetAwaiter().GetResult();
            Application.persistentDataPath = dataDir;
            Application.consoleOut = Log;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Example.Program.Start(new Uri(server.Urls.First()).Authority);
        }

        /// <summary>Signs the seeded user in and lets Home load.</summary>
        public AppRun SignIn() => Do("type InputEmail be.an@example.com", "click BtnNext", "type InputPassword hoctienganh", "click BtnLogin", "wait 3");

        /// <summary>The screen's lines whose path contains the text.</summary>
        public string[] Lines(string pathPart) => Screen.Split('\n').Where(l => l.Split("  [")[0].Contains(pathPart)).ToArray();

        /// <summary>Runs the typed commands in order.</summary>
        public AppRun Do(params string[] commands)
        {
            foreach (var c in commands) Player.Execute(c, Log);
            return this;
        }

        public string Screen => Player.Show();

        public void Dispose()
        {
            Player.Reset();
            Application.consoleOut = Console.Out;
            System.Threading.SynchronizationContext.SetSynchronizationContext(testContext);
            server.StopAsync().GetAwaiter().GetResult();
        }
    }
}
