/*
 * Drives the score board through clicks, scroll wheel, key presses and popups, then reads back the
 * labels, sprites, active flags, sound effects and music state it sets. Each test opens the board
 * with StartScoreBoard. The tests check four things: star scoring and its limits, the tied-winner
 * award sequence, how board size follows the team setup, and how the board buttons move between
 * stages.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests
{
    public class ScoreTests : EngineTest
    {
        const string Score = "Canvas/Menus/Contents/Score/";
        const string Board = Score + "Board4/";


        /// <summary>
        /// Starts the first mission, then presses 5, which jumps straight to the ScoreBoard stage,
        /// as SessionTests shows.
        /// </summary>
        void StartScoreBoard()
        {
            StartMission(0, 0);
            Driver.Key(KeyCode.Alpha5);
        }

        [Fact]
        public void TheBoardForTheActiveTeamsShowsTheirNamesAndLogos()
        {
            StartScoreBoard();
            // Of the Score children whose names start with Board, only the four-team board may be
            // active for the default team set.
            Assert.Equal(new[] { "Board4" }, Driver.Find(Score.TrimEnd('/')).transform.Cast<Transform>()
                .Where(t => t.gameObject.activeSelf && t.name.StartsWith("Board")).Select(t => t.name));
            Assert.Equal("2팀", Text(Board + "Team2/Name"));
            Assert.Equal("Logos/Team2", Driver.Find(Board + "Team2/Icon").GetComponent<Image>().sprite.name);
        }

        [Fact]
        public void ClicksAndTheWheelScoreBetweenZeroAndFiveStars()
        {
            StartScoreBoard();
            // Six clicks are one more than the five-star maximum, so Mission holds five stars;
            // with one TeamWork star that is six stars, which reads 60 and picks the Score6
            // sprite.
            for (int i = 0; i < 6; i++) Driver.Click(Board + "Team1/Mission");
            Driver.Run("scroll " + Board + "Team1/TeamWork 1");
            Assert.Equal("60", Text(Board + "Team1/Score"));
            Assert.Equal("Scores/Score6", Driver.Find(Board + "Team1/ScoreImage").GetComponent<Image>().sprite.name);
            Assert.True(Active(Board + "Team1/Mission/Star5"));
            Assert.True(Effects("AddScore") > 0);

            // One right-click drops Mission to four stars. The first scroll down takes TeamWork
            // from 1 to 0, and the second must stay at 0, so the total reads 40 (four stars).
            Driver.Run("rclick " + Board + "Team1/Mission");
            Driver.Run("scroll " + Board + "Team1/TeamWork -1");
            Driver.Run("scroll " + Board + "Team1/TeamWork -1");
            Assert.Equal("40", Text(Board + "Team1/Score"));
            Assert.False(Active(Board + "Team1/Mission/Star5"));
            Assert.True(Effects("DecreaseScore") > 0);
        }

        [Fact]
        public void TheResultAwardsTheTiedWinnersWithTheAwardSound()
        {
            StartScoreBoard();
            // Team2 and Team4 each get one star in different categories, so they tie for the top
            // score and both must be named.
            Driver.Click(Board + "Team2/Mission");
            Driver.Click(Board + "Team4/Creativity");
            Driver.Click(Score + "Buttons/Result");
            Assert.Equal("2팀, 4팀", Text("PopupRoot/Award/Teams/Names"));
            Assert.Equal(2, Driver.Find("PopupRoot/Award/Teams/Logos").transform.childCount);
            // Music stays muted while the award plays. The 1.6 s wait covers the award animation,
            // after which the music is back and the trophy, shine and board have reached their
            // final state.
            Assert.True(Music.mute);
            Assert.Equal(1, Effects("Award"));
            Driver.Wait(1.6f);
            Assert.False(Music.mute);
            Assert.Equal(1f, Driver.Find("PopupRoot/Award/Trophy4").transform.localScale.x, 2);
            Assert.Equal(1f, Driver.Find("PopupRoot/Award/Shine").GetComponent<CanvasGroup>().alpha);
            Assert.True(Active("PopupRoot/Award/Teams/Board"));
        }

        [Fact]
        public void TeamSetupFromTheBoardShowsTheBoardOfTheNewTeamCount()
        {
            StartScoreBoard();
            Driver.Click(Score + "Buttons/TeamSetup");
            // Clicking these two toggles brings the active team count to six, so the six-team
            // board replaces the four-team one.
            Driver.Click("PopupRoot/EditTeam/Teams/Team5/Off");
            Driver.Click("PopupRoot/EditTeam/Teams/Team6/Off");
            Driver.Click("PopupRoot/EditTeam/Bottom/NextButton");
            Assert.True(Active(Score + "Board6") && !Active(Score + "Board4"));
            Assert.Equal("6팀", Text(Score + "Board6/Team6/Name"));

            // Fewer than four teams use the four-team board.
            Driver.Click(Score + "Buttons/TeamSetup");
            // Turning these three off leaves three teams. Slots fill in order from the remaining
            // teams, so the first slot of Board4 shows the name the second team had.
            foreach (var team in new[] { "Team1", "Team5", "Team6" }) Driver.Click("PopupRoot/EditTeam/Teams/" + team + "/On");
            Driver.Click("PopupRoot/EditTeam/Bottom/NextButton");
            Assert.True(Active(Score + "Board4") && !Active(Score + "Board6"));
            Assert.Equal("2팀", Text(Score + "Board4/Team1/Name"));
        }

        [Fact]
        public void TheBoardButtonsMuteHelpAndMove()
        {
            StartScoreBoard();
            Driver.Click(Score + "Buttons/Sound");
            Assert.True(Music.mute);
            // With sound muted, scoring must play no AddScore effect at all.
            Driver.Click(Board + "Team1/Mission");
            Assert.Equal(0, Effects("AddScore"));
            Driver.Click(Score + "Buttons/Sound");
            Assert.False(Music.mute);
            Driver.Click(Score + "Buttons/Help");
            Assert.True(Active("PopupRoot/ScoreHelp"));
            // Next from the board goes forward to the mission ending video, and Pre goes back to
            // discussion. Each time, 5 returns to the board first.
            Driver.Click(Score + "Buttons/Next");
            Assert.Equal(UIMenu_Content.MissionProgress.MissionEndingVideo, Driver.Find("Canvas/Menus/Contents").GetComponent<UIMenu_Content>().CurrentProgress);
            Driver.Key(KeyCode.Alpha5);
            Driver.Click(Score + "Buttons/Pre");
            Assert.Equal(UIMenu_Content.MissionProgress.DiscussionTime, Driver.Find("Canvas/Menus/Contents").GetComponent<UIMenu_Content>().CurrentProgress);
            Driver.Key(KeyCode.Alpha5);
            Driver.Click(Score + "Buttons/Home");
            Assert.False(InSession);
        }
    }
}
