/*
 * A popup base whose Close destroys the popup object instead of only hiding it.
 */
using UnityEngine;

public class InstancePopup_Base : Popup_Base
{
    public override void Close()
    {
        // Unity destroys the object at the end of the frame, so the close event below still runs.
        Destroy(gameObject);
        OnClose_Event?.Invoke();
    }
}
