// Replacement for the program's web server and stand-in for the room server, both on 127.0.0.1
// at the ports of settings.json. Data beside it: accounts.json and files/.
using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server
{
    public static class Program
    {
        public static JsonNode Settings(string dataDir) => JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "settings.json")));

        public static void Main(string[] args)
        {
            string dataDir = args.Length > 0 ? args[0] : AppContext.BaseDirectory;
            var settings = Settings(dataDir);
            new WebServer(dataDir, (int)settings["webPort"]).Start();
            new RoomServer((int)settings["roomPort"]).Start();
            Console.WriteLine($"web server on http://127.0.0.1:{settings["webPort"]}/, room server on 127.0.0.1:{settings["roomPort"]}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
