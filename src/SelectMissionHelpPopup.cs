/*
 * Opens the mission-select help popup through PopupGenerator; it has no other logic of its own.
 */
using UnityEngine;

public class SelectMissionHelpPopup : InstancePopup_Base
{
    public static void CreatePopup()
    {
        Singleton<PopupGenerator>.Instance.MakePopup(PopupGenerator.PopupList.SelectMissionHelp);
    }
}
