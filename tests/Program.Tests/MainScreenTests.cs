/*
 * Checks the main scene reached after login: which first menu opens, profile validation and
 * sending, per-account team editing and its saved file, the month-based mission list with its
 * popups, and muting with the M key. Logins go through LogInToMain. When the active scene is not
 * the login scene, it starts the teacher scenes afresh, so a second call in the same test logs in
 * again and shows whatever the server or saved files now hold. Calling RegisterProfileOnServer
 * before a login decides whether the profile form or the mission choice appears.
 */
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class MainScreenTests : EngineTest
    {
        const string Profile = "Canvas/Menus/Profile/";
        const string Select = "Canvas/Menus/SelectContents/";

        /// <summary>
        /// The build's localized texts, so asserts follow whichever language table is active.
        /// </summary>
        static Lang Lang => Singleton<BuildManager>.Instance.lang;

        /// <summary>
        /// Popups in these tests sit under PopupRoot, so its child count is the number of open
        /// popups.
        /// </summary>
        static int PopupCount => GameObject.Find("PopupRoot").transform.childCount;

        [Fact]
        public void TheMainScreenOpensWithTheMusicAndTheProfileRegistrationOrTheMissionChoice()
        {
            StartWeb();
            StartTeacher();
            LogInToMain();
            // With no profile on the server, the profile form shows and the mission choice stays
            // hidden.
            Assert.True(Active(Profile) && !Active(Select));
            var music = Music;
            Assert.True(music.isPlaying && music.loop);
            Assert.Equal("Sounds/MainBGM", music.clip.name);
            // Within 40 frames the login flash must have gone.
            Frames(40);
            Assert.False(Active("Canvas/Flash"));

            // Once a profile is registered, a second login opens the mission choice instead.
            RegisterProfileOnServer();
            LogInToMain();
            Assert.True(Active(Select) && !Active(Profile));
        }

        [Fact]
        public void TheProfileIsCheckedSentAndKept()
        {
            StartWeb();
            StartTeacher();
            LogInToMain();
            Assert.Equal(Lang.InputInstitutionName, Text(Profile + "ProfileInputs/Institution/Label"));

            Driver.Click(Profile + "Top/NextButton");
            Assert.Equal(Lang.RequireInstitutionName, Text("PopupRoot/Alert/Content"));
            // The alert closes by itself within 95 frames, without a click.
            Frames(95);
            Assert.Equal(0, PopupCount);

            Driver.Type(Profile + "ProfileInputs/Institution", "햇살유치원");
            Driver.Type(Profile + "ProfileInputs/Class", "해바라기반");
            Driver.Click(Profile + "Top/NextButton");
            Assert.Equal(Lang.RequireTheNumberOfPeople, Text("PopupRoot/Alert/Content"));

            // A head count that the server refuses leaves the profile to be mended.
            Driver.Type(Profile + "ProfileInputs/People", "스물");
            // The server refuses a non-numeric head count, so the menu must not switch within one
            // second. The TimeoutException from Until is the expected outcome.
            Driver.Click(Profile + "Top/NextButton");
            Assert.Throws<System.TimeoutException>(() => Until(() => Active(Select), 1));
            Driver.Type(Profile + "ProfileInputs/People", "20");
            Driver.Click(Profile + "Top/NextButton");
            Until(() => Active(Select));

            // The next login finds the profile kept on the server and goes straight to the mission
            // choice.
            LogInToMain();
            Assert.True(Active(Select));
        }

        [Fact]
        public void TeamsAreEditedAndKeptForEachAccount()
        {
            StartWeb();
            StartTeacher();
            LogInToMain();
            // Clicking team 5's Off state turns it on. The Team5/On check after the restart shows
            // this was saved.
            Driver.Click(Profile + "Teams/Team5/Off");
            Driver.Type(Profile + "Teams/Team1/Name", "별");
            Driver.Key(KeyCode.Return);
            Driver.Click(Profile + "Teams/Team6/Logo");
            // A second click on the same logo closes the icon popup, leaving none open.
            Driver.Click(Profile + "Teams/Team6/Logo");
            Assert.Equal(0, PopupCount);
            Driver.Click(Profile + "Teams/Team6/Logo");
            // Clicking another team's logo while the popup is open keeps a single popup, now for
            // team 7, which receives the chosen icon.
            Driver.Click(Profile + "Teams/Team7/Logo");
            Assert.Equal(1, PopupCount);
            Driver.Click("PopupRoot/TeamIconSelect/Icons/Icon");
            Assert.Equal("Logos/Team1", Driver.Find(Profile + "Teams/Team7/Logo/Selected").GetComponent<Image>().sprite.name);
            // Switches straight to the mission choice so its logout button can be clicked.
            Driver.Find("Canvas/Menus").GetComponent<UIMenuController>().SwitchMenu(UIMenuController.MenuIndex.SelectContents);

            // Another account in the same run starts from the defaults, and keeps its own teams.
            Driver.Click(Select + "Top/LeftButtons/Logout");
            LogInToMain("teacher2");
            Assert.Equal("1팀", Text(Profile + "Teams/Team1/Name/Text"));
            Assert.True(Active(Profile + "Teams/Team5/Off"));
            TeamDataObject.Load(out var saved);
            // The team file keeps one entry per account, in the order each account first logged
            // in.
            Assert.Equal(new[] { "teacher", "teacher2" }, saved.TeamInfos.Select(t => t.AccountID));

            // Without the saved account, the restart stays on the login screen, so LogInToMain
            // logs in as teacher through the fields.
            File.Delete(Path.Combine(DataPath, "AccountData.bin"));
            Restart();
            LogInToMain();
            Assert.Equal("별", Text(Profile + "Teams/Team1/Name/Text"));
            Assert.True(Active(Profile + "Teams/Team5/On"));
            var teams = Singleton<DataManager>.Instance.GetTeamDataController()._teamDataObject._teamsInfo.TeamInfos;
            // Index 6 is Team7. Its chosen first icon, Logos/Team1, is stored as logo index 0.
            Assert.Equal(0, teams[6].LogoIndex);
        }

        [Fact]
        public void TheMissionChoiceListsEachMonthAndOpensItsPopups()
        {
            StartWeb();
            RegisterProfileOnServer();
            StartTeacher();
            LogInToMain();
            Assert.Equal(Lang.Logout, Text(Select + "Top/LeftButtons/Logout/Text"));
            Assert.Equal("오디세이 과학 탐험", Text(Select + "Contents/AccountInfos/Curriculum"));
            Assert.Equal(string.Format(Lang.MonthMissionCnt, 2), Text(Select + "Contents/AccountInfos/MissionCount"));
            var month = Driver.Find(Select + "Contents/SelectMonth/Dropbox/Dropdown").GetComponent<Dropdown>();
            Assert.Equal(Lang.Months, month.options.Select(o => o.text));

            // The month is set through the driver's select command, and the list is rebuilt by the
            // next frame.
            Driver.Run("select " + Select + "Contents/SelectMonth/Dropbox/Dropdown 1");
            Frames(1);
            var missions = Driver.Find(Select + "Contents/SelectMission/List").transform.Cast<Transform>().Select(t => t.Find("Text").GetComponent<Text>().text);
            Assert.Equal(new[] { "Mission03", "Mission04" }, missions);

            Driver.Click(Select + "Top/LeftButtons/Help");
            Assert.True(Active("PopupRoot/SelectMissionHelp"));
            // Escape closes the help popup within one frame.
            Driver.Key(KeyCode.Escape);
            Frames(1);
            Assert.Equal(0, PopupCount);

            Driver.Click(Select + "Top/LeftButtons/EditTeam");
            // Clicking Team8's Off state turns it on. With the four teams active by default, that
            // gives the five counted below.
            Driver.Click("PopupRoot/EditTeam/Teams/Team8/Off");
            Driver.Click("PopupRoot/EditTeam/Bottom/NextButton");
            Frames(1);
            Assert.Equal(0, PopupCount);
            Assert.Equal(5, Singleton<DataManager>.Instance.GetTeamDataController().GetCurrentActiveTeams().Count);
            TeamDataObject.Load(out var saved);
            // The first account's eighth team is now stored as active.
            Assert.True(saved.TeamInfos[0].TeamInfos[7].bActived);

            Driver.Click(Select + "Top/QuitButton");
            // The quit button shows up only as Application.quitRequested, and the test then goes
            // on to check logout.
            Assert.True(Application.quitRequested);
            Driver.Click(Select + "Top/LeftButtons/Logout");
            Assert.Equal(0, SceneIndex);
        }

        [Fact]
        public void MKeyMutesAndUnmutesMusicAndEffectsTogether()
        {
            StartWeb();
            StartTeacher();
            LogInToMain();
            Driver.Key(KeyCode.M);
            Assert.True(Singleton<AudioManager>.Instance.IsMuteBGM);
            Assert.True(GameObject.Find("BGMPlayer").GetComponent<AudioSource>().mute);
            Singleton<AudioManager>.Instance.PlayEffectAudio(AudioManager.EffectType.Click);
            // While muted, playing a click effect creates no EffectAudio object.
            Assert.Null(GameObject.Find("EffectAudio"));
            Driver.Key(KeyCode.M);
            Assert.False(Singleton<AudioManager>.Instance.IsMuteBGM);
        }
    }
}
