/*
 * Public state holding the current mission and its index, with no logic.
 */
using UnityEngine;

public class MissionController : MonoBehaviour
{
    public int						CurrentMissionIndex = 0;
    public NetworkTables.Table_Account.mission_info	CurrentMission;
}
