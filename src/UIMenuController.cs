/*
 * Keeps one screen active among a set of menu objects and remembers the previous one for going
 * back. At start it hides every menu, then asks the server for the user's profile and, when the
 * reply arrives, opens either the profile form or content selection.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using RenderHeads.Media.AVProVideo.Demos;

public class UIMenuController : MonoBehaviour
{
    /// <summary>
    /// Each value indexes MenuUIs, so the array order must follow this enum.
    /// </summary>
    public enum MenuIndex
    {
        Profile,
        SelectContents,
        Contents,
        EditTeam,
    }


    [SerializeField] VideoController _videoController;
    [SerializeField] GameObject[] MenuUIs;

    private UIMenu_Base PreMenu;
    private UIMenu_Base CurMenu;

    private MenuIndex CurMenuIndex;
    private MenuIndex PreMenuIndex;

    public UIMenu_Base CurrentMenu { get { return CurMenu; } }

    private void Start()
    {

      
        Initalize();
    }

    /// <summary>
    /// 초기화
    /// </summary>
    private void Initalize()
    {
        MenuUIs
             .ToList()
             .ForEach((iter) => { iter.SetActive(false); });

        CheckProfile();
    }
    private void CheckProfile()
    {
        var TargetUserID = Singleton<NetworkManager>.Instance.GetAccountResult.Info.data.user_uid;
        Singleton<NetworkManager>.Instance.RequestGetProfile(TargetUserID, (NetworkTables.Table_Profile callback) =>
        {
            var data = callback.Info.data;
            // Any error, or a result text other than the exact completion text, sends the user to
            // the profile form.
            if (callback.Info.error || data.result != "프로필 입력 완료")
            {
                SwitchMenu(UIMenuController.MenuIndex.Profile);
                Singleton<DataManager>.Instance.GetUIRoot().PlayFlash(true, 1.0f);
            }
            else
            {
                SwitchMenu(UIMenuController.MenuIndex.SelectContents);
                Singleton<DataManager>.Instance.GetUIRoot().PlayFlash(true, 1.0f);
            }

        });
    }

    public void BackMenu()
    {
        SwitchMenu(PreMenuIndex);
    }

    /// <summary>
    /// UI Menu를 전환하는 함수.
    ///     전환시 각 메뉴의 Enter, Exit Method가 호출된다.
    /// </summary>
    /// <param name="NewMenu"></param>
    public void SwitchMenu(MenuIndex NewMenu)
    {
        // Before the first switch CurMenuIndex is Profile by default. BackMenu swaps the current
        // and previous menus, so pressing it twice returns to where it started.
        PreMenuIndex = CurMenuIndex;

        CurMenuIndex = NewMenu;

        Debug.Log($" Menu Switched : Pre : {PreMenuIndex.ToString()} Cur : {CurMenuIndex.ToString()}");
        PreMenu = CurMenu;
        CurMenu = MenuUIs[(int)CurMenuIndex].GetComponent<UIMenu_Base>();

        // The old menu exits before the new one enters; on the first switch there is no old menu.
        if (PreMenu != null)
        {
            PreMenu.Exit();
        }

        if (CurMenu != null)
        {
            CurMenu.Enter();

        }
    }
}
