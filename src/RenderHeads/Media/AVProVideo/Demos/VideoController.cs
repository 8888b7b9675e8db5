/*
 * Plays a staged sequence of videos through one UI display: stock opening, discussion and ending
 * clips are opened from files, and three mission clips are preloaded from in-memory byte buffers.
 * InitMissionVideo starts a chain of queued steps that decrypts and loads the mission players, and
 * raises OnComplateLoadMissionVideos_Event once its counter runs out. SwitchVideo then picks or
 * creates the player for a stage and hands it to OpenCurrentVideo, which sets the path, subtitles
 * and playback. Update and the slider and toggle handlers keep the seek bar, buffer bar, volume
 * and play state in step with whichever player is current.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace RenderHeads.Media.AVProVideo.Demos
{
	public class VideoController : MonoBehaviour
	{
        /// <summary>
        /// The six stages SwitchVideo can move between. MissionIntro, Mission and MissionEnding use
        /// preloaded players; the other three use a fresh prefab instance each time.
        /// </summary>
        public enum VideoProgress
        {
            Opening,
            MissionIntro,
            Mission,
            Discussion,
            MissionEnding,
            Ending
        }


        /// <summary>
        /// Callbacks for outside listeners. Each is null-checked before it is invoked, so leaving
        /// one unassigned is allowed.
        /// </summary>
        public Action OnComplateLoadMissionVideos_Event;
        public Action OnReadyToPlayVideo_Event;
        public Action OnStartedVideo_Event;
        public Action OnFirstFrameReady_Event;
        public Action OnFinishedPlaying_Event;


        public MediaPlayer CurrentPlayer
        {
            get { return _currentPlayer; }
        }

        public MediaPlayer LoadingPlayer
        {
            get { return _loadingPlayer; }
        }



        /// <summary>
        /// MissionIntroVideo, MissionVideo and MissionEndingVideo are replaced by new prefab
        /// instances in the load handlers and reused by SwitchVideo. The Opening, Discussion and
        /// Ending players are instead created from their prefabs on every switch.
        /// </summary>
        public MediaPlayer OpeningVideo;
        public MediaPlayer MissionIntroVideo;
        public MediaPlayer MissionVideo;
        public MediaPlayer DiscussionVideo;
        public MediaPlayer MissionEndingVideo;
        public MediaPlayer EndingVideo;
        public GameObject OpeningVideoPrefab;
        public GameObject MissionIntroVideoPrefab;
        public GameObject DiscussionVideoPrefab;
        public GameObject MissionVideoPrefab;
        public GameObject MissionEndingVideoPrefab;
        public GameObject EndingVideoPrefab;

        /// <summary>
        /// Folders are joined with file names by Path.Combine and resolved against _location. For
        /// example "DefaultVideos/normal/" plus "opening.mp4" gives
        /// "DefaultVideos/normal/opening.mp4" under StreamingAssets.
        /// </summary>
        public string NormalVideoFolder = "DefaultVideos/normal/";

        public string SubscriptionVideoFolder = "DefaultVideos/sub/";

        public string VideoFolder = "MissionVideos/";
        /// <summary>
        /// Set by InitMissionVideo to the mission name. It is the middle part of mission paths, as
        /// in "MissionVideos/" + "nimo/" + "mission.mp4".
        /// </summary>
        [HideInInspector]
        public string MissionFolder = "nimo/";

        public DisplayUGUI _mediaDisplay;
        public RectTransform _bufferedSliderRect;
        public Slider _videoSeekSlider;
        /// <summary>
        /// Holds the last value Update wrote to the seek slider. OnVideoSeekSlider compares against
        /// it, so the slider's own change callback from that write does not seek the video back
        /// onto itself.
        /// </summary>
        private float _setVideoSeekSliderValue;
        /// <summary>
        /// Whether playback was running when the user pressed the seek slider, so OnVideoSliderUp
        /// resumes only in that case.
        /// </summary>
        private bool _wasPlayingOnScrub;

        public Slider _audioVolumeSlider;
        /// <summary>
        /// Last volume pushed to a player. It is applied to each newly opened video and compared in
        /// OnAudioVolumeSlider to skip calls when nothing changed.
        /// </summary>
        private float _setAudioVolumeSliderValue = 1.0f;

        [SerializeField]
        private SubtitlesUGUI _subtitleUIText;
        [SerializeField]
        private Toggle SubtitleToggle;
        [SerializeField]
        private Toggle PlayToggle;

        [SerializeField]
        private Text _subtitleText;

        /// <summary>
        /// Base location for every file path, including subtitles. Mission videos themselves come
        /// from buffers instead.
        /// </summary>
        public MediaPlayer.FileLocation _location = MediaPlayer.FileLocation.RelativeToStreamingAssetsFolder;

        public Toggle _AutoStartToggle;
        public Toggle _MuteToggle;


        //file name
        [SerializeField]
        private string _openingVideoName = "opening.mp4";
        [SerializeField]
        private string _endingVideoName = "ending.mp4";
        [SerializeField]
        private string _discussionVideoName = "discussion.mp4";
        [SerializeField]
        private string _missionIntroVideoName = "mission_intro.mp4";
        [SerializeField]
        private string _missionVideoName = "mission.mp4";
        [SerializeField]
        private string _MissionEndingVideoName = "opening.mp4";

        [SerializeField]
        private string _openingSubtitleName = "opening.srt";
        
        [SerializeField]
        private string _endingSubtitleName = "ending.srt";
        
        [SerializeField]
        private string _discussionSubtitleName = "discussion.srt";
        
        /// <summary>
        /// An empty subtitle name makes the combined path end in the folder, so Path.GetExtension
        /// returns "" and subtitles stay disabled.
        /// </summary>
        [SerializeField]
        private string _missionIntroSubtitleName = "";
        
        [SerializeField]
        private string _missionSubtitleName = "";

        [SerializeField]
        private string _MissionEndingVideoSubtitleName = "";

        /// <summary>
        /// Always set to NormalVideoFolder at the start of OpenCurrentVideo before default paths
        /// are built.
        /// </summary>
        private string TargetDefaultVideoFolder;
        private int _VideoIndex;


        private Image _bufferedSliderImage;
        private MediaPlayer _loadingPlayer;
        /// <summary>
        /// Only used inside SwitchVideo, to close and destroy the outgoing prefab-created player.
        /// </summary>
        private MediaPlayer _previousPlayer;
        /// <summary>
        /// The player SwitchVideo chose for the current stage. It is shown by _mediaDisplay and
        /// driven by every control handler.
        /// </summary>
        private MediaPlayer _currentPlayer;
        /// <summary>
        /// Subtitle path of the current stage. SetVisibleSubtitle checks its extension to decide if
        /// the subtitle text may be shown.
        /// </summary>
        private string _currentSubtitlePath;

        /// <summary>
        /// Starts at Opening, so the first SwitchVideo treats the previous stage as a prefab stage
        /// and destroys any current player.
        /// </summary>
        private VideoProgress CurrentVideoProgrees = VideoProgress.Opening;

        /// <summary>
        /// Static buffers shared by all instances. The load handlers pass them to
        /// OpenVideoFromBuffer and then set them to null, and StopVideo clears them too.
        /// </summary>
        public static byte[] MissionBytes;
        public static byte[] MissionIntroBytes;
        public static byte[] MissionEndingBytes;
        
        /// <summary>
        /// Countdown of pending mission loads, set to 2 by LoadMissionVideos. The intro and mission
        /// handlers each decrement it. The ending handler does not, so the completion callback
        /// waits only on those two.
        /// </summary>
        private int LoadCount;

        #region 디코딩한 미션영상을 재생

        /// <summary>
        /// Stores the mission names and starts loading; null intro, subtitle and ending names
        /// become empty strings so later path joins keep working.
        /// </summary>
        public void InitMissionVideo(string missionName, string missionIntroVideoName, string missionVideoName, string missionIntroVideoSubtitle, string missionVideoSubtitle, string MissionEndingVideoName, string MissionEndingVideoSubtitle)
        {
            this.MissionFolder = missionName;
            _missionIntroVideoName = ((missionIntroVideoName == null)) ? "" : missionIntroVideoName;
            // The mission video name is stored as given, with no null-to-empty conversion like the
            // other names.
            _missionVideoName = missionVideoName;
            _missionIntroSubtitleName = ((missionIntroVideoSubtitle == null)) ? "" : missionIntroVideoSubtitle;
            _missionSubtitleName = ((missionVideoSubtitle == null)) ? "" : missionVideoSubtitle;
            _MissionEndingVideoName = ((MissionEndingVideoName == null)) ? "" : MissionEndingVideoName;
            _MissionEndingVideoSubtitleName = ((MissionEndingVideoSubtitle == null)) ? "" : MissionEndingVideoSubtitle;

            LoadMissionVideos();

            
        }

        /// <summary>
        /// Moves to a new stage and opens its video. The outgoing player is detached and paused
        /// first. It is only destroyed when the old stage was not a mission stage, because mission
        /// players hold buffer-loaded video that must survive for reuse.
        /// </summary>
        public void SwitchVideo(VideoProgress NewProgress)
        {
            VideoProgress preProgress = CurrentVideoProgrees;
            this.CurrentVideoProgrees = NewProgress;


            if (_currentPlayer != null)
            {
                // Removing listeners first keeps a paused or destroyed player from raising
                // finished or ready events into the new stage.
                _currentPlayer.Events.RemoveAllListeners();
                _currentPlayer.Pause();

            }

            // A player from a mission stage is one of the three preloaded fields, so it is kept.
            // Any other current player was instantiated for a single stage and is released here.
            if (preProgress != VideoProgress.MissionIntro && preProgress != VideoProgress.Mission && preProgress != VideoProgress.MissionEnding)
            {
                this._previousPlayer = this._currentPlayer;

                if (this._previousPlayer != null)
                {
                    this._previousPlayer.CloseVideo();
                    GameObject.Destroy(this._previousPlayer.gameObject);
                    this._previousPlayer = null;
                    // Forcing a collection after closing a video frees its memory before the next
                    // player is created.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                }

            }




            // Opening, Discussion and Ending get a new instance from their prefab. Mission stages
            // reuse the player the load handlers built, which may be null if loading has not
            // finished.
            switch (CurrentVideoProgrees)
            {
                case VideoProgress.Opening:
                    {
                        _currentPlayer = GameObject.Instantiate(OpeningVideoPrefab).GetComponent<MediaPlayer>();
                    }
                    break;
                case VideoProgress.MissionIntro:
                    {
                        _currentPlayer = MissionIntroVideo;
                    }
                    break;
                case VideoProgress.Mission:
                    {
                        _currentPlayer = MissionVideo;
                    }
                    break;
                case VideoProgress.Discussion:
                    {
                        _currentPlayer = GameObject.Instantiate(DiscussionVideoPrefab).GetComponent<MediaPlayer>();
                    }
                    break;
                case VideoProgress.MissionEnding:
                    {
                        _currentPlayer = MissionEndingVideo;
                    }
                    break;
                case VideoProgress.Ending:
                    {
                        _currentPlayer = GameObject.Instantiate(EndingVideoPrefab).GetComponent<MediaPlayer>();
                    }
                    break;
            }


            _mediaDisplay.CurrentMediaPlayer = _currentPlayer;

            // Unity's overloaded bool test, so a null or destroyed player skips listener and
            // volume setup. OpenCurrentVideo below still dereferences the player.
            if (_currentPlayer)
            {
                _currentPlayer.Events.AddListener(OnVideoEvent);

                if (_audioVolumeSlider && _currentPlayer.Control != null)
                {
                    // The slider drives the volume here: its value is pushed into the new player
                    // and recorded as the last applied volume.
                    float volume = _audioVolumeSlider.value;
                    _currentPlayer.Control.SetVolume(volume);
                    _setAudioVolumeSliderValue = volume;
                    _audioVolumeSlider.value = volume;
                }
            }


            OpenCurrentVideo();


        }



        /// <summary>
        /// Loads the three mission videos one after another through FuncLib. Each decrypt call gets
        /// a callback that runs the matching load handler and then starts the next decrypt. The
        /// order is intro, mission, then ending. The loading popup created here is cleared in
        /// OnComplateLoadMissionVideos.
        /// </summary>
        private void LoadMissionVideos()
        {
            // FromPath and ToPath are captured by every nested callback and overwritten at each
            // step, so each decrypt call uses the values assigned just before it.
            string FromPath = "";
            string ToPath = "";

            LoadCount = 2;

            LoadingPopup.CreatePopup();

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();


            // The whole chain is queued on FuncLib's event list instead of running inside this
            // call, so InitMissionVideo returns at once.
            Singleton<FuncLib>.Instance.Events.Add(delegate
            {



                FromPath = FuncLib.GetMissionVideoEncryptPath(MissionFolder, _missionIntroVideoName);
                ToPath = FuncLib.GetMissionVideoDecryptPath(MissionFolder, _missionIntroVideoName);



                FuncLib.DecryptMissionIntroVideo(FromPath, ToPath, () =>
                {

                    Debug.Log("Complate - MissionIntro : ");
                    OnLoadMissionIntroVideo();



                    FromPath = FuncLib.GetMissionVideoEncryptPath(MissionFolder, _missionVideoName);
                    ToPath = FuncLib.GetMissionVideoDecryptPath(MissionFolder, _missionVideoName);


                    FuncLib.DecryptMissionVideo(FromPath, ToPath, () =>
                    {
                        OnLoadMissionVideo();

                        Debug.Log("Complate - Mission");


                        System.GC.Collect();
                        System.GC.WaitForPendingFinalizers();





                        FromPath = FuncLib.GetMissionVideoEncryptPath(MissionFolder, _MissionEndingVideoName);
                        ToPath = FuncLib.GetMissionVideoDecryptPath(MissionFolder, _MissionEndingVideoName);


                        FuncLib.DecryptMissionEndingVideo(FromPath, ToPath, () =>
                        {
                            OnLoadMissionEndingVideo();

                            Debug.Log("Complate - MissionEnding");


                            System.GC.Collect();
                            System.GC.WaitForPendingFinalizers();
                        });


                    });

                });


            });
        }

        /// <summary>
        /// Queues a step that replaces MissionVideo with a new prefab instance and opens it from
        /// MissionBytes with autoplay off. The buffer is then released, the load counter is
        /// decremented, and the completion step is queued when the counter reaches zero.
        /// </summary>
        void OnLoadMissionVideo()
        {
            Singleton<FuncLib>.Instance.Events.Add(delegate
            {
                string path = "";

                // Destroying the old instance first keeps repeated InitMissionVideo calls from
                // leaving earlier mission players in the scene.
                if(MissionVideo!=null && MissionVideo.gameObject!=null)
                {
                    GameObject.Destroy(MissionVideo.gameObject);
                }
                    

                MissionVideo = GameObject.Instantiate(MissionVideoPrefab).GetComponent<MediaPlayer>();


                path = Path.Combine(Path.Combine(VideoFolder, MissionFolder), _missionVideoName);
                MissionVideo.DisableSubtitles();
                // The second argument false opens without starting playback; OpenCurrentVideo
                // later rewinds and plays.
                MissionVideo.OpenVideoFromBuffer(MissionBytes, false);

                // The static buffer is released right after opening, so it cannot be reused for a
                // second open.
                MissionBytes = null;


                if (Path.GetExtension(path) == ".srt")
                {
                    MissionVideo.EnableSubtitles(_location, path);
                }

                LoadCount--;


                // Compared with <= so a count that goes below zero, such as from an extra load,
                // still triggers completion rather than being skipped.
                if (LoadCount <= 0)
                {
                    Singleton<FuncLib>.Instance.Events.Add(new Action(OnComplateLoadMissionVideos));
                }

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            });
        }

        /// <summary>
        /// Same pattern as OnLoadMissionVideo for the intro player and MissionIntroBytes. The
        /// subtitle path here is built from the intro subtitle name.
        /// </summary>
        void OnLoadMissionIntroVideo()
        {
            Singleton<FuncLib>.Instance.Events.Add(delegate
            {
                string path = "";
                if (MissionIntroVideo != null && MissionIntroVideo.gameObject != null)
                {
                    GameObject.Destroy(MissionIntroVideo.gameObject);
                }


                MissionIntroVideo = GameObject.Instantiate(MissionIntroVideoPrefab).GetComponent<MediaPlayer>();


                if (_missionIntroVideoName != null)
                {
                    // With the default folders and subtitle name "intro.srt", this yields
                    // "MissionVideos/nimo/intro.srt", whose ".srt" extension enables subtitles
                    // below.
                    path = Path.Combine(Path.Combine(VideoFolder, MissionFolder), _missionIntroSubtitleName);
                    MissionIntroVideo.DisableSubtitles();
                    MissionIntroVideo.OpenVideoFromBuffer(MissionIntroBytes, false);

                    MissionIntroBytes = null;

                    if (Path.GetExtension(path) == ".srt")
                    {
                        MissionIntroVideo.EnableSubtitles(_location, path);
                    }
                }




                LoadCount--;

                if (LoadCount <= 0)
                {
                    Singleton<FuncLib>.Instance.Events.Add(new Action(OnComplateLoadMissionVideos));
                }

                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            });
        }


        /// <summary>
        /// Rebuilds and opens the ending player from MissionEndingBytes. Unlike the other two
        /// handlers, it runs directly inside the decrypt callback rather than being queued, and it
        /// does not touch LoadCount.
        /// </summary>
        void OnLoadMissionEndingVideo()
        {
            string path = "";

            if (MissionEndingVideo != null && MissionEndingVideo.gameObject != null)
            {
                GameObject.Destroy(MissionEndingVideo.gameObject);
            }


            MissionEndingVideo = GameObject.Instantiate(MissionEndingVideoPrefab).GetComponent<MediaPlayer>();


            path = Path.Combine(Path.Combine(VideoFolder, MissionFolder), _MissionEndingVideoSubtitleName);
            MissionEndingVideo.DisableSubtitles();
            MissionEndingVideo.OpenVideoFromBuffer(MissionEndingBytes, false);

            MissionEndingBytes = null;

            if (Path.GetExtension(path) == ".srt")
            {
                MissionEndingVideo.EnableSubtitles(_location, path);
            }


            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Runs once the intro and mission loads have both counted down. It removes every popup
        /// through PopupGenerator, including the loading popup, then notifies the listener.
        /// </summary>
        void OnComplateLoadMissionVideos()
        {
            Singleton<PopupGenerator>.Instance.ClearPopups();


            if (OnComplateLoadMissionVideos_Event != null)
            {
                OnComplateLoadMissionVideos_Event();
            }

        }

        /// <summary>
        /// Queues deletion of the three decrypted mission files, using the same path helper the
        /// decrypt step wrote to. File.Delete does not throw when a file is already absent.
        /// </summary>
        private void DeleteVideo()
        {
            Singleton<FuncLib>.Instance.Events.Add(delegate
            {
                string path;


                path = FuncLib.GetMissionVideoDecryptPath(MissionFolder, _missionVideoName);
                File.Delete(path);


                path = FuncLib.GetMissionVideoDecryptPath(MissionFolder, _missionIntroVideoName);
                File.Delete(path);


                path = FuncLib.GetMissionVideoDecryptPath(MissionFolder, _MissionEndingVideoName);
                File.Delete(path);


                Debug.Log("DeleteMission");
                Debug.Log("DeleteMissionFaild");
            });
        }

        #endregion



        /// <summary>
        /// Configures the current player for CurrentVideoProgrees. Default stages open their file
        /// from disk. Mission stages already hold a buffer-loaded video and are rewound and played.
        /// Subtitles are then enabled only for ".srt" paths, and the subtitle UI is shown only if
        /// the player accepted a subtitle path and SubtitleToggle is on.
        /// </summary>
        public void OpenCurrentVideo()
        {

            // Clearing the text first keeps a line from the previous video from showing before the
            // new subtitles load.
            _subtitleText.text = "";

            string currentPath = "";
            _currentSubtitlePath = "";
            bool isDefaultVideo = false;

            TargetDefaultVideoFolder = NormalVideoFolder;

            switch (this.CurrentVideoProgrees)
            {
                case VideoProgress.Opening:
                    {
                        currentPath = Path.Combine(TargetDefaultVideoFolder, _openingVideoName);
                        _currentSubtitlePath = Path.Combine(TargetDefaultVideoFolder, _openingSubtitleName);
                        isDefaultVideo = true;
                    }
                    break;
                case VideoProgress.MissionIntro:
                    {
                        currentPath = Path.Combine(Path.Combine(VideoFolder, MissionFolder), _missionIntroVideoName);
                        _currentSubtitlePath = Path.Combine(Path.Combine(VideoFolder, MissionFolder), _missionIntroSubtitleName);
                        isDefaultVideo = false;
                    }
                    break;
                case VideoProgress.Mission:
                    {
                        currentPath = Path.Combine(Path.Combine(VideoFolder, MissionFolder), _missionVideoName);
                        _currentSubtitlePath = Path.Combine(Path.Combine(VideoFolder, MissionFolder), _missionSubtitleName);
                        isDefaultVideo = false;
                    }
                    break;
                case VideoProgress.Discussion:
                    {
                        var discussionVideoNames = _discussionVideoName;
                        var discussionSubtitleNames = _discussionSubtitleName;

                        // The first hook whose missionIndexes contains the current mission index
                        // supplies the discussion video and subtitle. If none matches, the
                        // serialized defaults are used.
                        for(int i=0;i<Singleton<BuildManager>.Instance.opt.discussionVideoHooks.Length;i++)
                        {
                            if(Singleton<BuildManager>.Instance.opt.discussionVideoHooks[i].missionIndexes.Contains(Singleton<DataManager>.Instance.GetMissionController().CurrentMissionIndex))
                            {
                                discussionVideoNames = Singleton<BuildManager>.Instance.opt.discussionVideoHooks[i].videoName;
                                discussionSubtitleNames = Singleton<BuildManager>.Instance.opt.discussionVideoHooks[i].subtitleName;

                                break;
                            }
                        }
                        currentPath = Path.Combine(TargetDefaultVideoFolder, discussionVideoNames);
                        _currentSubtitlePath = Path.Combine(TargetDefaultVideoFolder, discussionSubtitleNames);
                        isDefaultVideo = true;
                    }
                    break;
                case VideoProgress.MissionEnding:
                    {
                        currentPath = Path.Combine(Path.Combine(VideoFolder, MissionFolder), _MissionEndingVideoName);
                        _currentSubtitlePath = Path.Combine(Path.Combine(VideoFolder, MissionFolder), _MissionEndingVideoSubtitleName);
                        isDefaultVideo = false;
                    }
                    break;
                case VideoProgress.Ending:
                    {
                        currentPath = Path.Combine(TargetDefaultVideoFolder, _endingVideoName);
                        _currentSubtitlePath = Path.Combine(TargetDefaultVideoFolder, _endingSubtitleName);
                        isDefaultVideo = true;
                    }
                    break;
            }

            // Default videos autoplay according to PlayToggle. Mission videos always start playing
            // through PlayVideo, whatever the toggle says.
            if (isDefaultVideo)
            {
                _currentPlayer.m_VideoPath = currentPath;
                // An empty path closes the player instead of trying to open a file.
                if (string.IsNullOrEmpty(this._currentPlayer.m_VideoPath))
                {
                    _currentPlayer.CloseVideo();
                }
                else
                {
                    _currentPlayer.OpenVideoFromFile(this._location, this._currentPlayer.m_VideoPath, this.PlayToggle.isOn);
                    _currentPlayer.Control.SetVolume(_setAudioVolumeSliderValue);

                }
            }
            else
            {
                _currentPlayer.Rewind(false);
                _currentPlayer.Control.SetVolume(_setAudioVolumeSliderValue);
                PlayVideo();
            }
            // Subtitles are cleared before the extension check, so a stage without an ".srt" file
            // never keeps the previous stage's subtitles.
            _currentPlayer.DisableSubtitles();

            if (Path.GetExtension(_currentSubtitlePath) == ".srt")
            {

                _currentPlayer.EnableSubtitles(_location, _currentSubtitlePath);
            }
            else
            {
                _currentPlayer.DisableSubtitles();
            }



            // The player's SubtitlePath shows whether EnableSubtitles took effect. If it is empty,
            // the subtitle UI is hidden even when the toggle is on.
            if (!string.IsNullOrEmpty(_currentPlayer.SubtitlePath))
            {

                if (Path.GetExtension(_currentSubtitlePath) == ".srt")
                {
                    _subtitleUIText.gameObject.SetActive(SubtitleToggle.isOn);
                }
                else
                {
                    _subtitleUIText.gameObject.SetActive(false);
                }

            }
            else
            {
                _subtitleUIText.gameObject.SetActive(false);
            }

            // Points the subtitle UI at the new player; without this it would keep reading cues
            // from the previous one.
            _subtitleUIText.ChangeMediaPlayer(CurrentPlayer);



            if (_bufferedSliderRect != null)
            {
                _bufferedSliderImage = _bufferedSliderRect.GetComponent<Image>();
            }


            // If the ending player reports no video, the finished event fires at once, so the
            // sequence moves on without waiting for a FinishedPlaying event.
            if(CurrentVideoProgrees == VideoProgress.MissionEnding)
            {
                if(!_currentPlayer.Info.HasVideo())
                {
                    if (OnFinishedPlaying_Event != null)
                    {
                        OnFinishedPlaying_Event();
                    }
                }
            }
        }

        public void OnMuteChange()
        {

            if (_currentPlayer)
            {
                _currentPlayer.Control.MuteAudio(_MuteToggle.isOn);

            }
        }

        public void PlayVideo()
        {
            _currentPlayer.Control.Play();

        }

        /// <summary>
        /// Tears down every player and clears the static buffers. The current player and all three
        /// mission players must be non-null here, or this throws. Because Unity's Destroy is
        /// deferred to the end of the frame, the .gameObject lookups after destroying the
        /// components still resolve.
        /// </summary>
        public void StopVideo()
        {


            MissionBytes = null;
            MissionIntroBytes = null;
            MissionEndingBytes = null;

            _currentPlayer.Control.CloseVideo();

            MissionIntroVideo.CloseVideo();
            MissionVideo.CloseVideo();
            MissionEndingVideo.CloseVideo();

            GameObject.Destroy(_currentPlayer.gameObject);

            
            GameObject.Destroy(MissionIntroVideo);
            GameObject.Destroy(MissionVideo);
            GameObject.Destroy(MissionEndingVideo);
            GameObject.Destroy(MissionIntroVideo.gameObject);
            GameObject.Destroy(MissionVideo.gameObject);
            GameObject.Destroy(MissionEndingVideo.gameObject);
            
            MissionIntroVideo = null;
            MissionVideo = null;
            MissionEndingVideo = null;
            

            // Unloading unused assets and collecting afterwards releases the memory the destroyed
            // players held.
            Resources.UnloadUnusedAssets();

            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }


        public void OnTogglePlay()
        {
            if (PlayToggle.isOn)
            {
                OnPlayButton();
            }
            else
            {
                OnPauseButton();
            }
        }

        /// <summary>
        /// Flips the toggle in code and then acts on its new state, unlike OnTogglePlay, which only
        /// reads the state.
        /// </summary>
        public void TogglePlay()
        {
            PlayToggle.isOn = !PlayToggle.isOn;

            if (PlayToggle.isOn)
            {
                OnPlayButton();
            }
            else
            {
                OnPauseButton();
            }
        }

        public void OnPlayButton()
        {
            if (_currentPlayer)
            {
                _currentPlayer.Control.Play();
            }
        }

        public void OnPauseButton()
        {
            if (_currentPlayer)
            {
                _currentPlayer.Control.Pause();
            }
        }

    

        /// <summary>
        /// Seeks to the slider fraction times the duration. For example, 0.5 on a 120000 ms video
        /// seeks to 60000 ms. Values equal to the last one Update wrote are ignored.
        /// </summary>
        public void OnVideoSeekSlider()
        {
            if (_currentPlayer && _videoSeekSlider && _videoSeekSlider.value != _setVideoSeekSliderValue)
            {
                _currentPlayer.Control.Seek(_videoSeekSlider.value * _currentPlayer.Info.GetDurationMs());
            }
        }

        /// <summary>
        /// Pauses during scrubbing so frames don't advance under the user's drag, then applies the
        /// seek for the pressed position.
        /// </summary>
        public void OnVideoSliderDown()
        {
            if (_currentPlayer)
            {
                _wasPlayingOnScrub = _currentPlayer.Control.IsPlaying();
                if (_wasPlayingOnScrub)
                {
                    _currentPlayer.Control.Pause();
                }
                OnVideoSeekSlider();
            }
        }

        public void OnVideoSliderUp()
        {
            if (_currentPlayer && _wasPlayingOnScrub)
            {
                _currentPlayer.Control.Play();
                _wasPlayingOnScrub = false;
            }
        }

        public void OnAudioVolumeSlider()
        {
            if (_currentPlayer && _audioVolumeSlider && _audioVolumeSlider.value != _setAudioVolumeSliderValue)
            {
                _currentPlayer.Control.SetVolume(_audioVolumeSlider.value);
                _setAudioVolumeSliderValue = _audioVolumeSlider.value;
            }
        }

        public void OnRewindButton()
        {
            if (_currentPlayer)
            {
                _currentPlayer.Control.Rewind();
            }
        }

        /// <summary>
        /// Runs the opposite way to SwitchVideo: here the player's current volume sets the slider,
        /// not the slider the player.
        /// </summary>
        void Start()
        {
            if (_currentPlayer)
            {
                _currentPlayer.Events.AddListener(OnVideoEvent);

                if (_audioVolumeSlider && _currentPlayer.Control != null)
                {
                    float volume = _currentPlayer.Control.GetVolume();
                    _setAudioVolumeSliderValue = volume;
                    _audioVolumeSlider.value = volume;
                }
            }
        }

        void OnDestroy()
        {
            if (_currentPlayer)
            {
                _currentPlayer.Events.RemoveListener(OnVideoEvent);
            }
        }

        /// <summary>
        /// Runs every frame while a player with a known duration is present. For example, 30000 ms
        /// into a 120000 ms video, 30000 / 120000 gives 0.25 for the seek slider. The buffered bar
        /// is only refreshed while the player reports buffering.
        /// </summary>
        void Update()
        {
            if (_currentPlayer && _currentPlayer.Info != null && _currentPlayer.Info.GetDurationMs() > 0.0f)
            {
                float time = _currentPlayer.Control.GetCurrentTimeMs();
                float duration = _currentPlayer.Info.GetDurationMs();
                float position = Mathf.Clamp(time / duration, 0.0f, 1.0f);
                _setVideoSeekSliderValue = position;
                _videoSeekSlider.value = position;

                if (_bufferedSliderRect != null )
                {
                    if( _currentPlayer.Control.IsBuffering() )
                    {
                        float minBuffered = 0.0f;
                        float maxBuffered = _currentPlayer.Control.GetBufferingProgress();
                        // When the player gives no buffering progress, the first buffered time
                        // range is used instead. It is converted from milliseconds to a fraction
                        // of the duration.
                        if (maxBuffered <= 0f && _currentPlayer.Control.GetBufferedTimeRangeCount() > 0)
                        {
                            _currentPlayer.Control.GetBufferedTimeRange(0, ref minBuffered, ref maxBuffered);
                            minBuffered = minBuffered / _currentPlayer.Info.GetDurationMs();
                            maxBuffered = maxBuffered / _currentPlayer.Info.GetDurationMs();
                            
                        }

                        Vector2 buffMin = Vector2.zero;
                        Vector2 buffMax = Vector2.one;
                        // A filled image shows the playback position through fillAmount with
                        // full-width anchors. Any other image is stretched between the buffered
                        // fractions using its x anchors.
                        if (_bufferedSliderImage != null && _bufferedSliderImage.type == Image.Type.Filled )
                        {
                            _bufferedSliderImage.fillAmount = position;
                        }
                        else
                        {
                            buffMin.x = minBuffered;
                            buffMax.x = maxBuffered;
                        }
                       
                        _bufferedSliderRect.anchorMin = buffMin;
                        _bufferedSliderRect.anchorMax = buffMax;                       
                    }
                }
            }
        }

        /// <summary>
        /// Visibility comes from SubtitleToggle.isOn, and only when the current subtitle path ends
        /// in ".srt"; the bEnable argument is not read.
        /// </summary>
        public void SetVisibleSubtitle( bool bEnable )
        {
            if (Path.GetExtension(_currentSubtitlePath) == ".srt")
            {
                _subtitleUIText.gameObject.SetActive(SubtitleToggle.isOn);
            }
            else
            {
                _subtitleUIText.gameObject.SetActive(false);
            }
        }




        

        /// <summary>
        /// Registered on each player by SwitchVideo and Start. It forwards the four playback events
        /// to the matching Action fields and logs every event type with the player's video path.
        /// </summary>
        public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
        {
            Debug.Log("OnVideoEvent : " + et.ToString() + " - " + mp.m_VideoPath);
            switch(et)
            {
                case MediaPlayerEvent.EventType.ReadyToPlay:
                    {
                        if (OnReadyToPlayVideo_Event != null)
                        {
                            OnReadyToPlayVideo_Event();
                        }
                    }
                    break;
                case MediaPlayerEvent.EventType.Started:
                    {
                        if (OnStartedVideo_Event != null)
                        {
                            OnStartedVideo_Event();
                        }
                    }
                    break;
                case MediaPlayerEvent.EventType.FirstFrameReady:
                    {
                        if (OnFirstFrameReady_Event != null)
                        {
                            OnFirstFrameReady_Event();
                        }
                    }
                    break;
                case MediaPlayerEvent.EventType.FinishedPlaying:
                    {
                        if (OnFinishedPlaying_Event != null)
                        {
                            OnFinishedPlaying_Event();
                        }
                    }
                    break;
            }
        }
    }
}
