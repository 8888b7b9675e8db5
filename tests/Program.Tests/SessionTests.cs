/*
 * Plays a mission session end to end and checks video clips, stage changes, player controls and
 * the server play log. Tests start a session with StartMission or OpenMission, move through it
 * with keys and bar buttons, then check UIMenu_Content.CurrentProgress and the active MediaPlayer.
 * Content, Video and Player look up their objects again on each read, so they follow the player
 * that is current after any stage switch. The clip lengths checked first are the timing that later
 * waits and seek ranges rely on.
 */
using System.Linq;
using Host;
using RenderHeads.Media.AVProVideo;
using RenderHeads.Media.AVProVideo.Demos;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Progress = UIMenu_Content.MissionProgress;

namespace Program.Tests
{
    public class SessionTests : EngineTest
    {
        const string Bar = "Canvas/Menus/Contents/Bottom/";

        static UIMenu_Content Content => Driver.Find("Canvas/Menus/Contents").GetComponent<UIMenu_Content>();
        static VideoController Video => Object.FindObjectOfType<VideoController>();
        static MediaPlayer Player => Video.CurrentPlayer;

        [Fact]
        public void AMissionStartsWithItsClipsLoadedAndTheOpeningPlaying()
        {
            StartMission(0, 0);
            Assert.Equal(0, GameObject.Find("PopupRoot").transform.childCount);
            Assert.Equal("DefaultVideos/normal/opening.mp4", Player.m_VideoPath);
            // The opening starts playing a frame or two after the session starts, not at once.
            Frames(2);
            Assert.True(Player.Control.IsPlaying());
            Assert.False(Music.isPlaying);
            // All three mission clips are loaded at the start. The 4000 ms mission clip is why a
            // 4.2 s wait later lets it end on its own.
            Assert.Equal((3000f, 4000f, 3000f), (Video.MissionIntroVideo.Info.GetDurationMs(), Video.MissionVideo.Info.GetDurationMs(), Video.MissionEndingVideo.Info.GetDurationMs()));

            // The intro clip shows its own subtitles.
            Driver.Key(KeyCode.Alpha2);
            Frames(2);
            Assert.Equal("오늘의 미션을 소개합니다.", Text("Canvas/Menus/Contents/Video/Subtitle"));
        }

        [Fact]
        public void AMissionWithoutAnIntroOrSubtitlesStarts()
        {
            // Removes the three file keys and their trailing commas from the seeded server data,
            // so the mission has no intro clip and no subtitle files.
            StartMission(0, 0, ChangedServer(seed => System.Text.RegularExpressions.Regex.Replace(seed, "\\s*\"(desc_file|desc_subtitle_file|ani_subtitle_file)\": \"[^\"]*\",", "")));
            Driver.Key(KeyCode.Alpha3);
            Assert.Equal(4000f, Player.Info.GetDurationMs());
            Assert.False(Active("Canvas/Menus/Contents/Video/Subtitle"));
            // The next start finds nothing to fetch and goes straight on.
            RestartWithNothingToFetch();
        }

        [Fact]
        public void StagesMoveByButtonsKeysAndTheEndOfEachClip()
        {
            StartMission(0, 0);
            Driver.Click(Bar + "Next");
            Assert.Equal(Progress.MissionIntroVideo, Content.CurrentProgress);
            Driver.Key(KeyCode.RightArrow);
            Assert.Equal(Progress.MissionVideo, Content.CurrentProgress);
            // Waiting past the 4000 ms mission clip ends it, which moves the session on to
            // discussion by itself.
            Driver.Wait(4.2f);
            Assert.Equal(Progress.DiscussionTime, Content.CurrentProgress);
            Assert.Equal("DefaultVideos/normal/discussion.mp4", Player.m_VideoPath);
            Driver.Key(KeyCode.LeftArrow);
            Assert.Equal(Progress.MissionVideo, Content.CurrentProgress);
            Driver.Key(KeyCode.Alpha5);
            Assert.Equal(Progress.ScoreBoard, Content.CurrentProgress);
            Assert.True(Active("Canvas/Menus/Contents/Score") && !Active("Canvas/Menus/Contents/Video"));
            // 7 jumps to the last stage, so Next then ends the session: the menu music resumes and
            // no MediaPlayer remains.
            Driver.Key(KeyCode.Alpha7);
            Driver.Click(Bar + "Next");
            Assert.False(InSession);
            Assert.True(Music.isPlaying);
            Assert.Null(Object.FindObjectOfType<MediaPlayer>());

            // Picking the first mission in the list starts a new session, where Prev from the
            // opening leaves at once.
            UnityEngine.EventSystems.EventSystem.Click(Driver.Find("Canvas/Menus/SelectContents/Contents/SelectMission/List").transform.GetChild(0).gameObject);
            Until(() => InSession);
            Driver.Click(Bar + "Prev");
            Assert.False(InSession);
        }

        [Fact]
        public void HookedDiscussionSkippedBoardAndMissingEndingFollowTheMission()
        {
            // Going back from the mission ending skips the board backwards.
            StartMission(0, 1);
            Driver.Key(KeyCode.Alpha6);
            Driver.Key(KeyCode.LeftArrow);
            Assert.Equal(Progress.DiscussionTime, Content.CurrentProgress);
            Driver.Key(KeyCode.Escape);

            OpenMission(1, 1);
            // Mission 1,1 uses the team discussion clip, and moving on from it goes straight to
            // EndingVideo.
            Driver.Key(KeyCode.Alpha4);
            Assert.Equal("DefaultVideos/normal/discussion_team.mp4", Player.m_VideoPath);
            Driver.Key(KeyCode.RightArrow);
            Assert.Equal(Progress.EndingVideo, Content.CurrentProgress);
            Driver.Key(KeyCode.Escape);
            Assert.False(InSession);
        }

        [Fact]
        public void VideoControlsPlaySeekSetVolumeMuteAndSubtitles()
        {
            StartMission(0, 0);
            // The opening plays on its own, so the first Play click pauses it.
            Driver.Click(Bar + "Play");
            Assert.False(Player.Control.IsPlaying());
            Driver.Key(KeyCode.Space);
            Assert.True(Player.Control.IsPlaying());
            Driver.Run("slide " + Bar + "Seek 0.9");
            // 0.9 of the 3000 ms opening is 2700 ms; the range allows for playback running on
            // after the seek.
            Assert.InRange(Player.Control.GetCurrentTimeMs(), 2650f, 2800f);
            Driver.Run("slide " + Bar + "Volume 0.4");
            Assert.Equal(0.4f, Player.Control.GetVolume());
            Driver.Key(KeyCode.Alpha2);
            // The volume set on one clip carries over to the clip of the next stage.
            Assert.Equal(0.4f, Player.Control.GetVolume());
            Driver.Click(Bar + "Mute");
            Assert.True(Player.Control.IsMuted());
            Driver.Click(Bar + "SubtitleToggle");
            Assert.False(Active("Canvas/Menus/Contents/Video/Subtitle"));

            // The bar fades in after a stage switch, out 3 s later, and in again when the pointer leaves it.
            var bar = Driver.Find(Bar.TrimEnd('/')).GetComponent<CanvasGroup>();
            Driver.Key(KeyCode.Alpha3);
            Frames(20);
            Assert.Equal(1f, bar.alpha);
            Driver.Click(Bar + "Play");
            Frames(88);
            Assert.Equal(0f, bar.alpha);
            Driver.Run("leave " + Bar);
            Frames(12);
            Assert.Equal(1f, bar.alpha);
            Driver.Click(Bar + "Help");
            Assert.True(Active("PopupRoot/MissionHelp"));
        }

        [Fact]
        public void ThePlayLogIsInsertedAndUpdatedWithEachStage()
        {
            StartMission(0, 0);
            // Waits for the log insert, then reads the private LogUID by reflection until the
            // server's reply has set it.
            Until(() => Web.Logs.Count == 1);
            var logUid = typeof(UIMenu_Content).GetField("LogUID", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Until(() => logUid.GetValue(Content) != null);
            Assert.Equal(("1", "1", "0:0"), (Web.Logs[1]["user_uid"], Web.Logs[1]["step"], Web.Logs[1]["time"]));
            // After real time passes, a stage switch updates the same log entry. The step is
            // unchanged and the seconds field of the time lies between 2 and 5.
            System.Threading.Thread.Sleep(2100);
            Driver.Key(KeyCode.Alpha3);
            Until(() => Web.Logs[1]["time"] != "0:0");
            Assert.Equal("1", Web.Logs[1]["step"]);
            Assert.InRange(int.Parse(Web.Logs[1]["time"].Split(':')[1]), 2, 5);
        }
    }
}
