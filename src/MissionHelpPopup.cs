/*
 * Opens the mission help popup through PopupGenerator; it has no other logic of its own.
 */
using UnityEngine;

public class MissionHelpPopup : InstancePopup_Base
{
    public static void CreatePopup()
    {
        Singleton<PopupGenerator>.Instance.MakePopup(PopupGenerator.PopupList.MissionHelp);
    }

}
