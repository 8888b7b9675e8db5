/*
 * Starts the teacher program and checks its text scene dump for the title-screen subtitle, logo
 * and login field, with no download view and no engine errors.
 */
using Host;
using Xunit;

namespace Program.Tests
{
    public class StartTests : EngineTest
    {
        [Fact]
        public void TeacherProgramStartsOnItsTitleScreen()
        {
            StartTeacher();
            Frames(2);

            string screen = Driver.Show();
            Assert.Contains("Canvas/Subtitle: \"\"", screen);
            Assert.Contains("Canvas/Logo [Logos/ODYSSEY]", screen);
            Assert.Contains("Canvas/Progress/Login/ID/Text", screen);
            Assert.DoesNotContain("Canvas/Progress/Download", screen);
            Assert.Empty(UnityEngine.Engine.Errors);
        }
    }
}
