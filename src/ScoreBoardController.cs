/*
 * Chooses which of several score boards to show from the number of active teams, forwards the
 * result and navigation buttons, and reloads the boards after team editing. UpdateBoard runs each
 * time this object is enabled. GetCurrentBoard and GetWinner both index Boards by the type
 * UpdateBoard last stored, which is TeamCount8 before its first run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreBoardController : MonoBehaviour
{
    /// <summary>
    /// Enum values double as indexes into Boards, so Boards[0] must be the eight-team layout and
    /// Boards[4] the four-team one.
    /// </summary>
    private enum BoardType
    {
        TeamCount8,
        TeamCount7,
        TeamCount6,
        TeamCount5,
        TeamCount4
    }

    [SerializeField] ScoreBoard[] Boards;
    private List<TeamDataObject.TeamInfo> ActivedTeams;
    private BoardType CurrentBoardType;

    private void OnEnable()
    {
        UpdateBoard();
    }
    public void Initalize()
    {
        Boards
            .ToList()
            .ForEach((iter) => { iter.Initalize(); });
    }

    /// <summary>
    /// 보드 갱신
    /// </summary>
    public void UpdateBoard()
    {
        ActivedTeams = Singleton<DataManager>.Instance.GetTeamDataController().GetCurrentActiveTeams();

        // Counts outside 4 to 8 fall back to the four-team board. Example: 6 active teams give
        // TeamCount6, value 2, so Boards[2] is shown.
        switch (ActivedTeams.Count)
        {
            case 8:
                CurrentBoardType = BoardType.TeamCount8;
                break;
            case 7:
                CurrentBoardType = BoardType.TeamCount7;
                break;
            case 6:
                CurrentBoardType = BoardType.TeamCount6;
                break;
            case 5:
                CurrentBoardType = BoardType.TeamCount5;
                break;
            case 4:
                CurrentBoardType = BoardType.TeamCount4;
                break;
            default:
                CurrentBoardType = BoardType.TeamCount4;
                break;
        }

        // All boards are hidden first so that exactly one stays active.
        Boards.ToList().ForEach((iter) => { iter.gameObject.SetActive(false); });
        Boards[(int)CurrentBoardType].gameObject.SetActive(true);

    }

    public ScoreBoard GetCurrentBoard()
    {
        return Boards[(int)CurrentBoardType];
    }
    
    public List<TeamDataObject.TeamInfo> GetWinner()
    {
        return Boards[(int)CurrentBoardType].GetWinnerTeams();
    }

    /// <summary>
    /// 결과보기 버튼 클릭 이벤트
    /// </summary>
    public void OnClickResult()
    {
        AwardPopup.CreatePopup(GetWinner());
    }


    /// <summary>
    /// 다음 버튼
    /// </summary>
    public void OnClickNext()
    {
        // The explicit cast throws if the current menu is not a UIMenu_Content, so this button
        // only works inside the content menu.
        UIMenu_Content Controller = (UIMenu_Content)Singleton<DataManager>.Instance.GetUIRoot().MenuController.CurrentMenu;

        Controller.PassNextProgress();
    }
    /// <summary>
    /// 이전화면으로 돌아가는 버튼
    /// </summary>
    public void OnClickPre()
    {
        UIMenu_Content Controller = (UIMenu_Content)Singleton<DataManager>.Instance.GetUIRoot().MenuController.CurrentMenu;

        Controller.PassPreviousProgress();
    }
    /// <summary>
    /// 사운드 토글 버튼
    /// </summary>
    public void OnClickToggleSound()
    {
        // Both channels take the inverse of the music state, so effects that were out of step with
        // the music are brought back in line with it.
        bool bMute = Singleton<AudioManager>.Instance.IsMuteBGM;

        Singleton<AudioManager>.Instance.SetMuteBGM(!bMute);
        Singleton<AudioManager>.Instance.SetMuteSF(!bMute);
    }

    public void OnClickConfigTeamInfo()
    {
        UIMenu_EditTeam TargetEditMenu 
            = Singleton<PopupGenerator>.Instance.MakePopup(PopupGenerator.PopupList.EditTeam)
            .gameObject
            .GetComponent<UIMenu_EditTeam>();

        // After the edit, the boards are refilled from the new team data before UpdateBoard picks
        // the layout for the new team count.
        TargetEditMenu.OnComplateEdit_Event = () => {

            Initalize();
            UpdateBoard();
        };

      

    }

    /// <summary>
    /// 우측 하단 도움말 버튼
    /// </summary>
    public void OnClickHelp()
    {
        Singleton<PopupGenerator>.Instance.MakePopup(PopupGenerator.PopupList.ScoreHelp);
    }

    public void OnClickGoToHome()
    {
        Singleton<DataManager>.Instance.GetUIRoot().MenuController.SwitchMenu(UIMenuController.MenuIndex.SelectContents);
    }
}
