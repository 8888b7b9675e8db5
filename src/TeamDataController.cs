/*
 * Keeps the current account's team setup. It starts from the default TeamData asset and switches
 * to that account's entry in the shared team file when one exists. SetTeamData edits the copy in
 * memory. SaveData merges it into the file's per-account list, which stays loaded in TeamData, so
 * a save rewrites every account.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class TeamDataController : MonoBehaviour
{
    [HideInInspector]
    public TeamDataObject _teamDataObject;
    TeamDataObject.TeamData TeamData;

    void Awake()
    {
        TeamDataObject _tempTeamDataObject = Resources.Load<TeamDataObject>("Datas/TeamData_Default");
        // MemberwiseClone copies shallowly, so the TeamInfos array is copied as well: edits must
        // not reach the loaded asset, the defaults of the next account. LogoImages stays shared.
        _teamDataObject = _tempTeamDataObject.Clone();
        _teamDataObject._teamsInfo.TeamInfos = (TeamDataObject.TeamInfo[])_teamDataObject._teamsInfo.TeamInfos.Clone();
        // Set before any save, so the entry that SaveData matches or writes carries the current
        // user's ID.
        _teamDataObject._teamsInfo.AccountID = Singleton<NetworkManager>.Instance.UserID;
        TeamDataObject.Load(out TeamData);

        bool bResult = false;
        if (TeamData.TeamInfos != null)
        {
            foreach (TeamDataObject.TeamsInfo iter in TeamData.TeamInfos)
            {
                if (iter.AccountID != Singleton<NetworkManager>.Instance.UserID)
                {
                    continue;
                }

                bResult = true;
                _teamDataObject._teamsInfo = iter;
                break;
            }
        }

        if (!bResult)
        {
            SaveData();
        }        
    }

    public void SetTeamData(int TeamIndex, TeamDataObject.TeamInfo NewTeamInfo)
    {
        // TeamIndex must lie within the TeamInfos array. TeamInfo is a struct, so the value is
        // copied in.
        _teamDataObject._teamsInfo.TeamInfos[TeamIndex] = NewTeamInfo;
    }

    public void SaveData()
    {
        bool bExist = false;
        int Index = 0;

        if (TeamData.TeamInfos != null)
        {
            for (int iter = 0; iter < TeamData.TeamInfos.Length; iter++)
            {
                // Index follows the loop, so on a match it names that entry. With no match, bExist
                // stays false and the entry is appended. For accounts A and B, user B overwrites
                // index 1 and user C becomes index 2.
                Index = iter;
                if (TeamData.TeamInfos[iter].AccountID != Singleton<NetworkManager>.Instance.UserID)
                {
                    continue;
                }

                bExist = true;
                break;
            }
        }
        else
        {
            List<TeamDataObject.TeamsInfo> datalist = new List<TeamDataObject.TeamsInfo>();
            datalist.Add(_teamDataObject._teamsInfo);
            TeamData.TeamInfos = datalist.ToArray();
            // The new file's only entry, at Index 0, is this account's.
            bExist = true;
        }


        if (bExist == true)
        {
            TeamData.TeamInfos[Index] = _teamDataObject._teamsInfo;
        }
        else
        {
            List<TeamDataObject.TeamsInfo> datalist = TeamData.TeamInfos.ToList();
            datalist.Add(_teamDataObject._teamsInfo);
            TeamData.TeamInfos = datalist.ToArray();
        }

        TeamDataObject.Save(TeamData);
    }

    public List<TeamDataObject.TeamInfo> GetCurrentActiveTeams()
    {
        // Returns copies of the active entries in array order, or an empty list when none are
        // active.
        return _teamDataObject._teamsInfo.TeamInfos.ToList().FindAll(iter => iter.bActived);
    }
}
