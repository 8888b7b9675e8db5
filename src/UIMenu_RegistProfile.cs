using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// 프로필 등록 UI Class
/// </summary>
public class UIMenu_RegistProfile : UIMenu_Base
{
    [SerializeField] InputField KidGardenName;
    [SerializeField] InputField ClassName;
    [SerializeField] InputField PeopleCount;
    [SerializeField] Text[] TypeTexts;
    [SerializeField] ProfileTeamElement[] Teams;

    /// <summary>
    /// Data Controller
    /// </summary>
    TeamDataController TeamDataController;

    /// <summary>
    /// 플레이 스트링
    /// </summary>
    string[] Texts;

    /// <summary>
    /// 초기 원내 명
    /// </summary>
    string InitalKidGardenName;

    /// <summary>
    /// 초기반 명
    /// </summary>
    string InitalClassName;

    /// <summary>
    /// 초기 인원 수
    /// </summary>
    string InitalPeopleCount;

    /// <summary>
    /// 이벤트 시스템 객체
    /// </summary>
    [SerializeField] EventSystem system;


    void Awake()
    {
        // The localized labels are set in Awake, so they are filled once per instance before the
        // first OnEnter.
        transform.Find("Top/PrifileTitle/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.RegistProfile;
        transform.Find("Top/NextButton/Text").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.Next;
        transform.Find("ProfileInputs/Info/Title").GetComponentInChildren<Text>().text = Singleton<BuildManager>.Instance.lang.GuideLetter;

        // The order must match TypeTexts: institution, class, head count, then the required-input
        // note. UpdateTypeText indexes both arrays by the same i.
        Texts = new string[] {
            Singleton<BuildManager>.Instance.lang.InputInstitutionName,
            Singleton<BuildManager>.Instance.lang.InputClassName,
            Singleton<BuildManager>.Instance.lang.InputTheNumberOfPeople,
            Singleton<BuildManager>.Instance.lang.ProfileInputRequired
        };

        // Texts must be built before this call. TypeTexts may not be longer than Texts, or the
        // loop runs past the end of Texts.
        UpdateTypeText();
    }

    /// <summary>
    /// UI 활성화시 초기화
    /// </summary>
    protected override void OnEnter()
    {
        // The field contents on entry are kept as the initial values. CheckProfileInput rejects
        // any field that still equals them, so unchanged text counts as not entered.
        InitalKidGardenName = KidGardenName.text;
        InitalClassName = ClassName.text;
        InitalPeopleCount = PeopleCount.text;

        UpdateTeamInfo();

        // Tab presses are routed to this menu while it is active. The handler stays assigned after
        // exit unless another menu replaces it.
        Singleton<DataManager>.Instance.GetInputManager().OnClickTab = OnClickTab;
    }
    protected override void OnExit()
    {
        // Team edits are saved whenever the menu is left, whether or not the profile was
        // submitted.
        Singleton<DataManager>.Instance.GetTeamDataController().SaveData();
    }

    #region Custom_Func

    /// <summary>
    /// 첨부 사항 텍스트 갱신
    /// </summary>
    void UpdateTypeText()
    {
        for (int i = 0; i < TypeTexts.Length; i++)
        {
            TypeTexts[i].text = Texts[i];
        }
    }
    /// <summary>
    /// 유저 팀 정보 갱신
    /// </summary>
    void UpdateTeamInfo() 
    {
        TeamDataController = Singleton<DataManager>.Instance.GetTeamDataController();

        // This loop is bounded by the stored team count, not by Teams. Teams must have at least as
        // many elements as TeamInfos.
        for (int i = 0; i < TeamDataController._teamDataObject._teamsInfo.TeamInfos.Length; i++)
        {
            TeamDataObject.TeamInfo Info = TeamDataController._teamDataObject._teamsInfo.TeamInfos[i];
            Teams[i].Initalize(Info, i);
        }
    }
    /// <summary>
    /// 프로필 입력 값 검증
    /// </summary>
    /// <returns></returns>
    bool CheckProfileInput()
    {
        string Kid = KidGardenName.text;
        string Class = ClassName.text;
        string People = PeopleCount.text;

        // An empty field and a field still holding its entry-time text are both refused. Each
        // check shows its own alert and stops at the first failure.
        if (Kid == "" || Kid == InitalKidGardenName)
        {
            AlertPopup.CreatePopup(Singleton<BuildManager>.Instance.lang.RequireInstitutionName);
            return false;
        }
        if (Class == "" || Class == InitalClassName)
        {
            AlertPopup.CreatePopup(Singleton<BuildManager>.Instance.lang.RequireClassName);
            return false;
        }

        // Only emptiness and change are checked here. Any non-empty text, including non-numeric
        // text, passes.
        if (People == "" || People == InitalPeopleCount)
        {
            AlertPopup.CreatePopup(Singleton<BuildManager>.Instance.lang.RequireTheNumberOfPeople);

            return false;
        }

        return true;
    }


    /// <summary>
    /// 탭 이벤트 콜백
    /// </summary>
    void OnClickTab()
    {
        // Nothing happens when no object is selected, so Tab cannot start focus from nothing.
        if (system.currentSelectedGameObject != null)
        {
            /// 현재 선택된 프로필 필드 객체가 있는 경우
            if (system.currentSelectedGameObject.GetComponent<Selectable>() != null)
            {
                /// 만약 쉬프트 키가 눌려진 상태라면 뒤로 탭 이동
                Selectable NextObject
                   = Input.GetKey(KeyCode.RightShift) || Input.GetKey(KeyCode.LeftShift) ?
                   system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp() : system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();

                /// 다음 선택 객체가 존재할 경우.
                if (NextObject != null) 
                {
                    InputField NextField = NextObject.GetComponent<InputField>();
                    if (NextField != null)
                    {
                        // A synthetic click is sent so the input field enters edit mode, not just
                        // receives the selection highlight.
                        NextField.OnPointerClick(new PointerEventData(system));
                    }
                    system.SetSelectedGameObject(NextObject.gameObject);
                }

                /// 다음 선택 객체가 잆을 경우 최초 인덱스로 돌아감.
                else 
                {
                    // With no neighbour, focus wraps to the form's first field.
                    NextObject = KidGardenName;
                    system.SetSelectedGameObject(NextObject.gameObject);
                }
            }
        }
    }

    #endregion
    #region Unity_Methods

    /// <summary>
    /// 다음 버튼 클릭 이벤트 콜백
    /// </summary>
    public void OnClickNextButton()
    {
        int Userid = Singleton<NetworkManager>.Instance.GetAccountResult.Info.data.user_uid;
        string Kid = KidGardenName.text;
        string Class = ClassName.text;
        string People = PeopleCount.text;

        // Validation runs before the request, so invalid input never reaches the server.
        if (CheckProfileInput() == false)
            return;               

        // The callback's bool is the reply's error flag: the menu changes only once the profile
        // is saved, and stays for another try when the update failed.
        Singleton<NetworkManager>.Instance.RequestUpdateProfile(Userid.ToString(), Kid, Class, People,(bool bError) => {
            if (bError == false)
            {
                Singleton<DataManager>.Instance.GetUIRoot().MenuController.SwitchMenu(UIMenuController.MenuIndex.SelectContents);
            }
        });
    }
    #endregion
}
