/*
 * Drives a mission session screen through a fixed run of stages, from the opening video through
 * discussion, scoreboard and the ending videos, and mirrors each stage and the play state into the
 * Photon room's custom properties. Entering the menu resets the stage, binds keyboard and
 * room-event handlers and starts the opening stage; leaving rewinds the video and removes those
 * handlers again. Each move to a new stage goes through SwitchProgress, which first closes the
 * timing log of the stage being left, then lets UpdateProgress pick video or scoreboard content
 * and publish the new stage. Keys, on-screen buttons, remote room events and the end of a video
 * all end up in the same next and previous stage helpers, which step through the enum in
 * declaration order.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo.Demos;
using UnityEngine.UI;
using DG.Tweening;
using ExitGames.Client.Photon;
using UnityEngine;
using DG;

public class UIMenu_Content : UIMenu_Base
{
    /// <summary>
    /// Indexed by ContentType's integer value, so element 0 must be the video content and element 1
    /// the scoreboard; SwitchContent leaves exactly one of them active.
    /// </summary>
    [SerializeField] UnityEngine.GameObject[] Contents;

    [SerializeField] VCR _viceoController_pre;
    [SerializeField] VideoController _videoController;
    [SerializeField] ScoreBoardController _scoreController;

    [SerializeField] Toggle PlayToggle;
    [SerializeField] Toggle SubtitleToggle;

    [SerializeField] UnityEngine.CanvasGroup ControlCanvasRoot;

    public enum ContentType : int
    {
        Video,
        Score,
    }

    public enum MissionProgress
    {
        None = -1,
        OpeningVideo,
        MissionIntroVideo,
        MissionVideo,
        DiscussionTime,
        ScoreBoard,
        MissionEndingVideo,
        EndingVideo
    }

    /// <summary>
    /// Stage held before the latest switch; UpdateProgress compares it with the current stage to
    /// detect a backward move and to decide whether popups are cleared.
    /// </summary>
    MissionProgress _previousProgress;
    MissionProgress _currentProgress;
    public MissionProgress CurrentProgress => _currentProgress; 


    ContentType CurrentContent;

    float ControlAlpha;

    int CurrentMissionIndex;
    NetworkTables.Table_Account.mission_info CurrentMission;

    /// <summary>
    /// DateTime.MinValue here means timing has not started yet; UpdateLog and InsertLog treat that
    /// as the first call and only start the clock.
    /// </summary>
    DateTime MissionStartTime;
    DateTime MissionEndTime;
    /// <summary>
    /// Log record id that arrives asynchronously from RequestInsertLog; while it is null, UpdateLog
    /// restarts the clock but sends nothing.
    /// </summary>
    string LogUID;

    /// <summary>
    /// Fade tween currently running on the control bar, kept so a new open or close can kill it
    /// before starting its own; set back to null when a fade completes.
    /// </summary>
    Tween CurrentControllerTween;

    //////////////////////////////////////////////////////////////////////////

    protected override void OnEnter()
    {
        Initalize();
    }

    /// <summary>
    /// Undoes what Initalize set up; the input and room handlers are added on every entry, so
    /// without these removals a second visit would run each handler twice per key or event.
    /// Background music paused by the video stages is resumed here.
    /// </summary>
    protected override void OnExit()
    {
        _videoController.OnRewindButton();
        _videoController.StopVideo();

        UnBindShortKey();
        UnBindPhotonEvents();

        Singleton<AudioManager>.Instance.UnPauseBGM();
    }

    /// Initalize private functions /////////////////////////////////////////
    void Initalize()
    {
        // None (-1) lies below every real stage, so the first switch to OpeningVideo is never
        // treated as a rollback.
        _previousProgress = MissionProgress.None;
        _currentProgress = MissionProgress.None;

        MissionEndTime = DateTime.MinValue;
        MissionStartTime = DateTime.MinValue;

        // The mission index is what UpdateProgress checks against the list of missions whose
        // scoreboard is skipped.
        CurrentMissionIndex = Singleton<DataManager>.Instance.GetMissionController().CurrentMissionIndex;
        CurrentMission = Singleton<DataManager>.Instance.GetMissionController().CurrentMission;

        _scoreController.Initalize();

        // MissionStartTime is still MinValue at this point, so the UpdateLog call inside
        // SwitchProgress only starts the clock and logs nothing.
        SwitchProgress(MissionProgress.OpeningVideo);

        _videoController.OnFinishedPlaying_Event = OnFinishedVideo;

        BindShortKey();

        ControlCanvasRoot.alpha = 0;
        ControlAlpha = 0;

        var TeamNames = new List<string>();
        // TeamNames[0] below needs at least one active team; with an empty list the indexer throws
        // before anything is published.
        Singleton<DataManager>.Instance.GetTeamDataController().GetCurrentActiveTeams().ForEach((iter) => { TeamNames.Add(iter.TeamName); });

        // The opening stage set just above is published as the mission progress.
        var Arghash = new Hashtable
        {
            { RoomProperty.TeamNames.ToString(), TeamNames.ToArray() },
            { RoomProperty.TargetTeamName.ToString(), TeamNames[0] },
            { RoomProperty.IsPlayingVideo.ToString(), PlayToggle.isOn },
            { RoomProperty.MissionProgress.ToString(), (int)MissionProgress.OpeningVideo },
        };

        // A missing room or network error only logs a warning; the local session goes on
        // unsynchronised.
        try
        {
            PhotonNetwork.room.SetCustomProperties(Arghash);
        }
        catch
        {
            Debug.LogWarning("Photon Network Error");
        }

        BindPhotonEvents();

        // UpdateLog has already set MissionStartTime during the opening switch, so InsertLog takes
        // its first branch and creates the log record for OpeningVideo with a near-zero span.
        InsertLog();
    }

    // Network funcitons ///////////////////////////////////////////

    void InsertLog()
    {
        // Creates a server log entry for the current stage with the time since the clock last
        // restarted, restarts the clock, and stores the id returned in the callback in LogUID; any
        // exception is swallowed.
        try
        {
            if (MissionStartTime != DateTime.MinValue)
            {
                MissionEndTime = DateTime.Now;
                TimeSpan TimeSpan = MissionEndTime.Subtract(MissionStartTime);
                MissionStartTime = DateTime.Now;

                var UID = Singleton<NetworkManager>.Instance.GetAccountResult.Info.data.user_uid.ToString();
                Singleton<NetworkManager>.Instance.RequestInsertLog(UID, CurrentProgress, TimeSpan, (EndCallback) =>
                {
                    LogUID = EndCallback.Info.data;
                });
            }
            else
            {
                MissionEndTime = DateTime.Now;
                MissionStartTime = DateTime.Now;
            }
        }
        catch (Exception e)
        {

        }
    }

    /// <summary>
    /// SwitchProgress calls this before _currentProgress changes, so CurrentProgress is still the
    /// stage being left and the span is the time spent in it. Example: opening entered at 10:00:00
    /// and right arrow pressed at 10:01:30 sends OpeningVideo with 90 seconds, and the clock
    /// restarts for MissionIntroVideo.
    /// </summary>
    void UpdateLog()
    {
        if (MissionStartTime != DateTime.MinValue)
        {
            MissionEndTime = DateTime.Now;
            TimeSpan TimeSpan = MissionEndTime.Subtract(MissionStartTime);
            MissionStartTime = DateTime.Now;

            // Before the insert callback has returned, the stage's time is dropped, because the
            // clock above was already restarted.
            if (LogUID != null)
            {
                Singleton<NetworkManager>.Instance.RequestUpdateLog(LogUID, CurrentProgress, TimeSpan, null);
            }

        }
        else
        {
            MissionEndTime = DateTime.Now;
            MissionStartTime = DateTime.Now;
        }
    }

    /// Progress control functions ////////////////////////////////////////
    public void UpdateVideoInfo()
    {
        // Only the file names are kept from the mission URLs, e.g. ".../files/intro.mp4" becomes
        // "intro.mp4", and they are looked up under a folder named after the mission. The
        // controller takes the description video and subtitle before the animation ones, so the
        // argument order matters.
        var ContentFolder = CurrentMission.name;

        var AniVideo = Path.GetFileName(CurrentMission.ani_file_url);
        var DescVideo = Path.GetFileName(CurrentMission.desc_file_url);
        var EndVideo = Path.GetFileName(CurrentMission.ending_file_url);

        var AniSubtitle = Path.GetFileName(CurrentMission.ani_subtitle_file_url);
        var DescSubtitle = Path.GetFileName(CurrentMission.desc_subtitle_file_url);
        var EndSubtitle = Path.GetFileName(CurrentMission.ending_subtitle_file_url);

        _videoController.InitMissionVideo(ContentFolder + "/", DescVideo, AniVideo, DescSubtitle, AniSubtitle, 
            EndVideo, EndSubtitle);
    }

    /// <summary>
    /// Records the content type, hides every entry in Contents, then shows the one at the type's
    /// index.
    /// </summary>
    void SwitchContent(ContentType NewContent)
    {
        CurrentContent = NewContent;

        //////////////////////////////////////////
        Contents.ToList().ForEach((iter) => { iter.SetActive(false); });
        Contents[(int)CurrentContent].SetActive(true);
    }

    /// Progress control helper functions //////////////////////////////////
    VideoController.VideoProgress? _GetVideoProgress(MissionProgress missionProgress)
    {
        // Maps each video stage to the video controller's matching stage; ScoreBoard and None have
        // no video and give null.
        switch (missionProgress)
        {
            case MissionProgress.OpeningVideo:
                return VideoController.VideoProgress.Opening;
            case MissionProgress.MissionIntroVideo:
                return VideoController.VideoProgress.MissionIntro;
            case MissionProgress.MissionVideo:
                return VideoController.VideoProgress.Mission;
            case MissionProgress.DiscussionTime:
                return VideoController.VideoProgress.Discussion;
            case MissionProgress.MissionEndingVideo:
                return VideoController.VideoProgress.MissionEnding;
            case MissionProgress.EndingVideo:
                return VideoController.VideoProgress.Ending;
            default:
                return null;
        }
    }

    /// <summary>
    /// Accepts exactly the stages for which _GetVideoProgress is non-null; a new video stage must
    /// be added to both switches.
    /// </summary>
    bool _IsMissionProgressVideo(MissionProgress missionProgress)
    {
        switch (missionProgress)
        {
            case MissionProgress.OpeningVideo:
            case MissionProgress.MissionIntroVideo:
            case MissionProgress.MissionVideo:
            case MissionProgress.DiscussionTime:
            case MissionProgress.MissionEndingVideo:
            case MissionProgress.EndingVideo:
                return true;
            default:
                return false;
        }
    }

    bool IsRollback()
    {
        // Compares the enums' underlying values, which follow the session order, so a lower value
        // means the move went backwards.
        return _currentProgress < _previousProgress;
    }

    void UpdateProgress()
    {
        // Popups are cleared only when the stage being left is not a video stage, that is when
        // leaving ScoreBoard or the initial None.
        if (!_IsMissionProgressVideo(_previousProgress))
        {
            Singleton<PopupGenerator>.Instance.ClearPopups();
        }

        switch (_currentProgress)
        {
            case MissionProgress.OpeningVideo:
            case MissionProgress.MissionIntroVideo:
            case MissionProgress.MissionVideo:
            case MissionProgress.DiscussionTime:
            case MissionProgress.MissionEndingVideo:
            case MissionProgress.EndingVideo:
                // The case list matches the non-null cases of _GetVideoProgress, so .Value is
                // never taken on null here.
                _videoController.SwitchVideo(_GetVideoProgress(_currentProgress).Value);
                // Plays only if PlayToggle is off, but always publishes IsPlayingVideo and fades
                // the control bar out.
                OnClickStartVideo();
                SwitchContent(ContentType.Video);
                // Within this class the music is resumed only in OnExit, so it stays paused across
                // later scoreboard stages too.
                Singleton<AudioManager>.Instance.PauseBGM();
                break;
            case MissionProgress.ScoreBoard:
                // scoreboard disable mission
                if (Singleton<BuildManager>.Instance.opt.scoreBoardDisableMissionIndexes.Contains(CurrentMissionIndex))
                {
                    // The skip goes on in the direction of the move, through SwitchProgress. The
                    // rest of this call is dropped so the skipped scoreboard stage is never
                    // published to the room.
                    if (IsRollback())
                    {
                        // Example: going back from MissionEndingVideo (5) lands on ScoreBoard (4),
                        // IsRollback is true, so this continues to DiscussionTime (3); the nested
                        // SwitchProgress logs a near-zero span for the skipped scoreboard.
                        PassPreviousProgress();
                    }
                    else
                    {
                        // Example: DiscussionTime (3) to ScoreBoard (4) continues to
                        // MissionEndingVideo (5); jumping to the scoreboard with key 5 from
                        // OpeningVideo also counts as forward and ends on 5.
                        PassNextProgress();
                    }
                    return;
                }

                // The video controller is paused directly while PlayToggle is left unchanged;
                // start and pause requests return early on this stage.
                _videoController.OnPauseButton();
                SwitchContent(ContentType.Score);
                break;
        }

        // After a short delay the control bar is shown, then hidden again three seconds later.
        Invoke("OpenBottomBarAfterProgress", 0.2f);

        var hash = new Hashtable
        {
            { RoomProperty.MissionProgress.ToString(), (int)_currentProgress }
        };

        try
        {
            PhotonNetwork.room.SetCustomProperties(hash);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Photon Network Error");
        }
    }

    /// <summary>
    /// OpenBottomBar cancels any pending close first, so the three-second close scheduled here is
    /// the only one left pending.
    /// </summary>
    void OpenBottomBarAfterProgress() { OpenBottomBar(); Invoke("CloseBottomBar", 3.0f); }

    // 1. 다음 단계로 넘어갈 때 호출
    // 2. 강제로 단계를 건너 뛸 때애 호출
    public void SwitchProgress(MissionProgress NewProgress)
    {
        // Must run before the fields change so the log is charged to the stage being left.
        UpdateLog();

        // The previous stage is stored before UpdateProgress runs because it reads both values for
        // the rollback and popup checks.
        _previousProgress = _currentProgress;
        _currentProgress = NewProgress;

        UpdateProgress();
    }

    // 1. 다음 단계로 넘어가는 버튼이 눌렸을 때 호출
    public void PassNextProgress()
    {
        // EndingVideo is the last stage, so moving forward from it leaves the menu instead of
        // stepping past the enum.
        if (_currentProgress == MissionProgress.EndingVideo)
        {
            ExitContent();
            return;
        }

        // The next stage is the numeric successor, e.g. DiscussionTime (3) + 1 = ScoreBoard (4);
        // reordering the enum members reorders the session.
        var NextProgress = _currentProgress + 1;
        SwitchProgress(NextProgress);
    }

    public void PassPreviousProgress()
    {
        // OpeningVideo is the first stage, so stepping back from it leaves the menu.
        if (_currentProgress == MissionProgress.OpeningVideo)
        {
            ExitContent();
            return;
        }

        var PreProgress = _currentProgress - 1;
        SwitchProgress(PreProgress);
    }

    public void ExitContent()
    {
        // The same menu switch is used by Escape and the home button.
        Singleton<DataManager>.Instance.GetUIRoot().MenuController.SwitchMenu(UIMenuController.MenuIndex.SelectContents);
    }

    // Photon Event functions //////////////////////////////////////////////////////
    void BindPhotonEvents()
    {
        // Each handler added here has a matching removal in UnBindPhotonEvents; a new event must
        // be added to both.
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickNextTeam_Event += OnClickNextTeam;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickPreTeam_Event += OnClickPreTeam;

        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreMissionUp_Event += OnClickScoreMissionUp;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreMissionDown_Event += OnClickScoreMissionDown;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreCreationUp_Event += OnClickScoreCreationUp;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreCreationDown_Event += OnClickScoreCreationDown;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreTeamWalkUp_Event += OnClickScoreTeamWalkUp;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreTeamWalkDown_Event += OnClickScoreTeamWalkDown;

        Singleton<DataManager>.Instance.GetPhotonListener().OnClickReslt_Event += OnClickReslt;

        Singleton<DataManager>.Instance.GetPhotonListener().OnClickStartVideo_Event += OnClickStartVideo;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickPauseVideo_Event += OnClickPauseVideo;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickNextProgress_Event += OnClickNextProgress;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickPreProgress_Event += OnClickPreProgress;

        Singleton<DataManager>.Instance.GetPhotonListener().OnClickExitApp_Event += OnClickExitApp;
    }

    void UnBindPhotonEvents()
    {
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickNextTeam_Event -= OnClickNextTeam;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickPreTeam_Event -= OnClickPreTeam;

        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreMissionUp_Event -= OnClickScoreMissionUp;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreMissionDown_Event -= OnClickScoreMissionDown;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreCreationUp_Event -= OnClickScoreCreationUp;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreCreationDown_Event -= OnClickScoreCreationDown;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreTeamWalkUp_Event -= OnClickScoreTeamWalkUp;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickScoreTeamWalkDown_Event -= OnClickScoreTeamWalkDown;

        Singleton<DataManager>.Instance.GetPhotonListener().OnClickReslt_Event -= OnClickReslt;

        Singleton<DataManager>.Instance.GetPhotonListener().OnClickStartVideo_Event -= OnClickStartVideo;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickPauseVideo_Event -= OnClickPauseVideo;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickNextProgress_Event -= OnClickNextProgress;
        Singleton<DataManager>.Instance.GetPhotonListener().OnClickPreProgress_Event -= OnClickPreProgress;

        Singleton<DataManager>.Instance.GetPhotonListener().OnClickExitApp_Event -= OnClickExitApp;
    }

    void OnClickNextTeam()
    {
        if (!_scoreController.gameObject.activeSelf)
        {
            return;
        }
    }

    void OnClickPreTeam()
    {
        if (!_scoreController.gameObject.activeSelf)
        {
            return;
        }
    }

    void OnClickScoreMissionUp()
    {
        // Score changes from the room are ignored unless the scoreboard object is active.
        if (!_scoreController.gameObject.activeSelf)
        {
            return;
        }

        var CurrentBoard = _scoreController.GetCurrentBoard();
        // The target team name is read from the room's TargetTeamName property, which Initalize
        // seeds with the first active team.
        var TargetTeamName = (string)PhotonNetwork.room.CustomProperties[RoomProperty.TargetTeamName.ToString()];

        // Raises the mission score of that team on the current board.
        CurrentBoard.GetTeam(TargetTeamName).IncreaseScore(TeamBoard.ScoreBoxType.Mission);
    }

    void OnClickScoreMissionDown()
    {
        if (!_scoreController.gameObject.activeSelf)
        {
            return;
        }

        var CurrentBoard = _scoreController.GetCurrentBoard();
        var TargetTeamName = (string)PhotonNetwork.room.CustomProperties[RoomProperty.TargetTeamName.ToString()];

        // Lowers the mission score of the target team; the creativity and teamwork handlers below
        // follow the same pattern with their own score box.
        CurrentBoard.GetTeam(TargetTeamName).DecreaseScore(TeamBoard.ScoreBoxType.Mission);
    }

    void OnClickScoreCreationUp()
    {
        if (!_scoreController.gameObject.activeSelf)
        {
            return;
        }

        var CurrentBoard = _scoreController.GetCurrentBoard();
        var TargetTeamName = (string)PhotonNetwork.room.CustomProperties[RoomProperty.TargetTeamName.ToString()];
        // Raises the creativity score of the target team.
        CurrentBoard.GetTeam(TargetTeamName).IncreaseScore(TeamBoard.ScoreBoxType.Creativity);
    }

    void OnClickScoreCreationDown()
    {
        if (!_scoreController.gameObject.activeSelf)
        {
            return;
        }

        var CurrentBoard = _scoreController.GetCurrentBoard();
        var TargetTeamName = (string)PhotonNetwork.room.CustomProperties[RoomProperty.TargetTeamName.ToString()];

        CurrentBoard.GetTeam(TargetTeamName).DecreaseScore(TeamBoard.ScoreBoxType.Creativity);
    }

    void OnClickScoreTeamWalkUp()
    {
        if (!_scoreController.gameObject.activeSelf)
        {
            return;
        }

        var CurrentBoard = _scoreController.GetCurrentBoard();
        var TargetTeamName = (string)PhotonNetwork.room.CustomProperties[RoomProperty.TargetTeamName.ToString()];

        // Raises the teamwork score of the target team.
        CurrentBoard.GetTeam(TargetTeamName).IncreaseScore(TeamBoard.ScoreBoxType.TeamWork);
    }

    void OnClickScoreTeamWalkDown()
    {
        if (!_scoreController.gameObject.activeSelf)
        {
            return;
        }

        var CurrentBoard = _scoreController.GetCurrentBoard();
        var TargetTeamName = (string)PhotonNetwork.room.CustomProperties[RoomProperty.TargetTeamName.ToString()];

        CurrentBoard.GetTeam(TargetTeamName).DecreaseScore(TeamBoard.ScoreBoxType.TeamWork);
    }

    /// <summary>
    /// Opens the scoreboard result, but only when the scoreboard is active.
    /// </summary>
    void OnClickReslt()
    {
        if (!_scoreController.gameObject.activeSelf)
        {
            return;
        }

        // While a popup is open, the first request only closes the popups; a second request opens
        // the result.
        if (Singleton<PopupGenerator>.Instance.IsShowingPopup())
        {
            Singleton<PopupGenerator>.Instance.ClearPopups();
            return;
        }

        _scoreController.OnClickResult();
    }

    /// <summary>
    /// Public because UpdateProgress calls it on entering each video stage, besides the room event
    /// and the space bar.
    /// </summary>
    public void OnClickStartVideo()
    {
        if (_currentProgress == MissionProgress.ScoreBoard)
        {
            return;
        }

        // PlayVideo runs only when the toggle is off, so a repeated start does not restart
        // playback.
        if (!PlayToggle.isOn)
        {
            _videoController.PlayVideo();
            PlayToggle.isOn = true;
        }

        var hash = new Hashtable
        {
            { RoomProperty.IsPlayingVideo.ToString(), PlayToggle.isOn },
        };

        try
        {
            PhotonNetwork.room.SetCustomProperties(hash);
        }
        catch
        {
            Debug.LogWarning("Photon Network Error");
        }

        CloseBottomBar();
    }

    /// <summary>
    /// The video controller is not called here; only the toggle state is changed and published.
    /// </summary>
    void OnClickPauseVideo()
    {
        if (_currentProgress == MissionProgress.ScoreBoard)
        {
            return;
        }

        if (PlayToggle.isOn)
        {
            PlayToggle.isOn = false;
        }

        var hash = new Hashtable
        {
            { RoomProperty.IsPlayingVideo.ToString(), PlayToggle.isOn },
        };

        try
        {
            PhotonNetwork.room.SetCustomProperties(hash);
        }
        catch
        {
            Debug.LogWarning("Photon Network Error");
        }

        // The bar fades in, and because OpenBottomBar cancels any pending close, it stays shown
        // while paused.
        OpenBottomBar();
    }

    /// <summary>
    /// Remote next and previous requests use the same path as the arrow keys and on-screen buttons.
    /// </summary>
    void OnClickNextProgress()
    {
        PassNextProgress();
    }

    void OnClickPreProgress()
    {
        PassPreviousProgress();
    }

    void OnClickExitApp()
    {
        
    }

    // keyboard functions ////////////////////////////////////////////////////
    void BindShortKey()
    {
        // Number keys 1 to 7 jump straight to stages 0 to 6, arrows step one stage, space toggles
        // play; UnBindShortKey must remove each of these.
        Singleton<DataManager>.Instance.GetInputManager().OnClickEscape += OnClickBackToMission;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha1 += OnClickOpening;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha2 += OnClickMissionIntro;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha3 += OnClickMission;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha4 += OnClickDiscussionTime;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha5 += OnClickScoreBoard;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha6 += OnClickMissionEndingVideo;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha7 += OnClickEndingVideo;
        Singleton<DataManager>.Instance.GetInputManager().OnClickKeyM += OnClickToggleSound;
        Singleton<DataManager>.Instance.GetInputManager().OnClickSpaceBar += OnClickTogglePlay;
        Singleton<DataManager>.Instance.GetInputManager().OnClickLeftArrow += OnClickPre;
        Singleton<DataManager>.Instance.GetInputManager().OnClickRightArrow += OnClickNext;
    }

    void UnBindShortKey()
    {
        Singleton<DataManager>.Instance.GetInputManager().OnClickEscape -= OnClickBackToMission;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha1 -= OnClickOpening;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha2 -= OnClickMissionIntro;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha3 -= OnClickMission;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha4 -= OnClickDiscussionTime;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha5 -= OnClickScoreBoard; Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha6 -= OnClickMissionEndingVideo;
        Singleton<DataManager>.Instance.GetInputManager().OnClickAlpha7 -= OnClickEndingVideo;
        Singleton<DataManager>.Instance.GetInputManager().OnClickKeyM -= OnClickToggleSound;
        Singleton<DataManager>.Instance.GetInputManager().OnClickSpaceBar -= OnClickTogglePlay;
        Singleton<DataManager>.Instance.GetInputManager().OnClickLeftArrow -= OnClickPre;
        Singleton<DataManager>.Instance.GetInputManager().OnClickRightArrow -= OnClickNext;
    }

    void OnClickBackToMission()
    {
        // Escape is ignored while a popup is shown.
        if (Singleton<PopupGenerator>.Instance.IsShowingPopup())
        {
            return;
        }

        Singleton<DataManager>.Instance.GetUIRoot().MenuController.SwitchMenu(UIMenuController.MenuIndex.SelectContents);
    }

    void OnClickOpening()
    {
        SwitchProgress(MissionProgress.OpeningVideo);
    }

    void OnClickMissionIntro()
    {
        SwitchProgress(MissionProgress.MissionIntroVideo);
    }

    void OnClickMission()
    {
        SwitchProgress(MissionProgress.MissionVideo);
    }

    void OnClickDiscussionTime()
    {
        SwitchProgress(MissionProgress.DiscussionTime);
    }

    void OnClickScoreBoard()
    {
        // A jump to the scoreboard is still subject to the skip rule in UpdateProgress.
        SwitchProgress(MissionProgress.ScoreBoard);
    }

    void OnClickMissionEndingVideo()
    {
        SwitchProgress(MissionProgress.MissionEndingVideo);
    }
    void OnClickEndingVideo()
    {
        SwitchProgress(MissionProgress.EndingVideo);
    }

    void OnClickToggleSound()
    {
    }

    void OnClickTogglePlay()
    {
        // PlayToggle is the play state this class keeps, so its value picks pause or start.
        if (PlayToggle.isOn)
        {
            OnClickPauseVideo();
        }
        else
        {
            OnClickStartVideo();
        }
    }

    void OnClickPre()
    {
        PassPreviousProgress();
    }

    void OnClickNext()
    {
        PassNextProgress();
    }

    // Control Functions //////////////////////////////////////////////////////////
    public void OpenBottomBar()
    {
        // A close scheduled earlier is cancelled so an automatic hide cannot fade the bar out
        // right after it was opened.
        CancelInvoke("CloseBottomBar");

        if (CurrentControllerTween != null)
        {
            // DOTween's Kill does not run OnComplete by default, so interactable keeps its old
            // value until the new fade completes.
            CurrentControllerTween.Kill();
        }

        CurrentControllerTween = ControlCanvasRoot.DOFade(1.0f, 0.3f).OnComplete(() => 
        {
            CurrentControllerTween = null;
            // The bar accepts input only once it is fully faded in.
            ControlCanvasRoot.interactable = true;
        });
    }

    public void CloseBottomBar()
    {
        CancelInvoke("CloseBottomBar");

        if (CurrentControllerTween != null)
        {
            CurrentControllerTween.Kill();
        }

        CurrentControllerTween = ControlCanvasRoot.DOFade(0.0f, 0.3f).OnComplete(() => 
        {
            CurrentControllerTween = null;
            // The bar stops taking input only at the end of the fade-out.
            ControlCanvasRoot.interactable = false;
        });
    }

    // Event From UI ////////////////////////////////////////////////////////////////
    public void OnEnterPointerOnControl()
    {
        // The pointer entering the control area fades the bar out, and leaving it fades it back
        // in.
        CloseBottomBar();
        return;
    }

    public void OnExitPointerOnControl()
    {
        OpenBottomBar();
        return;
    }

	public void OnFinishedVideo()
	{
        // Initalize assigns this as the video controller's finished callback, so the end of any
        // video stage advances automatically, and the end of EndingVideo leaves the menu.
        PassNextProgress();
	}

    public void OnToggleSubscription()
    {
        // Subtitle visibility follows the subtitle toggle's current value.
        _videoController.SetVisibleSubtitle(SubtitleToggle.isOn);
    }

    public void OnClickHelp()
    {
        MissionHelpPopup.CreatePopup();
    }

    public void OnClickHome()
    {
        Singleton<DataManager>.Instance.GetUIRoot().MenuController.SwitchMenu(UIMenuController.MenuIndex.SelectContents);
    }

    public void OnClickPreProgressButton()
    {
        PassPreviousProgress();
    }
    public void OnClickNextProgressButton()
    {
        PassNextProgress();
    }
}
