// Replacement for PUN's client API (Photon Unity Networking): only the members that the scripts
// call. Callbacks are broadcast by name on the main thread, as PUN does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Keys to values; a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var v) ? v : null;
            set => base[key] = value;
        }

        public override string ToString() => "{" + string.Join(", ", this) + "}";
    }
}

namespace Photon
{
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged) { }
    }
}

public class RaiseEventOptions { }

public class RoomInfo
{
    public string Name { get; internal set; }
}

public class Room : RoomInfo
{
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; } = new ExitGames.Client.Photon.Hashtable();

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (var pair in propertiesToSet) CustomProperties[pair.Key] = pair.Value;
        PhotonNetwork.SetProperties(propertiesToSet);
    }
}

public class PhotonPlayer
{
    public string NickName { get; set; } = "";
    public string UserId { get; internal set; } = "";
}

public delegate void EventCallback(byte eventCode, object content, int senderId);

/// <summary>
/// The client: one line of JSON a message over TCP to the room server of PhotonServerSettings, read
/// in the background and handed to the main thread, where each callback is broadcast by name.
/// </summary>
public static class PhotonNetwork
{
    static readonly Queue<Action> mainThread = new Queue<Action>();
    static TcpClient client;
    static StreamWriter writer;
    static bool connecting;
    static RoomInfo[] roomList = new RoomInfo[0];

    static PhotonNetwork()
    {
        Engine.FrameHooks.Add(Dispatch);
        Engine.ResetHooks.Add(() => { Close(); lock (mainThread) mainThread.Clear(); OnEventCall = null; });
    }

    public static EventCallback OnEventCall;
    public static bool connected { get; private set; }
    public static Room room { get; private set; }
    public static PhotonPlayer player { get; } = new PhotonPlayer();

    static void Dispatch()
    {
        while (true)
        {
            Action next;
            lock (mainThread) { if (mainThread.Count == 0) return; next = mainThread.Dequeue(); }
            next();
        }
    }

    static void Post(Action action) { lock (mainThread) mainThread.Enqueue(action); }

    /// <summary>Reads Assets/Resources/PhotonServerSettings and connects to that room server in the background.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connecting || connected) return false;
        connecting = true;
        var settings = JsonNode.Parse(Resources.Load<TextAsset>("PhotonServerSettings").text);
        var tcp = new TcpClient();
        client = tcp;
        Task.Run(async () =>
        {
            try
            {
                await tcp.ConnectAsync((string)settings["address"], (int)settings["port"]);
                var stream = tcp.GetStream();
                writer = new StreamWriter(stream) { AutoFlush = true };
                writer.WriteLine(new JsonObject { ["op"] = "hello", ["version"] = gameVersion }.ToJsonString());
                var reader = new StreamReader(stream);
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    var message = JsonNode.Parse(line).AsObject();
                    Post(() => { if (client == tcp) Receive(message); });
                }
            }
            catch (Exception) { }
            Post(() => { if (client == tcp) Lost(); });
        });
        return true;
    }

    static void Receive(JsonObject message)
    {
        switch ((string)message["op"])
        {
            case "connected":
                connecting = false;
                connected = true;
                player.UserId = message["actor"].ToString();
                Engine.Broadcast("OnConnectedToPhoton");
                Engine.Broadcast("OnConnectedToMaster");
                Engine.Broadcast("OnJoinedLobby");
                break;
            case "rooms":
                roomList = message["names"].AsArray().Select(n => new RoomInfo { Name = (string)n }).ToArray();
                Engine.Broadcast("OnReceivedRoomListUpdate");
                break;
            case "joined":
                room = new Room { Name = (string)message["room"] };
                foreach (var pair in ToHashtable(message["props"])) room.CustomProperties[pair.Key] = pair.Value;
                if ((bool)message["created"]) Engine.Broadcast("OnCreatedRoom");
                Engine.Broadcast("OnJoinedRoom");
                break;
            case "props":
                if (room == null) return;
                var changed = ToHashtable(message["props"]);
                foreach (var pair in changed) room.CustomProperties[pair.Key] = pair.Value;
                Engine.Broadcast("OnPhotonCustomRoomPropertiesChanged", changed);
                break;
            case "event":
                var content = message["content"] is JsonObject ? ToHashtable(message["content"]) : FromJson(message["content"]);
                OnEventCall?.Invoke((byte)(int)message["code"], content, (int)message["sender"]);
                break;
        }
    }

    /// <summary>A refused or lost connection.</summary>
    static void Lost()
    {
        bool wasUp = connected || connecting;
        Close();
        if (wasUp) Engine.Broadcast("OnDisconnectedFromPhoton");
    }

    static void Close()
    {
        connected = connecting = false;
        room = null;
        client?.Dispose();
        client = null;
        writer = null;
    }

    public static void Disconnect()
    {
        if (client == null) return;
        Close();
        Post(() => Engine.Broadcast("OnDisconnectedFromPhoton"));
    }

    /// <summary>
    /// roomOptions and typedLobby are ignored and only the name is sent, whereas PUN applies them
    /// to the room it creates and the lobby it uses.
    /// </summary>
    public static bool JoinOrCreateRoom(string roomName, object roomOptions, object typedLobby) =>
        Write(new JsonObject { ["op"] = "join", ["room"] = roomName });

    public static RoomInfo[] GetRoomList() => roomList;

    /// <summary>
    /// sendReliable and options are ignored, whereas in PUN they choose reliable delivery and which
    /// players receive the event.
    /// </summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options) =>
        Write(new JsonObject { ["op"] = "event", ["code"] = eventCode, ["content"] = ToJson(eventContent) });

    internal static bool SetProperties(ExitGames.Client.Photon.Hashtable properties) =>
        Write(new JsonObject { ["op"] = "props", ["props"] = ToJson(properties) });

    static bool Write(JsonObject message)
    {
        var w = writer;
        if (w == null || !connected) return false;
        try { lock (w) w.WriteLine(message.ToJsonString()); return true; }
        catch (Exception) { return false; }
    }

    /// <summary>The values that rooms and events carry: int, bool, string, string[] and tables of them.</summary>
    static JsonNode ToJson(object value)
    {
        switch (value)
        {
            case ExitGames.Client.Photon.Hashtable table:
                var obj = new JsonObject();
                foreach (var pair in table) obj[pair.Key.ToString()] = ToJson(pair.Value);
                return obj;
            case string[] strings: return new JsonArray(strings.Select(v => (JsonNode)v).ToArray());
            case string s: return s;
            case bool b: return b;
            case int i: return i;
            // Any other type, such as a float or byte, is sent as an int, with a float rounded by
            // Convert.ToInt32, and arrives back as an int. PUN's serialization keeps these types.
            default: return value == null ? null : JsonValue.Create(Convert.ToInt32(value));
        }
    }

    static object FromJson(JsonNode node)
    {
        if (node == null) return null;
        if (node is JsonArray array) return array.Select(v => (string)v).ToArray();
        var value = node.AsValue();
        if (value.TryGetValue(out bool b)) return b;
        if (value.TryGetValue(out string s)) return s;
        return (int)value;
    }

    static ExitGames.Client.Photon.Hashtable ToHashtable(JsonNode node)
    {
        var table = new ExitGames.Client.Photon.Hashtable();
        foreach (var pair in node.AsObject()) table[pair.Key] = FromJson(pair.Value);
        return table;
    }
}
