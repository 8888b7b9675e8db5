/*
 * Keeps this client connected to Photon and in a room named from the user ID and a
 * build-configured key. Connection, reconnection and room entry are driven by Photon callbacks
 * plus a per-frame retry in Update. That retry is gated by bActiveReconnectMode and throttled by
 * ReconnectDelay. Once connected, it fires OnFinishedConnectPhoton_Event, subscribes DataManager's
 * PhotonListener to events, and joins or creates the room.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;


using UnityEngine;

// Photon 서버 관리
public class PhotonController : MonoBehaviour
{
    /// <summary>
    /// Minimum number of seconds between reconnect attempts made from Update.
    /// </summary>
    private float   ReconnectDelay  = 5.0f;
    
    public  System.Action       OnFinishedConnectPhoton_Event;

    [HideInInspector]
    public  bool    bAutoPlay       = false;
    [HideInInspector]
    public  bool    bReconnecting   = false;
    [HideInInspector]
    public  bool    bInitalized     = false;

    string          RoomName        = "";
    float           ReconnectCount  = 0f;
    bool            bCanReconnect   = true;

    /// <summary>
    /// While this is false, neither Update nor OnDisconnectedFromPhoton reconnects; ConnectPhoton
    /// sets it and DisconnectToPhoton clears it.
    /// </summary>
    bool            bActiveReconnectMode    = false;

    private void Awake()
    {
        bActiveReconnectMode    = true;
        bCanReconnect           = true;
    }

    // Use this for initialization
    void Start ()
    {
        string roomNameKey          = Singleton<BuildManager>.Instance.opt.photonRoomNameKey;
        // The room name is "<UserID>_<key>"; user "u7" with key "k" gives "u7_k".
        RoomName                    = string.Format( "{0}_{1}", Singleton<NetworkManager>.Instance.UserID, roomNameKey);
        ConnectPhoton();
    }


    void Update()
    {
        if( bActiveReconnectMode == false)
        {
            return;
        }

        ReconnectCount -= Time.deltaTime;
        if( bCanReconnect == false &&  ReconnectCount < 0)
        {
            bCanReconnect   = true; 
        }

        // Called every frame while allowed. When already connected, Reconnect only sets
        // bReconnecting. When not connected, it tries once and blocks further tries for
        // ReconnectDelay. Example: an attempt sets ReconnectCount to 5, about 5 s of frames later
        // it drops below 0, and the next frame tries again.
        if( bCanReconnect == true)
        {
            Reconnect();
        }
    }

    public void DisconnectToPhoton()
    {
        bActiveReconnectMode =  false;
        PhotonNetwork.Disconnect();
    }

    public void ConnectPhoton()
    {
        bActiveReconnectMode =  true;
        PhotonNetwork.ConnectUsingSettings("v1.0");      
    }

    public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        Debug.LogWarning("OnPhotonCreateRoomFailed");
    }

    public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        Debug.LogWarning("OnPhotonJoinRoomFailed");
    }

    public void OnLeftRoom()
    {
        Debug.LogWarning("OnLeftRoom");
    }

    public void OnReceivedRoomListUpdate()
    {
        Debug.LogWarning("OnReceivedRoomListUpdate:" + PhotonNetwork.GetRoomList().Length);
    }

    public void OnConnectedToPhoton()
    {
        Debug.LogWarning( "OnConnectedToPhoton");
    }

    public void OnDisconnectedFromPhoton()
    {
        if( bActiveReconnectMode == true)
        {
            Reconnect();
        }

    }

    void Reconnect()
    {
        if( bCanReconnect == false)
        {
            return;
        }

        bReconnecting = true;

        if( PhotonNetwork.connected == true)
        {
            return;
        }

        // The listener's handler is removed because OnFinishedConnectPhoton adds it again; without
        // this step, each reconnect would deliver every event one extra time.
        Singleton<DataManager>.Instance.GetPhotonListener().Remove();
        ConnectPhoton();

        bCanReconnect   = false;
        ReconnectCount  = ReconnectDelay;
    }

    public void OnFinishUpdateUserInfo()
    {
        ConnectPhoton();
    }

    /// <summary>
    /// Before the first completion, setup waits for OnJoinedLobby; after that, reaching the master
    /// server is enough, so reconnects complete here.
    /// </summary>
    public void OnConnectedToMaster()
    {
        Debug.Log( "OnConnectedToMaster");

        if( bInitalized  == false)
        {
            return;
        }

        OnFinishedConnectPhoton();
    }

    public void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby");

        if( bInitalized  == true)
        {
            return;
        }

        OnFinishedConnectPhoton();
    }

    void OnFinishedConnectPhoton()
    {
        if(OnFinishedConnectPhoton_Event != null)
        {
            OnFinishedConnectPhoton_Event();
        }
 
        Debug.Log( "NickName : " + PhotonNetwork.player.NickName + "UserID : " + PhotonNetwork.player.UserId);

        bInitalized = true;
        Singleton<DataManager>.Instance.GetPhotonListener().Initalize();
        PhotonNetwork.JoinOrCreateRoom( RoomName, null, null);
    }

    /// <summary>
    /// A pause only sets bReconnecting; retries after resuming still come from Update for as long
    /// as bActiveReconnectMode is true.
    /// </summary>
    public void OnApplicationPause(bool pause) 
    {
        if( pause == true)
        {
            bReconnecting = true;
            return;
        }

        if(PhotonNetwork.connected == true)
        {
            return;
        }

        PhotonNetwork.Disconnect();
    }
}
