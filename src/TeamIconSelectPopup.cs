/*
 * A popup that lets the player pick a team icon. On enable it builds one IconElement per
 * configured sprite and passes this popup to each element. A click on an element comes back
 * through OnClickIcon, which hands the clicked Image to the caller's callback and then destroys
 * the popup. The up and down buttons move the scrollbar by a fixed step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamIconSelectPopup : InstancePopup_Base
{
    [SerializeField]
    GameObject IconPrefab;

    [SerializeField]
    GameObject IconRoot;

    [SerializeField]
    Sprite[] IconImages;

    /// <summary>
    /// Step per scroll button press on the scrollbar's 0 to 1 range. At 0.02, fifty presses cover
    /// the full range.
    /// </summary>
    [SerializeField]
    float ScrollAmount = 0.02f;

    [SerializeField]
    Scrollbar Scroll;

    List<IconElement> IconElements = new List<IconElement>();
    public Action<Image> OnClickIcon_Event;

    private void OnEnable()
    {
        foreach (Sprite iter in IconImages)
        {
            var iconObject = Instantiate(IconPrefab, IconRoot.transform);
            var icon = iconObject.GetComponent<IconElement>();
            icon.Initalize(this, iter);
            IconElements.Add(icon);
        }
    }

    /// <summary>
    /// Sets the position and the callback after MakePopup returns. The callback is read only when
    /// an icon is clicked, so it is in place by then.
    /// </summary>
    public static TeamIconSelectPopup CreatePopup(Vector3 SpawnPosition, Action<Image> OnClickIconBind)
    {
        TeamIconSelectPopup popup = Singleton<PopupGenerator>.Instance.MakePopup(PopupGenerator.PopupList.TeamIconSelect) as TeamIconSelectPopup;
        popup.gameObject.transform.position = SpawnPosition;
        popup.OnClickIcon_Event = OnClickIconBind;
        return popup;
    }

    /// <summary>
    /// The callback runs before Close, while the popup still exists.
    /// </summary>
    public void OnClickIcon(Image TargetImage)
    {
        OnClickIcon_Event?.Invoke(TargetImage);
        Close();
    }

    public void OnClickScrollUpButton()
    {
        Scroll.value += ScrollAmount;
    }

    public void OnClickScrollDownButton()
    {
        Scroll.value -= ScrollAmount;
    }
}
