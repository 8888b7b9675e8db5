/*
 * Content selection screen: it localizes its labels, shows the account's curriculum name and
 * mission count, and lists the missions of the chosen month. Entering the screen closes team icon
 * popups and rebuilds both panels from the account result kept by NetworkManager, while picking a
 * month rebuilds only the mission list. Its buttons log out, open help or team editing, and quit
 * the app.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using NetworkTables;

public class UIMenu_SelectContents : UIMenu_Base
{
    [SerializeField] ProfileTeamElement[] Teams;
    [SerializeField] Text CurriculumText;
    [SerializeField] Text AccountMissionInfo;
    [SerializeField] GameObject MissionListRoot;
    [SerializeField] GameObject MissionListElement;
    [SerializeField] Dropdown MonthDropDown;

    private int TargetMissionMonthIndex;

    /// <summary>
    /// UI 활성화 시 초기화
    /// </summary>
    protected override void OnEnter()
    {
        Singleton<PopupGenerator>.Instance.ClearPopups(typeof(TeamIconSelectPopup));
        UpdateUIs();
    }


    protected override void OnExit()
    {

    }     

    #region Custom_Methods
    void Awake()
    {
        // Each path must exist under this object, since Find returns null and the text assignment
        // would then throw.
        transform.Find("Top/QuitButton/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.ExitApp;
        transform.Find("Top/LeftButtons/Logout/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.Logout;
        transform.Find("Top/LeftButtons/Help/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.Help;
        transform.Find("Top/LeftButtons/EditTeam/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.TeamInformation;
        transform.Find("Contents/PrifileTitle/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.MissionSelection;
        transform.Find("Contents/AccountInfos/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.AccountInfomation;
        transform.Find("Contents/SelectMonth/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.MonthSelection;
        transform.Find("Contents/SelectMission/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.MissionSelection;
        

        // This local dropdown, found by path, is the one filled here; OnSelectMonth reads the
        // serialized MonthDropDown field. Option i is Months[i], so dropdown value i selects month
        // index i of the mission lists.
        Dropdown MonthDropDown = transform.Find("Contents/SelectMonth/Dropbox/Dropdown").GetComponentInChildren<Dropdown>();
        MonthDropDown.options.Clear();
        for (int i = 0; i < Singleton<BuildManager>.Instance.lang.Months.Length; i++)
        {
            MonthDropDown.options.Add(new Dropdown.OptionData(Singleton<BuildManager>.Instance.lang.Months[i]));
        }
    }

    /// <summary>
    /// 계정 정보창 갱신
    /// </summary>
    public void UpdateUIs()
    {
        UpdateAccountInfo();
        UpdateMissionList();
    }

    /// <summary>
    /// 계정 정보창 갱신
    /// </summary>
    public void UpdateAccountInfo()
    {

        // The count always comes from the first curriculum's first month, whichever month is
        // selected.
        var missions = Singleton<NetworkManager>.Instance.GetAccountResult.Info.data.curriculum_list[0].missions[0];
        int MissionCount = missions.Length;

        // The mission count fills the first format slot of the localized MonthMissionCnt text.
        AccountMissionInfo.text = string.Format(Singleton<BuildManager>.Instance.lang.MonthMissionCnt, MissionCount);
        CurriculumText.text = Singleton<NetworkManager>.Instance.GetAccountResult.Info.data.curriculum_list[0].name;
    }

    /// <summary>
    /// 미션 리스트 갱신
    /// </summary>
    public void UpdateMissionList()
    {
        // 기존 리스트 UI 정리
        foreach (Transform iter in MissionListRoot.transform)
        {
            // Destroy is deferred to the end of the frame, so the old elements still exist while
            // the new ones are being added.
            GameObject.Destroy(iter.gameObject);
        }

        // 데이터 조회
        var missions = Singleton<NetworkManager>.Instance.GetAccountResult.Info.data.curriculum_list[0].missions[TargetMissionMonthIndex];

        // 신규 리스트 갱신
        for (int i = 0; i < missions.Length; i++)
        {
            // One element is made for each mission of the selected month of the first curriculum,
            // and each gets its mission and its position in the list. TargetMissionMonthIndex
            // starts at 0, so the first month is shown until a month is picked.
            GameObject NewElement = GameObject.Instantiate(MissionListElement, MissionListRoot.transform);
            MissionElement Elem = NewElement.GetComponent<MissionElement>();
            Elem.Initalize(missions[i], i);

        }
    }

    #endregion
    #region Unity_Methods
    /// <summary>
    /// 로그아웃 버튼 클릭
    /// </summary>
    public void OnClickLogout()
    {
        Singleton<DataManager>.Instance.GetPhotonController().DisconnectToPhoton();
        // Photon is disconnected before scene 0 is loaded, which replaces this screen.
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// 도움말 버튼 클릭 이벤트 콜백
    /// </summary>
    public void OnClickHelpButton()
    {      
        SelectMissionHelpPopup.CreatePopup();
    }
    /// <summary>
    /// 프로필 수정 버튼 클릭 이벤트 콜백
    /// </summary>
    public void OnClickEditTeamButton()
    {
        Singleton<PopupGenerator>.Instance.MakePopup(PopupGenerator.PopupList.EditTeam);
    }
    public void OnClickCloseAppalition()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }

    /// <summary>
    /// 드롭 박스 변경 이벤트 콜백
    /// </summary>
    public void OnSelectMonth()
    {
        // Only the mission list is rebuilt; the account panel keeps showing the first month's
        // count.
        TargetMissionMonthIndex = MonthDropDown.value;
        UpdateMissionList();
    }
    #endregion
}
