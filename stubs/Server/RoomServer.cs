// Stand-in for the room server (PUN's cloud): one line of JSON a message over TCP. Rooms are met by
// name within one game version; they keep their properties, and pass each change to all their
// players and each event to the others. Binds 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Server
{
    public class RoomServer
    {
        class Player { public int Actor; public StreamWriter Writer; public string Version, Room; }

        readonly TcpListener listener;
        readonly List<Player> players = new List<Player>();
        readonly Dictionary<string, JsonObject> rooms = new Dictionary<string, JsonObject>();
        int actors;

        public RoomServer(int port) => listener = new TcpListener(IPAddress.Loopback, port);

        public RoomServer Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await listener.AcceptTcpClientAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(client));
                }
            });
            return this;
        }

        public void Stop()
        {
            listener.Stop();
            lock (this) foreach (var p in players.ToList()) p.Writer.BaseStream.Dispose();
        }

        async Task Serve(TcpClient client)
        {
            var stream = client.GetStream();
            var player = new Player { Writer = new StreamWriter(stream) { AutoFlush = true } };
            var reader = new StreamReader(stream);
            try
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                    lock (this) Handle(player, JsonNode.Parse(line).AsObject());
            }
            catch (Exception) { }
            lock (this) players.Remove(player);
            client.Dispose();
        }

        string Key(Player p, string room) => p.Version + "/" + room;

        void Handle(Player player, JsonObject message)
        {
            switch ((string)message["op"])
            {
                case "hello":
                    // Actor numbers come from one counter for the whole server and are fixed at
                    // hello, unlike Photon, which numbers actors within each room as they join it.
                    player.Actor = ++actors;
                    player.Version = (string)message["version"];
                    players.Add(player);
                    Send(player, new JsonObject { ["op"] = "connected", ["actor"] = player.Actor });
                    var names = rooms.Keys.Where(k => k.StartsWith(player.Version + "/")).Select(k => (JsonNode)k.Substring(player.Version.Length + 1));
                    Send(player, new JsonObject { ["op"] = "rooms", ["names"] = new JsonArray(names.ToArray()) });
                    break;
                case "join":
                    player.Room = (string)message["room"];
                    bool created = !rooms.ContainsKey(Key(player, player.Room));
                    // A room made here stays in the dictionary, and so in later room lists, after
                    // all its players have left, unlike Photon, which by default removes a room
                    // once its last player leaves.
                    if (created) rooms[Key(player, player.Room)] = new JsonObject();
                    Console.WriteLine($"room {player.Room}: player {player.Actor} joined");
                    Send(player, new JsonObject { ["op"] = "joined", ["room"] = player.Room, ["created"] = created, ["props"] = rooms[Key(player, player.Room)].DeepClone() });
                    break;
                case "props":
                    if (player.Room == null) return;
                    var props = rooms[Key(player, player.Room)];
                    foreach (var pair in message["props"].AsObject()) props[pair.Key] = pair.Value?.DeepClone();
                    foreach (var p in InRoom(player)) Send(p, message.DeepClone().AsObject());
                    break;
                case "event":
                    if (player.Room == null) return;
                    message["sender"] = player.Actor;
                    foreach (var p in InRoom(player).Where(p => p != player)) Send(p, message.DeepClone().AsObject());
                    break;
            }
        }

        IEnumerable<Player> InRoom(Player player) =>
            players.Where(p => p.Room == player.Room && p.Version == player.Version).ToList();

        static void Send(Player player, JsonObject message)
        {
            try { player.Writer.WriteLine(message.ToJsonString()); }
            catch (Exception) { }
        }
    }
}
