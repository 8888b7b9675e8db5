/*
 * Drives the teacher program's login screen with the engine and a loopback web server, then checks
 * what each kind of login leaves behind: the saved account file, this machine's MAC address on the
 * server account, downloaded mission files and the active scene. Most tests start the web server,
 * then the teacher scenes, then type into the login fields, and that order matters. The tab test
 * uses no server. The download test uses ChangedServer and the restart helpers to compare a start
 * whose versions are unchanged with one where a version has been raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Program.Tests
{
    public class LoginTests : EngineTest
    {
        const string Login = "Canvas/Progress/Login/";

        /// <summary>
        /// Saved account inside the per-test data copy. If it is missing after a refused login, no
        /// account was kept.
        /// </summary>
        string AccountFile => Path.Combine(DataPath, "AccountData.bin");
        /// <summary>
        /// Where mission downloads land. The base class copies StreamingAssets without anything
        /// under MissionVideos, so this folder exists only after a download.
        /// </summary>
        string Missions => Path.Combine(DataPath, "StreamingAssets", "MissionVideos");

        /// <summary>
        /// Fetches the server's stored account with the fixed test password and returns the JSON's
        /// data node.
        /// </summary>
        static JsonNode ServerAccount(string id) => JsonNode.Parse(Post("/account", ("id", id), ("password", "1234")))["data"];

        [Fact]
        public void LogInSavesTheAccountSendsTheMacAndLoadsTheMainScene()
        {
            StartWeb();
            StartTeacher();
            LogIn("teacher", "1234");
            Until(() => Driver.Find("Canvas/Flash").activeSelf);
            Until(() => SceneIndex == 1);

            FuncLib.LoadAccount(out var saved);
            Assert.Equal(("teacher", "1234"), (saved.ID, saved.Password));
            // The server keeps MAC addresses as one newline-separated string. The test splits it
            // and only requires this machine's address to be among them.
            Assert.Contains(FuncLib.GetMacAddress(), ((string)ServerAccount("teacher")["mac_address"]).Split('\n'));
        }

        [Fact]
        public void WrongPasswordOrEmptyFieldsShowTheFailureAndASecondTryWorks()
        {
            StartWeb();
            StartTeacher();
            Driver.Click(Login + "LoginButton");
            Until(() => Text("Canvas/Subtitle") != "");
            Assert.Equal(Singleton<BuildManager>.Instance.lang.FaildAccount, Text("Canvas/Subtitle"));

            // The subtitle pulses once for each failed try.
            float Scale() => Driver.Find("Canvas/Subtitle").transform.localScale.x;
            // Waiting for the resting scale first means the next rise above 1 and return can only
            // come from the wrong-password try.
            Until(() => Scale() == 1f);
            LogIn("teacher", "wrong");
            Until(() => Scale() > 1f);
            Until(() => Scale() == 1f);
            Assert.False(File.Exists(AccountFile));

            // The field still holds the wrong password, so it is emptied before typing. Return
            // then submits in place of the button.
            Driver.Find(Login + "Password").GetComponent<UnityEngine.UI.InputField>().text = "";
            Driver.Type(Login + "Password", "1234");
            Driver.Key(KeyCode.Return);
            Until(() => SceneIndex == 1);
        }

        [Fact]
        public void AFullDeviceListRefusesThisMachine()
        {
            StartWeb();
            StartTeacher();
            LogIn("full", "1234");
            Until(() => Text("Canvas/Subtitle") != "");
            // Extra frames give any late save or download time to appear before the negative
            // asserts run.
            Frames(40);

            Assert.Equal(Singleton<BuildManager>.Instance.lang.FaildMac, Text("Canvas/Subtitle"));
            Assert.False(File.Exists(AccountFile));
            Assert.False(Directory.Exists(Missions));
            Assert.Equal(0, SceneIndex);
        }

        [Fact]
        public void MissionFilesAreDownloadedOnceAndAgainWhenTheirVersionRises()
        {
            StartWeb();
            StartTeacher();
            LogIn("teacher", "1234");
            // Waiting for the progress counter ending in /22) shows the download phase was reached
            // before the scene change.
            Until(() => Text("Canvas/Subtitle").Contains("/22)"));
            Until(() => SceneIndex == 1);

            var files = Directory.GetFiles(Missions, "*", SearchOption.AllDirectories).Select(Path.GetFileName).ToList();
            // Videos are stored only with an .aes suffix, never as plain .mp4. Subtitles stay
            // .srt, and each video's version sits in a .txt file beside it.
            Assert.Equal(44, files.Count);
            Assert.DoesNotContain("intro.mp4", files);
            Assert.Contains("intro.mp4.aes", files);
            Assert.Contains("intro_sub.srt", files);
            Assert.Equal("1", File.ReadAllText(Path.Combine(Missions, "Mission01", "mission.mp4.txt")));
            // This video's last write time shows later whether a restart fetched it again.
            var written = File.GetLastWriteTimeUtc(Path.Combine(Missions, "Mission01", "mission.mp4.aes"));

            // A raised version on the server: only that file is fetched again. Its subtitle, now
            // of the same base name, keeps a version of its own.
            string changed = ChangedServer(seed => seed.Replace("\"ani_version\": \"1\"", "\"ani_version\": \"2\"").Replace("\"mission_sub.srt\"", "\"mission.srt\""));
            // The renamed subtitle entry needs a file of that name in the copy, so the existing
            // subtitle is duplicated.
            File.Copy(Path.Combine(changed, "files", "mission_sub.srt"), Path.Combine(changed, "files", "mission.srt"));
            // The next start with the same versions downloads nothing and goes straight on.
            RestartWithNothingToFetch();
            // An unchanged write time shows the start against unchanged versions downloaded
            // nothing.
            Assert.Equal(written, File.GetLastWriteTimeUtc(Path.Combine(Missions, "Mission01", "mission.mp4.aes")));

            // Only from here does the server serve the edited copy, so the next start sees the
            // raised version.
            StartWeb(changed);
            Restart();
            Until(() => SceneIndex == 1);
            Assert.Equal("2", File.ReadAllText(Path.Combine(Missions, "Mission01", "mission.mp4.txt")));
            Assert.True(File.GetLastWriteTimeUtc(Path.Combine(Missions, "Mission01", "mission.mp4.aes")) > written);
            // The intro's version is still 1, so only the raised file was fetched again.
            Assert.Equal("1", File.ReadAllText(Path.Combine(Missions, "Mission01", "intro.mp4.txt")));
            // A further start against the changed server must again find nothing to fetch.
            RestartWithNothingToFetch();
        }

        [Fact]
        public void TheNextStartLogsInWithTheSavedAccount()
        {
            StartWeb();
            // Writing the account before the start stands in for an earlier run's saved login, so
            // no login input follows.
            FuncLib.SaveAccount(new AccountSaveData { ID = "teacher", Password = "1234" });
            StartTeacher();
            Until(() => SceneIndex == 1);
            Assert.Equal("teacher", Singleton<NetworkManager>.Instance.UserID);
        }

        [Fact]
        public void TabAndShiftTabMoveTheFocus()
        {
            // Only focus movement is checked, so no web server is started.
            StartTeacher();
            Driver.Click(Login + "ID");
            GameObject Selected() => EventSystem.current.currentSelectedGameObject;

            Driver.Key(KeyCode.Tab);
            Assert.Equal("Password", Selected().name);
            // Tab must give the input field typing focus, not just select it.
            Assert.True(Selected().GetComponent<UnityEngine.UI.InputField>().isFocused);
            Driver.Key(KeyCode.Tab);
            Assert.Equal("LoginButton", Selected().name);
            Driver.Key(KeyCode.Tab, shift: true);
            Assert.Equal("Password", Selected().name);
        }
    }
}
