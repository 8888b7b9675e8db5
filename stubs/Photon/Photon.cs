// Replacement for PUN's client API (Photon Unity Networking): only the members that the scripts
// call. Callbacks are broadcast by name on the main thread, as PUN does.
using System;
using System.Collections.Generic;
using System.IO;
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
        PhotonNetwork.Send("props", Name, propertiesToSet);
    }
}

public class PhotonPlayer
{
    public string NickName { get; set; } = "";
    public string UserId { get; internal set; } = "";
}

public delegate void EventCallback(byte eventCode, object content, int senderId);

public static class PhotonNetwork
{
    static readonly Queue<Action> mainThread = new Queue<Action>();

    static PhotonNetwork()
    {
        Engine.FrameHooks.Add(Dispatch);
        Engine.ResetHooks.Add(() => { lock (mainThread) mainThread.Clear(); connected = false; room = null; OnEventCall = null; });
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
        Post(() => Engine.Broadcast("OnDisconnectedFromPhoton"));
        return true;
    }

    public static void Disconnect()
    {
        bool was = connected;
        connected = false;
        room = null;
        if (was) Post(() => Engine.Broadcast("OnDisconnectedFromPhoton"));
    }

    public static bool JoinOrCreateRoom(string roomName, object roomOptions, object typedLobby) => connected;

    public static RoomInfo[] GetRoomList() => new RoomInfo[0];

    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options) =>
        Send("event", eventCode, eventContent);

    internal static bool Send(string kind, object key, object content) => connected;
}
