using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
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

        public AppRun()
        {
            server = LearnServer.ServerApp.Build("http://127.0.0.1:0", LearnServer.ServerApp.DefaultDataDir);
            server.StartAsync().GetAwaiter().GetResult();
            Application.persistentDataPath = dataDir;
            Application.consoleOut = Log;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Example.Program.Start(new Uri(server.Urls.First()).Authority);
        }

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
