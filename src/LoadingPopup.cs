/*
 * Opens the loading popup through PopupGenerator; it has no other logic of its own.
 */
using UnityEngine;

public class LoadingPopup : InstancePopup_Base
{
    public static void CreatePopup()
    {
        Singleton<PopupGenerator>.Instance.MakePopup(PopupGenerator.PopupList.Loading);
    }
}
