/*
 * Fills the team profile editor from the stored team data, moves keyboard focus between fields
 * with Tab and Shift+Tab, and on completion saves the teams, publishes the active team names to
 * the Photon room and raises OnComplateEdit_Event. Each enable reloads the teams and takes over
 * the input manager's Tab handler.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIMenu_EditTeam : MonoBehaviour
{
    public Action OnComplateEdit_Event;

    [SerializeField] ProfileTeamElement[] Teams;
    TeamDataController TeamDataController;
    [SerializeField] EventSystem system;

    private void Awake()
    {
        this.transform.Find("Bottom/NextButton/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.Completion;
        this.transform.Find("Top/PrifileTitle/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.RegistProfile;
    }

    private void OnEnable()
    {
        system = FindObjectOfType<EventSystem>();
        UpdateTeamInfo();
        // Assigned with =, so this replaces any earlier Tab handler rather than adding to it.
        Singleton<DataManager>.Instance.GetInputManager().OnClickTab = OnClickTab;
    }

    void UpdateTeamInfo()
    {
        TeamDataController = Singleton<DataManager>.Instance.GetTeamDataController();
        // Teams must have at least as many elements as there are stored team infos; each element
        // is initialised with its index, and extra elements are left untouched.
        for (int i = 0; i < TeamDataController._teamDataObject._teamsInfo.TeamInfos.Length; i++)
        {
            var Team = TeamDataController._teamDataObject._teamsInfo.TeamInfos[i];
            Teams[i].Initalize(Team, i);
        }
    }

    void OnClickTab()
    {
        // 현재 선택된 Selectable이 있을시
        if (system.currentSelectedGameObject != null && system.currentSelectedGameObject.GetComponent<Selectable>() != null)
        {
            Selectable next;

            // Holding either Shift key moves focus up, otherwise down.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
            else
                next = system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();

            if (next != null)
            {
                InputField inputfield = next.GetComponent<InputField>();
                if (inputfield != null)
                    inputfield.OnPointerClick(new PointerEventData(system));  //if it's an input field, also set the text caret

                system.SetSelectedGameObject(next.gameObject);
            }
            else
            {
                // With no neighbour in that direction, focus goes to the first entry of
                // Selectable.allSelectables, which can be any active selectable in the scene.
                next = Selectable.allSelectables[0];
                system.SetSelectedGameObject(next.gameObject);
            }
        }
    }

    public void OnClickComplateButton()
    {
        // Teams are saved before the names are published, so the room gets the active teams after
        // saving.
        Singleton<DataManager>.Instance.GetTeamDataController().SaveData();

        var TeamNames = new List<string>();
        Singleton<DataManager>.Instance.GetTeamDataController().GetCurrentActiveTeams().ForEach((iter) => { TeamNames.Add(iter.TeamName); });

        var hash = new Hashtable
        {
            { RoomProperty.TeamNames.ToString(), TeamNames.ToArray() }
        };

        try
        {
            PhotonNetwork.room.SetCustomProperties(hash);
        }
        catch
        {
            Debug.LogWarning("Photon Network Error");
        }

        // The completion event is raised after publishing, even when the room update failed.
        if (OnComplateEdit_Event != null)
        {
            OnComplateEdit_Event();
        }
    }
}
