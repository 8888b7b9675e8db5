/*
 * Runs the title and login screen. Awake fills the subtitle texts from the build's language data,
 * picks the logo, and attaches Tab and Enter from the input manager. Only on the first Awake of
 * the process does it try to log in with the saved account. Manual and automatic logins both end
 * in OnFinishLoginProgress, and bWaiting blocks a second request while one is pending. A
 * successful login checks the device against the account's MAC list, saves the account and
 * downloads missing missions, reporting progress in the subtitle. Finally a fade to the flash
 * image loads scene index 1.
 */
using DG.Tweening;
using NetworkTables.MissionInfo;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class TitleRoot : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across scene reloads and auto-login runs only on the first
    /// title screen.
    /// </summary>
    static bool once = true;

    [SerializeField]
    string[] UsingSubtitleTexts;

    [SerializeField]
    GameObject[] Progress;

    [SerializeField]
    Sprite[] LogoSprites;

    [SerializeField]
    Text UserNameText;

    [SerializeField]
    Text PasswordText;

    [SerializeField]
    Text Subtitle;

    [SerializeField]
    Image LogoImage;

    [SerializeField]
    Image FlashImage;

    [SerializeField]
    EventSystem system;

    /* 모드 다운로드 진행 수 */
    int MaxDownloadCount = 0;
    int CurrentDownloadCount = 0;

    public enum SubtitleType
    {
        None,
        FaildAccount,
        SuccessAccount,
        DonwloadMission,
        FaildMac
    }
    SubtitleType subtitleType;

    public enum LogoType
    {
        Briritra,
        ODYSSEY
    }
    LogoType logoType;

    public enum LoginProgress
    {
        Login,
        Download
    }
    LoginProgress loginProgress;


    /* ID와 Password */
    string ID;
    string Password;

    /* 계정 대기 */
    bool bWaiting = false;

    void Awake()
    {

        // Replaces any inspector value. The order must match SubtitleType, because
        // SwitchSubtitleText indexes this array by the enum value; None maps to the empty string.
        UsingSubtitleTexts = new string[]{"",
                                          Singleton<BuildManager>.Instance.lang.FaildAccount,
                                          Singleton<BuildManager>.Instance.lang.SuccessAccount,
                                          Singleton<BuildManager>.Instance.lang.DonwloadMission,
                                          Singleton<BuildManager>.Instance.lang.FaildMac };

        Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
        // The option's integer is cast to LogoType and later indexes LogoSprites, which needs one
        // sprite per LogoType.
        logoType = (LogoType)Singleton<BuildManager>.Instance.opt.logoType;

        bWaiting = false;
        UpdateType();
        var network = Singleton<NetworkManager>.Instance;

        SwitchSubtitleText();
        SwitchProgress(LoginProgress.Login);

        var inputManager = Singleton<DataManager>.Instance.GetInputManager();
        inputManager.OnClickTab += OnClickTab;
        inputManager.OnClickEnter += OnClickEnter;

        if (once)
        {
            // Any exception from auto-login is ignored, leaving the manual login form. Either way,
            // auto-login is not tried again.
            try
            {
                TryAutoLogin();
            }
            catch { }

            once = false;
        }
    }

    private void Update()
    {
    }

    private void TryAutoLogin()
    {
        AccountSaveData accountData = new AccountSaveData();

        FuncLib.LoadAccount(out accountData);
        // No saved ID means no auto-login.
        if (accountData.ID == null) return;

        if (bWaiting) return;
        bWaiting = true;
        ID = accountData.ID;
        Password = accountData.Password;
        Singleton<NetworkManager>.Instance.RequestAccount(ID, Password, OnFinishLoginProgress);
    }


    private void UpdateType()
    {
        LogoImage.sprite = LogoSprites[(int)logoType];
        LogoImage.SetNativeSize();
    }

    /// <summary>
    /// For the download case, the text is used as a format string with the progress as argument 0.
    /// For example, 3 of 10 downloaded passes "3/10".
    /// </summary>
    public void SwitchSubtitleText(SubtitleType NewType = SubtitleType.None)
    {
        subtitleType = NewType;
        string text = "";
        switch (subtitleType)
        {
            case SubtitleType.DonwloadMission:
                string downloadStatusText = CurrentDownloadCount.ToString() + "/" + MaxDownloadCount.ToString();
                text = string.Format(UsingSubtitleTexts[((int)subtitleType)], downloadStatusText);
                break;
            default:
                text = UsingSubtitleTexts[((int)subtitleType)];
                break;
        }
        Subtitle.text = text;
    }

    /// <summary>
    /// Hides every progress panel, then shows the one whose index equals the enum value. The array
    /// order must be Login, then Download.
    /// </summary>
    public void SwitchProgress(LoginProgress NewProgress)
    {
        loginProgress = NewProgress;
        Progress.ToList().ForEach((iter) => iter.SetActive(false));
        Progress[((int)loginProgress)].SetActive(true);
    }

    void OnClickEnter()
    {
        OnClickLogin();
    }

    /// <summary>
    /// Acts only when the selected object is a Selectable. Shift moves up and no Shift moves down;
    /// with no neighbour, selection jumps to the first entry of Selectable.allSelectables.
    /// </summary>
    void OnClickTab()
    {
        if (system.currentSelectedGameObject != null && system.currentSelectedGameObject.GetComponent<Selectable>() != null)
        {
            Selectable next =
                Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift) ?
                system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp() :
                system.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();

            if (next != null)
            {
                InputField inputfield = next.GetComponent<InputField>();
                if (inputfield != null)
                {
                    // A simulated pointer click activates the input field so that typing goes into
                    // it at once.
                    inputfield.OnPointerClick(new PointerEventData(system));
                }

                system.SetSelectedGameObject(next.gameObject);
            }
            else
            {
                next = Selectable.allSelectables[0];

                system.SetSelectedGameObject(next.gameObject);
            }
        }
    }

    public void OnClickLogin()
    {
        // Ignores presses while a request is pending; bWaiting is cleared only on the failure
        // paths of OnFinishLoginProgress.
        if (bWaiting) return;

        bWaiting = true;

        // Kept in fields so that the response handler can save exactly the credentials that were
        // sent.
        ID = UserNameText.text;
        Password = PasswordText.text;
        Singleton<NetworkManager>.Instance.RequestAccount(UserNameText.text, PasswordText.text, OnFinishLoginProgress);
    }

    private void OnFinishLoginProgress(NetworkTables.Table_Account AccountInfo)
    {
        if (AccountInfo.Info == null || AccountInfo.Info.error)
        {
            // Pulses the subtitle to 1.05 scale and back, 0.1s each way, to draw attention to the
            // error.
            Subtitle.transform.DOScale(1.05f, 0.1f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InSine);
            SwitchSubtitleText(SubtitleType.FaildAccount);

            //대기 종료
            bWaiting = false;
        }
        else
        {
            /*로그인 성공*/


            /* 단말기 검사 */
            string[] containMacAddressList = AccountInfo.Info.data.mac_address.Trim().Length == 0 ? new string[0] : AccountInfo.Info.data.mac_address.Split('\n');
            // A blank mac_address yields an empty list instead of one empty entry. The device
            // check applies only when the list is full. With mac_address_cnt 2 and two other
            // registered devices, login fails; with only one registered, it continues and this
            // device is added below.
            if (AccountInfo.Info.data.mac_address_cnt <= containMacAddressList.Count()) //단말기 초과
            {
                if (containMacAddressList.Contains(FuncLib.GetMacAddress()) == false)
                {
                    //실패 알림
                    Subtitle.transform.DOScale(1.05f, 0.1f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InSine);
                    SwitchSubtitleText(SubtitleType.FaildMac);
                    //대기 종료
                    bWaiting = false;
                    return;
                }
            }

            /* 저장 */
            AccountSaveData newAccountData = new AccountSaveData();
            newAccountData.ID = ID;
            newAccountData.Password = Password;
            // The account is saved only after the device check passes, so the next auto-login uses
            // credentials that got through.
            FuncLib.SaveAccount(newAccountData);

            /*맥 주소 추가 */
            if (containMacAddressList.Contains(FuncLib.GetMacAddress()) == false)
            {
                Singleton<NetworkManager>.Instance.RequestUpdateMacAddress(AccountInfo.Info.data.user_uid, null);
            }

            // bWaiting stays set on success, so no new login can start during the download or the
            // scene change.
            Singleton<NetworkManager>.Instance.SetAccount(ID, Password);


            /* 다운로드 할 미션 검사 */
            SwitchProgress(LoginProgress.Login);
            if (Singleton<NetworkManager>.Instance.MissionDownloadController.IsComplateMissionFile(AccountInfo) == true)
            {
                LoadNextScene();
            }
            else
            {
                SwitchProgress(LoginProgress.Download);
                // The counters are reset before the call, which writes the total through the out
                // parameter, so the first text reads 0/total.
                CurrentDownloadCount = 0;
                MaxDownloadCount = 0;

                Singleton<NetworkManager>.Instance.MissionDownloadController.ProcessMyMissionList(AccountInfo, out MaxDownloadCount, OnUpdateDownloadVideo, OnComplateDownload);
                SwitchSubtitleText(SubtitleType.DonwloadMission);
            }
        }
    }

    void OnUpdateDownloadVideo(int count)
    {
        CurrentDownloadCount = count;
        SwitchSubtitleText(SubtitleType.DonwloadMission);
    }

    void OnComplateDownload()
    {
        LoadNextScene();
    }

    /* 다음 씬 불러오기 */
    public void LoadNextScene()
    {
        // Fades the flash image to opaque over one second, then loads build index 1
        // asynchronously.
        PlayFlash(false, 1f, () =>
        {
            SceneManager.LoadSceneAsync(1);
        });
    }

    /* 플래시 효과 */
    public void PlayFlash(bool bHide, float Duration, Action EndCallback)
    {
        // When hiding, the image is switched off only after the fade ends. When showing, it is
        // switched on first so that the fade is visible. Assigning onComplete replaces any earlier
        // handler on that tween.
        if (bHide)
        {
            FlashImage.DOFade(0f, Duration).onComplete = () =>
            {
                FlashImage.gameObject.SetActive(false);
                EndCallback?.Invoke();
            };
        }
        else
        {
            FlashImage.gameObject.SetActive(true);
            FlashImage.DOFade(1f, Duration).onComplete = () =>
            {
                EndCallback?.Invoke();
            };
        }
    }
}
