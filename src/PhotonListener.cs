/*
 * Exchanges small Photon events between peers and turns them into C# callbacks. SendRaiseMessage
 * packs one int into a Hashtable keyed by the event type's name and raises it with the type's
 * number as the event code. OnRecvRaiseEvent maps the code back and passes the content to a reader
 * for that type. Button presses go to the matching OnClick…_Event, while room joins and custom
 * room property changes raise OnJoinRoom_Event and OnChangedRoomProperty_Event. Events arrive only
 * between Initalize and Remove.
 */
using System.Collections;
using UnityEngine;

// 포톤 이벤트 수신 관리
public class PhotonListener : Photon.PunBehaviour
{
    /// <summary>
    /// The numbers are the Photon event codes and the names are the Hashtable keys, so reordering
    /// or renaming members breaks peers that still use the old layout.
    /// </summary>
    public enum RaiseEventType
    {
        SwitchProgress = 0,
        SwitchTargetTeam,
        ButtonPress,
    }

    /// <summary>
    /// Carried as the int payload of a SwitchProgress message, so its values depend on member
    /// order.
    /// </summary>
    public enum SwitchProgressType
    {
        Opening = 0,
        MissionIntro,
        Mission,
        Discussion,
        Score,
        Ending,        
    }

    /// <summary>
    /// Carried as the int payload of a SwitchTargetTeam message, so its values depend on member
    /// order.
    /// </summary>
    public enum SwitchTeamType
    {
        Team1 = 0,
        Team2,
        Team3,
        Team4,
        Team5,
        Team6,
        Team7,
        Team8,        
    }

    /// <summary>
    /// Values 0 to 13 travel as the int payload of ButtonPress; StartVideo, for example, is 9.
    /// </summary>
    public enum ClickButtonType
    {
        NextTeam = 0,
        PreTeam,
        Score_MissionUp,
        Score_MissionDown,
        Score_CreationUp,
        Score_CreationDown,   
        Score_TeamWalkUp,
        Score_TeamWalkDown,
        Reslt,             
        StartVideo,
        PauseVideo,
        NextProgress,
        PreProgress,
        ExitApp,
    }

    /// <summary>
    /// Every handler is optional; a null handler makes its button do nothing.
    /// </summary>
    public System.Action        OnClickNextTeam_Event;
    public System.Action        OnClickPreTeam_Event;
    public System.Action        OnClickScoreMissionUp_Event;
    public System.Action        OnClickScoreMissionDown_Event;
    public System.Action        OnClickScoreCreationUp_Event;
    public System.Action        OnClickScoreCreationDown_Event;
    public System.Action        OnClickScoreTeamWalkUp_Event;
    public System.Action        OnClickScoreTeamWalkDown_Event;
    public System.Action        OnClickReslt_Event;
    public System.Action        OnClickStartVideo_Event;
    public System.Action        OnClickPauseVideo_Event;
    public System.Action        OnClickNextProgress_Event;
    public System.Action        OnClickPreProgress_Event;
    public System.Action        OnClickExitApp_Event;
    public System.Action        OnChangedRoomProperty_Event;
    public System.Action        OnJoinRoom_Event;

    /// <summary>
    /// Each call adds another handler, so two calls without Remove deliver every event twice;
    /// Remove takes away one handler.
    /// </summary>
    public void Initalize()
    {
        PhotonNetwork.OnEventCall   += this.OnRecvRaiseEvent;        
    }

    public void Remove()
    {
        PhotonNetwork.OnEventCall   -= this.OnRecvRaiseEvent;
    }

    private void OnRecvSwitchProgressMessage( object content)
    {
        // content must be the Hashtable built by SendRaiseMessage; any other type leaves msg null,
        // and the lookup below throws.
        ExitGames.Client.Photon.Hashtable   msg =   content as ExitGames.Client.Photon.Hashtable;
        // The value is read under the key "SwitchProgress", the enum name that SendRaiseMessage
        // uses as the key.
        SwitchProgressType  Type                =  (SwitchProgressType)msg[ PhotonListener.RaiseEventType.SwitchProgress.ToString()];
        switch(Type)        
        {
        case SwitchProgressType.Opening:
            break;
        case SwitchProgressType.MissionIntro:
            break;
        case SwitchProgressType.Mission:
            break;
        case SwitchProgressType.Discussion:
            break;
        case SwitchProgressType.Score:
            break;
        case SwitchProgressType.Ending:
            break;
        }
    }

    private void OnRecvSwitchTargetTeamMessage( object content)
    {
        ExitGames.Client.Photon.Hashtable   msg =   content as ExitGames.Client.Photon.Hashtable;
        // The value is read under the key "SwitchTargetTeam", matching the key SendRaiseMessage
        // writes.
        SwitchTeamType  Type                    =  (SwitchTeamType)msg[ PhotonListener.RaiseEventType.SwitchTargetTeam.ToString()];
        switch(Type)        
        {
        case SwitchTeamType.Team1:
            break;
        case SwitchTeamType.Team2:
            break;
        case SwitchTeamType.Team3:
            break;
        case SwitchTeamType.Team4:
            break;
        case SwitchTeamType.Team5:
            break;
        case SwitchTeamType.Team6:
            break;
        case SwitchTeamType.Team7:
            break;
        case SwitchTeamType.Team8:
            break;
        }
    }

	private void OnRecvButtonPressMessage( object content)
    {
        ExitGames.Client.Photon.Hashtable   msg =   content as ExitGames.Client.Photon.Hashtable;
        // The payload was boxed as an int by SendRaiseMessage, so it is unboxed as int before the
        // cast; a value outside 0 to 13 matches no case and is ignored. Example:
        // SendRaiseMessage(ButtonPress, 9) arrives as code 2 with {"ButtonPress": 9} and reaches
        // OnClickStartVideo_Event.
        ClickButtonType  Type                   =  (ClickButtonType)(int)msg[ PhotonListener.RaiseEventType.ButtonPress.ToString()];
        switch(Type)        
        {
        case ClickButtonType.NextTeam:
            if(OnClickNextTeam_Event != null)
            {
                OnClickNextTeam_Event();
            }
            break;
        case ClickButtonType.PreTeam:
            if(OnClickPreTeam_Event != null)
            {
                OnClickPreTeam_Event();
            }
            break;
        case ClickButtonType.Score_MissionUp:
            if(OnClickScoreMissionUp_Event != null)
            {
                OnClickScoreMissionUp_Event();
            }
            break;
        case ClickButtonType.Score_MissionDown:
            if(OnClickScoreMissionDown_Event != null)
            {
                OnClickScoreMissionDown_Event();
            }
            break;
        case ClickButtonType.Score_CreationUp:
            if(OnClickScoreCreationUp_Event != null)
            {
                OnClickScoreCreationUp_Event();
            }
            break;
        case ClickButtonType.Score_CreationDown:
            if(OnClickScoreCreationDown_Event != null)
            {
                OnClickScoreCreationDown_Event();
            }
            break;
        case ClickButtonType.Score_TeamWalkUp:
            if(OnClickScoreTeamWalkUp_Event != null)
            {
                OnClickScoreTeamWalkUp_Event();
            }
            break;
        case ClickButtonType.Score_TeamWalkDown:
            if(OnClickScoreTeamWalkDown_Event != null)
            {
                OnClickScoreTeamWalkDown_Event();
            }
            break;
        case ClickButtonType.Reslt:
            if(OnClickReslt_Event != null)
            {
                OnClickReslt_Event();
            }
            break;
        case ClickButtonType.StartVideo:
            if(OnClickStartVideo_Event != null)
            {
                OnClickStartVideo_Event();
            }
            break;
        case ClickButtonType.PauseVideo:
            if(OnClickPauseVideo_Event != null)
            {
                OnClickPauseVideo_Event();
            }
            break;
        case ClickButtonType.NextProgress:
            if(OnClickNextProgress_Event != null)
            {
                OnClickNextProgress_Event();
            }
            break;
        case ClickButtonType.PreProgress:
            if(OnClickPreProgress_Event != null)
            {
                OnClickPreProgress_Event();
            }
            break;
        case ClickButtonType.ExitApp:
            if(OnClickExitApp_Event != null)
            {
                OnClickExitApp_Event();
            }
            break;
        }
    }

    private void OnRecvRaiseEvent( byte eventCode, object content, int senderId)
    {
        // Codes outside 0 to 2 match no case, so such events are only logged.
        RaiseEventType  EventType   =  (RaiseEventType)eventCode;
        Debug.Log( "Recv Message : " + content + " Code : " + EventType);
        switch(EventType)        
        {
        case RaiseEventType.SwitchProgress:
            OnRecvSwitchProgressMessage( content );
            break;
        case RaiseEventType.SwitchTargetTeam:
            OnRecvSwitchTargetTeamMessage( content);
            break;      
        case RaiseEventType.ButtonPress:
            OnRecvButtonPressMessage( content);
            break; 
        }
    }

    public void SendRaiseMessage( RaiseEventType EventType, int EventContent)
    {
        ExitGames.Client.Photon.Hashtable   hash    =   new ExitGames.Client.Photon.Hashtable();
        // The key is the enum name, such as "ButtonPress", which is exactly what the readers look
        // up.
        hash.Add( EventType.ToString(), EventContent);

        // The event code is the enum's number, true requests reliable delivery, and the default
        // RaiseEventOptions decide who receives the event.
        PhotonNetwork.RaiseEvent((byte)EventType, hash, true, new RaiseEventOptions());

        Debug.Log( "Send Message : " + EventType + " Code : " + EventContent);
    }

    ////// 방 관련
    public override void OnCreatedRoom()
    {
        Debug.Log("OnCreatedRoom");
    }

    public override void OnJoinedRoom()
    {
        Debug.Log("OnJoinedRoom : " + PhotonNetwork.room.Name);
        // Runs after Photon reports the room as joined, which also follows the creation of a new
        // room.
        if(OnJoinRoom_Event != null)
        {
            OnJoinRoom_Event();
        }
    }    

    public override void OnPhotonCustomRoomPropertiesChanged( ExitGames.Client.Photon.Hashtable propertiesThatChanged) 
    {
        // The base handler runs first; subscribers get no arguments and must read the room's
        // properties themselves.
        base.OnPhotonCustomRoomPropertiesChanged(propertiesThatChanged);

        Debug.Log("RoomPro Changed : " + propertiesThatChanged);
        // 룸 프로퍼티가 바꼈을때,
        if(OnChangedRoomProperty_Event != null)
        {
            OnChangedRoomProperty_Event();
        }
    }

}
