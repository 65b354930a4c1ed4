// The host's part: starts the server stand-in on 127.0.0.1, maps the app's host names to it, registers
// the scene builders, loads the first scene and runs the frame loop on the typed commands (stdin).
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Program
    {
        public static readonly string[] AppHosts = { "api.learnapp.example", "static.learnapp.example", "gstatic.learnapp.example" };

        public static void Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            var server = Environment.GetEnvironmentVariable("SERVER_ADDRESS");
            if (server == null)
            {
                var app = LearnServer.ServerApp.Build("http://127.0.0.1:0", LearnServer.ServerApp.DefaultDataDir);
                app.StartAsync().GetAwaiter().GetResult();
                server = new Uri(app.Urls.First()).Authority;
            }
            Start(server);
            Console.WriteLine("server stand-in at " + server + "; commands: click PATH, type PATH TEXT, key NAME, wait SECONDS, show, quit");
            Console.Write(Player.Show());
            Player.Run(Console.In, Console.Out);
        }

        /// <summary>Maps the app's hosts to the server, registers the scenes and loads the first one.</summary>
        public static void Start(string serverAddress)
        {
            Player.Reset();
            foreach (var h in AppHosts) Player.MapHost(h, serverAddress);
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First);
            Player.Frame();
        }
    }
}
