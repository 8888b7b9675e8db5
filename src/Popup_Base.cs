/*
 * Base class for popups: Close hides the object and then raises OnClose_Event.
 */
using System;
using UnityEngine;

public class Popup_Base : MonoBehaviour
{
    public Action OnClose_Event;

    public virtual void Close()
    {
        gameObject.SetActive(false);
        OnClose_Event?.Invoke();
    }

    /// <summary>
    /// A UI button hook that goes through the virtual Close, so a subclass's own closing behaviour
    /// applies.
    /// </summary>
    public void OnClickCloseButton()
    {
        Close();
    }
}
