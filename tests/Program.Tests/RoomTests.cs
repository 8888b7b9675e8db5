/*
 * Tests the teacher program's link to the room server: the session state published as room
 * properties, joining and rejoining, and a separate app process that shows and steers the session.
 * AppProcess runs Host.dll in app mode with redirected standard input and output, sends text
 * commands and collects output under a lock. The teacher side runs in this process. While waiting
 * on the app, Pause steps let almost no game time pass, so no clip ends while app commands are
 * still on their way. Dispose stops the app, then the room server, then runs the base cleanup.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Host;
using UnityEngine;
using Xunit;
using Progress = UIMenu_Content.MissionProgress;

namespace Program.Tests
{
    /// <summary>The remote app, started as its own Host process and driven by typed commands.</summary>
    sealed class AppProcess : IDisposable
    {
        readonly Process process;
        /// <summary>
        /// Filled by the output event on another thread, so every read and append takes its lock.
        /// </summary>
        readonly StringBuilder output = new StringBuilder();

        public AppProcess(string dataPath)
        {
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" app")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            };
            // The app shares the teacher program's per-test data copy.
            start.Environment["UNITY_DATA_PATH"] = dataPath;
            process = Process.Start(start);
            // The handler is attached before BeginOutputReadLine, so no early line misses it.
            process.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
        }

        public void Send(string command) => process.StandardInput.WriteLine(command);

        /// <summary>The app's screen, as its show command prints it, once it holds the text.</summary>
        public string Show(string expected, Action frames)
        {
            // Sends show roughly every half second and scans only output written after that send,
            // so an older screen cannot satisfy the match. The frames callback keeps the teacher
            // running while it waits, and after 15 seconds it gives up.
            var end = DateTime.Now.AddSeconds(15);
            while (DateTime.Now < end)
            {
                int from;
                lock (output) from = output.Length;
                Send("show");
                for (var wait = DateTime.Now.AddSeconds(0.5); DateTime.Now < wait;)
                {
                    frames();
                    string screen;
                    lock (output) screen = output.ToString(from, output.Length - from);
                    if (screen.Contains(expected)) return screen;
                }
            }
            // The exception message carries the app's whole output.
            lock (output) throw new TimeoutException("app never showed " + expected + "\n" + output);
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.Dispose();
        }
    }

    public class RoomTests : EngineTest
    {
        Server.RoomServer rooms;
        AppProcess app;

        /// <summary>
        /// The room server listens on port 8720, beside the web server on 8719.
        /// </summary>
        void StartRooms() => rooms = new Server.RoomServer(8720).Start();

        /// <summary>A frame of the teacher program that lets almost no time pass, so that no clip ends while the app steers.</summary>
        static void Pause() { Engine.Frame(0.001f); System.Threading.Thread.Sleep(5); }

        /// <summary>
        /// Until with Pause as the frame step, so waiting on the app barely advances the teacher.
        /// </summary>
        static void Steer(Func<bool> condition) => Until(condition, 10, Pause);

        /// <summary>
        /// Room properties are keyed by the enum member's name as a string.
        /// </summary>
        static object Property(RoomProperty key) => PhotonNetwork.room.CustomProperties[key.ToString()];

        static UIMenu_Content Content => Driver.Find("Canvas/Menus/Contents").GetComponent<UIMenu_Content>();

        void StartApp()
        {
            // The app logs in and joins teacher_ODYSSEY, the room name the teacher's session gets
            // in the first test.
            app = new AppProcess(DataPath);
            app.Send("click Canvas/LoginButton");
            app.Send("type Canvas/Room teacher_ODYSSEY");
            app.Send("key Return");
        }

        [Fact]
        public void TheTeacherPublishesTheSessionToItsRoom()
        {
            StartRooms();
            StartMission(0, 0);
            // The room can exist before its properties are set, so the wait also requires
            // TeamNames.
            Until(() => PhotonNetwork.room != null && Property(RoomProperty.TeamNames) != null);
            Assert.Equal("teacher_ODYSSEY", PhotonNetwork.room.Name);
            // A fresh session has four active teams, targets the first, and starts at progress 0.
            Assert.Equal(new[] { "1팀", "2팀", "3팀", "4팀" }, (string[])Property(RoomProperty.TeamNames));
            Assert.Equal("1팀", Property(RoomProperty.TargetTeamName));
            Assert.Equal(0, Property(RoomProperty.MissionProgress));
            Driver.Key(KeyCode.Alpha3);
            Driver.Key(KeyCode.Space);
            // After Alpha3 and Space, the properties must show progress 2 and no video playing.
            Until(() => (int)Property(RoomProperty.MissionProgress) == 2 && !(bool)Property(RoomProperty.IsPlayingVideo));

            Driver.Key(KeyCode.Escape);
            Driver.Click("Canvas/Menus/SelectContents/Top/LeftButtons/EditTeam");
            // Clicking Team1's On state turns team 1 off, leaving three names in the room.
            Driver.Click("PopupRoot/EditTeam/Teams/Team1/On");
            Driver.Click("PopupRoot/EditTeam/Bottom/NextButton");
            Until(() => ((string[])Property(RoomProperty.TeamNames)).Length == 3);
            Assert.Equal(new[] { "2팀", "3팀", "4팀" }, (string[])Property(RoomProperty.TeamNames));
        }

        [Fact]
        public void TheTeacherJoinsOnceTheRoomServerIsUpAndAgainAfterADrop()
        {
            StartMission(0, 0);
            // With no room server yet, 30 frames pass without a room.
            Frames(30);
            Assert.Null(PhotonNetwork.room);
            StartRooms();
            // The teacher keeps trying to join, so the room appears within 8 seconds once the
            // server starts.
            Until(() => PhotonNetwork.room != null, 8);

            rooms.Stop();
            Until(() => PhotonNetwork.room == null);
            StartRooms();
            Until(() => PhotonNetwork.room != null, 8);

            // Logging out leaves the room for good.
            Driver.Key(KeyCode.Escape);
            Driver.Click("Canvas/Menus/SelectContents/Top/LeftButtons/Logout");
            // After 200 frames the client must still be disconnected rather than rejoined.
            Frames(200);
            Assert.False(PhotonNetwork.connected);
        }

        [Fact]
        public void TheAppShowsTheSessionAndSteersIt()
        {
            StartRooms();
            StartApp();
            // Before the teacher fills the room, the app shows its fallback title.
            Assert.Contains("Canvas/Title: \"엔딩\"", app.Show("Canvas/Title: \"엔딩\"", Pause));

            StartMission(0, 0);
            // Steer keeps the teacher nearly frozen, so the opening is still on when the app
            // looks.
            Steer(() => PhotonNetwork.room != null);
            var screen = app.Show("Canvas/Title: \"오프닝\"", Pause);
            Assert.Contains("Canvas/Team/Name: \"1팀\"", screen);
            Assert.Contains("Canvas/ToggleStart [App/Pause]", screen);

            app.Send("click Canvas/ToggleStart");
            // One ToggleStart click pauses the teacher's player, and the app's button then shows
            // the App/Play sprite.
            Steer(() => !Player.Control.IsPlaying());
            Assert.Contains("Canvas/ToggleStart [App/Play]", app.Show("[App/Play]", Pause));
            app.Send("click Canvas/ToggleStart");
            Steer(() => Player.Control.IsPlaying());

            app.Send("click Canvas/Team/PreTeam");
            // PreTeam from the first of four teams wraps to 4팀, and NextTeam then wraps back to
            // 1팀.
            Steer(() => (string)Property(RoomProperty.TargetTeamName) == "4팀");
            Assert.Contains("Canvas/Team/Image [Logos/Team4]", app.Show("Canvas/Team/Name: \"4팀\"", Pause));
            app.Send("click Canvas/Team/NextTeam");
            Steer(() => (string)Property(RoomProperty.TargetTeamName) == "1팀");

            app.Send("click Canvas/NextProgress");
            // The progress buttons move the teacher's content one step forward and back.
            Steer(() => Content.CurrentProgress == Progress.MissionIntroVideo);
            app.Send("click Canvas/PreProgress");
            Steer(() => Content.CurrentProgress == Progress.OpeningVideo);

            Driver.Key(KeyCode.Alpha5);
            app.Send("click Canvas/Score/AddMission");
            app.Send("click Canvas/Score/AddMission");
            app.Send("click Canvas/Score/AddTeamWork");
            app.Send("click Canvas/Score/SubMission");
            // The net effect of the app's four score clicks must show as 20 on team 1's board.
            Steer(() => Text("Canvas/Menus/Contents/Score/Board4/Team1/Score") == "20");
            Driver.Click("Canvas/Menus/Contents/Score/Buttons/Help");
            app.Send("click Canvas/Result");
            // With the score help open, the first Result click only closes it. The second opens
            // the award.
            Steer(() => GameObject.Find("ScoreHelp") == null);
            app.Send("click Canvas/Result");
            Steer(() => GameObject.Find("Award") != null);
            Assert.Equal("1팀", Text("PopupRoot/Award/Teams/Names"));

            // The app's team leaves the room's list: it shows the list's first team.
            Driver.Key(KeyCode.Escape);
            Driver.Click("Canvas/Menus/SelectContents/Top/LeftButtons/EditTeam");
            Driver.Click("PopupRoot/EditTeam/Teams/Team1/On");
            Driver.Click("PopupRoot/EditTeam/Bottom/NextButton");
            // With team 1 removed from the list, the app moves to the first remaining team, 2팀.
            app.Show("Canvas/Team/Name: \"2팀\"", Pause);

            app.Send("click Canvas/Exit");
            // Exit takes the app back to its login button.
            app.Show("Canvas/LoginButton", Pause);
        }

        /// <summary>
        /// The player the demo video controller currently uses. Its IsPlaying state is what the
        /// app's ToggleStart clicks change.
        /// </summary>
        static RenderHeads.Media.AVProVideo.MediaPlayer Player => UnityEngine.Object.FindObjectOfType<RenderHeads.Media.AVProVideo.Demos.VideoController>().CurrentPlayer;

        public override void Dispose()
        {
            app?.Dispose();
            rooms?.Stop();
            base.Dispose();
        }
    }
}
