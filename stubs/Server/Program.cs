// Stand-in of the app's web server: the API the app's APIRequest calls and the static files (data/files),
// state in memory seeded from data/. Listens on 127.0.0.1 (SERVER_URL or --urls, default port 5080).
using System;
using LearnServer;

var url = Environment.GetEnvironmentVariable("SERVER_URL") ?? "http://127.0.0.1:5080";
for (int i = 0; i + 1 < args.Length; i++) if (args[i] == "--urls") url = args[i + 1];
var app = ServerApp.Build(url, ServerApp.DefaultDataDir);
Console.WriteLine("server stand-in listening on " + url);
app.Run();
