/*
 * Follows the same Photon connection flow as PhotonController, but the caller passes the room name
 * to ConnectPhoton. Reconnection happens at once from OnDisconnectedFromPhoton instead of on a
 * timer. Auto-reconnect is on after ConnectPhoton, off after DisconnectToPhoton, and can be
 * toggled with SetAutoReConnect. Finishing a connection fires OnFinishedConnectPhoton_Event and
 * joins or creates the stored room.
 */
using UnityEngine.SceneManagement;


using UnityEngine;

// Photon 서버 관리
public class PhotonController_App : MonoBehaviour
{
    private float   ReconnectDelay  = 5.0f;
    
    public  System.Action       OnFinishedConnectPhoton_Event;


    [HideInInspector]
    public  bool    bAutoPlay       = false;
    [HideInInspector]
    public  bool    bReconnecting   = false;
    [HideInInspector]
    public  bool    bInitalized     = false;

    
    /// <summary>
    /// Kept so that reconnects and OnFinishUpdateUserInfo reuse the name last given to
    /// ConnectPhoton.
    /// </summary>
    string          ConnectRoomName         = "";

    public  bool    bEndableAutoReConnect   =  false;

    private void Awake()
    {        
    }

    void Start ()
    {
        
    }

    public void ConnectPhoton( string ClientName)
    {
        ConnectRoomName          = ClientName;
        bEndableAutoReConnect    = true;
        PhotonNetwork.ConnectUsingSettings("v1.0");      
    }

    public void DisconnectToPhoton()
    {
        // Cleared before disconnecting, so the disconnect callback that follows does not
        // reconnect.
        bEndableAutoReConnect   = false;
        PhotonNetwork.Disconnect();
    }

    public void SetAutoReConnect( bool bNewEnable)
    {
        bEndableAutoReConnect   = bNewEnable;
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
        if( bEndableAutoReConnect == false)
        {
            return;
        }

        bReconnecting = true;       

        Debug.LogWarning("OnDisconnectedToPhoton");

        // Reconnects immediately, with none of the delay that PhotonController puts between
        // attempts.
        if( PhotonNetwork.connected == false)
        {
            ConnectPhoton( ConnectRoomName);
        } 
    }

    public void OnFinishUpdateUserInfo()
    {
        ConnectPhoton(ConnectRoomName);
    }

    public void OnConnectedToMaster()
    {
        Debug.Log( "OnConnectedToMaster");

        // Before the first completion the flow waits for OnJoinedLobby; afterwards, reaching the
        // master server completes a reconnect.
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
        // Unlike PhotonController, this does not subscribe any PhotonListener to events.
        PhotonNetwork.JoinOrCreateRoom( ConnectRoomName, null, null);
    }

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
