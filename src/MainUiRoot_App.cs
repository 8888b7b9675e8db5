/*
 * Remote control screen kept in step with a Photon room. On joining, or on any room property
 * change, UpdateValues reads mission progress, team names and the video playing flag from the
 * room's custom properties, then redraws the title, team name, team image and play icon; any read
 * failure shows a fallback title instead. The team buttons step CurrentTeamName through the list,
 * publish it as the room's TargetTeamName and send a button press event, while the other buttons
 * only send a button press event carrying their button type.
 */
using System.Collections;
using DG.Tweening;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainUiRoot_App : MonoBehaviour
{

	[SerializeField]
	string[] ProgressTitles;

	[SerializeField]
	Sprite[] TeamImages;
	[SerializeField]
	Sprite[] TogglePlayImages;
	[SerializeField]
	Text Title;

	[SerializeField]
	Text TeamName;
	[SerializeField]
	Image TeamImage;
	[SerializeField]
	Image PlayImage;

	/// <summary>
	/// Index into ProgressTitles, read from the room's mission progress property.
	/// </summary>
	int TeamProgress;
	string[] TeamNames;
	bool bPlaying;

	string CurrentTeamName = "";

	// Use this for initialization
	void Start()
	{
		// Plain assignment replaces any handler set before, so only this screen reacts to room
		// joins and property changes.
		Singleton<DataManager_App>.Instance.GetPhotonListener().OnJoinRoom_Event = OnJoinRoom;
		Singleton<DataManager_App>.Instance.GetPhotonListener().OnChangedRoomProperty_Event = OnRoomPropertyChanged;
	}

	public void UpdateValues()
	{
		try
		{
			// A missing room or a missing or mistyped property makes one of these casts, or the
			// Contains call below, throw and sends control to the catch.
			TeamProgress = (int)PhotonNetwork.room.CustomProperties[RoomProperty.MissionProgress.ToString()];
			TeamNames = (string[])PhotonNetwork.room.CustomProperties[RoomProperty.TeamNames.ToString()];
			bPlaying = (bool)PhotonNetwork.room.CustomProperties[RoomProperty.IsPlayingVideo.ToString()];

			// The first team is picked when no team is chosen yet, or when the chosen one has left
			// the list (renamed or switched off); otherwise the chosen team is kept across updates.
			if (TeamNames.Contains(CurrentTeamName) == false)
			{
				// An empty name list throws here and also lands in the catch.
				CurrentTeamName = TeamNames[0];
			}
		}
		catch
		{
			// Index 6 is the fallback title shown when room values could not be read, so
			// ProgressTitles needs at least seven entries. UpdateUI shows it from TeamProgress.
			TeamProgress = 6;
			Title.text = ProgressTitles[6];
			// A one-entry list holding the empty name lets UpdateUI find the empty CurrentTeamName
			// at index 0.
			TeamNames = new string[] { "" };
			CurrentTeamName = "";
		}

		UpdateUI();
	}

	void UpdateUI()
	{
		// Runs after the catch too, where TeamProgress is set to the fallback title's index.
		Title.text = ProgressTitles[TeamProgress];
		TeamName.text = CurrentTeamName;

		// The team's position in TeamNames picks its sprite, so TeamImages must follow the room's
		// name order; with names {"A","B"} and "B" chosen, TeamImages[1] is shown.
		int teamIndex = TeamNames.ToList().FindIndex(iter => iter == CurrentTeamName);
		TeamImage.sprite = TeamImages[teamIndex];

		if (bPlaying)
		{
			// Sprite 0 is shown while a video plays and sprite 1 otherwise.
			PlayImage.sprite = TogglePlayImages[0];
		}
		else
		{
			PlayImage.sprite = TogglePlayImages[1];
		}
	}

	public void UploadCurrentTeam()
	{
		// Only TargetTeamName is sent; the room's other properties are not touched by this call.
		ExitGames.Client.Photon.Hashtable roomCustomProperties = new ExitGames.Client.Photon.Hashtable()
			{
				{ RoomProperty.TargetTeamName.ToString(), CurrentTeamName }
			};
		PhotonNetwork.room.SetCustomProperties(roomCustomProperties);
	}

	public void OnRoomPropertyChanged()
	{
		UpdateValues();
	}

	public void OnJoinRoom()
	{
		UpdateValues();
	}

	public void OnClickExit()
	{
		Singleton<DataManager_App>.Instance.GetPhotonController().DisconnectToPhoton();
		SceneManager.LoadScene("Login_App");
	}

	public void OnClickPreTeam()
	{
		int index = TeamNames.ToList().FindIndex(iter => iter == CurrentTeamName);
		index = index - 1;
		// Wraps to the last team: with 3 names and index 0, the index becomes -1 and then 2. A
		// name not in the list gives -1 from FindIndex, which also ends on the last team.
		index = (index < 0) ? (TeamNames.Length - 1) : index;
		CurrentTeamName = TeamNames[index];
		UploadCurrentTeam();

		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.PreTeam;
		// The press goes out as a raise event with the button type as an int, in addition to the
		// room property update above.
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}
	public void OnClickNextTeam()
	{
		int index = TeamNames.ToList().FindIndex(iter => iter == CurrentTeamName);
		index = index + 1;
		// Wraps to the first team: with 3 names, index 2 becomes 3 and then 0; a name not found
		// (-1) becomes 0.
		index = (index >= TeamNames.Length) ? 0 : index;
		CurrentTeamName = TeamNames[index];
		UploadCurrentTeam();

		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.NextTeam;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}

	public void OnClickAddMission()
	{
		// The score, result and progress buttons change nothing locally; each only sends its
		// button type as a raise event.
		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.Score_MissionUp;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}

	public void OnClickSubMission()
	{
		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.Score_MissionDown;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}

	public void OnClickAddCreation()
	{
		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.Score_CreationUp;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}

	public void OnClickSubCreation()
	{
		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.Score_CreationDown;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}

	public void OnClickAddTeamWork()
	{
		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.Score_TeamWalkUp;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}

	public void OnClickSubTeamWork()
	{
		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.Score_TeamWalkDown;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}

	public void OnClickResult()
	{
		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.Reslt;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}

	public void OnClickPreProgress()
	{
		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.PreProgress;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}
	public void OnClickNextProgress()
	{
		PhotonListener.ClickButtonType ButtonType = PhotonListener.ClickButtonType.NextProgress;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}

	public void OnClickToggleStart()
	{
		// Uses the bPlaying value last read from the room, so a press sends PauseVideo while the
		// room says a video plays and StartVideo otherwise.
		PhotonListener.ClickButtonType ButtonType = bPlaying ? PhotonListener.ClickButtonType.PauseVideo : PhotonListener.ClickButtonType.StartVideo;
		Singleton<DataManager_App>.Instance.GetPhotonListener().SendRaiseMessage(PhotonListener.RaiseEventType.ButtonPress, (int)ButtonType);
	}
}
