/*
 * Exercises smaller parts of the program one at a time: team name length limits, dropdown hover
 * colours, button sounds, auto-hidden objects, the demo scene controller, and assorted helpers and
 * serialization code. StartMain starts the web server and teacher scenes and logs in. It can first
 * register a profile so the mission choice opens. The tests from AutoHiddenObjects onward build
 * their own objects or scenes and start no server.
 */
using System.Runtime.Serialization;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebGLLibrary.WebGLNative;
using Xunit;

namespace Program.Tests
{
    public class PartsTests : EngineTest
    {
        const string Month = "Canvas/Menus/SelectContents/Contents/SelectMonth/Dropbox/Dropdown";

        /// <summary>
        /// When profile is true, the profile is registered first so the main screen opens on the
        /// mission choice instead of the profile form.
        /// </summary>
        void StartMain(bool profile)
        {
            StartWeb();
            if (profile) RegisterProfileOnServer();
            StartTeacher();
            LogInToMain();
        }

        [Fact]
        public void TeamNameFieldsAreCutToTheirLengthAndClearedOnFocus()
        {
            StartMain(false);
            const string Name = "Canvas/Menus/Profile/Teams/Team1/Name";
            Driver.Type(Name, "가나다라마바사아자차");
            // Ten typed characters are cut to the first eight.
            Assert.Equal("가나다라마바사아", Driver.Find(Name).GetComponent<InputField>().text);
            Driver.Key(KeyCode.Return);
            // Focusing the field again after Return clears its shown text by the next frame.
            Driver.Click(Name);
            Frames(1);
            Assert.Equal("", Text(Name + "/Text"));
        }

        [Fact]
        public void MonthItemsHighlightUnderThePointer()
        {
            StartMain(true);
            Driver.Click(Month);
            var label = Driver.Find(Month + "/DropdownList/Item3/Label").GetComponent<Text>();
            Assert.Equal("4월", label.text);
            // Item labels rest at a red channel of 0.3, rise to 1 while hovered, and return on
            // leave.
            Assert.Equal(0.3f, label.color.r);
            Driver.Run("hover " + Month + "/DropdownList/Item3");
            Assert.Equal(1f, label.color.r);
            Driver.Run("leave " + Month + "/DropdownList/Item3");
            Assert.Equal(0.3f, label.color.r);
            // Item1 is the second month, whose list begins with Mission03.
            Driver.Click(Month + "/DropdownList/Item1");
            Assert.Equal("Mission03", Text("Canvas/Menus/SelectContents/Contents/SelectMission/List/Mission/Text"));
        }

        [Fact]
        public void ButtonsPlayTheirSoundsUnlessEffectsAreMuted()
        {
            StartMain(true);
            Driver.Run("hover Canvas/Menus/SelectContents/Top/LeftButtons/Help");
            // A hover sound plays as one AudioSource child of the AudioManager and is gone within
            // 8 frames.
            Assert.Equal(1, Effects("Hover"));
            Frames(8);
            Assert.Equal(0, Effects("Hover"));
            Driver.Click("Canvas/Menus/SelectContents/Top/LeftButtons/Help");
            Assert.Equal(1, Effects("Click"));
            Frames(8);
            // After M mutes, hovering adds no hover sound.
            Driver.Key(KeyCode.M);
            Driver.Run("hover Canvas/Menus/SelectContents/Top/LeftButtons/Help");
            Assert.Equal(0, Effects("Hover"));
        }

        [Fact]
        public void AutoHiddenObjectsHideAtStartOrWhenTold()
        {
            var shown = new GameObject("Shown").AddComponent<AutoHiddenObject>();
            var hidden = new GameObject("Hidden").AddComponent<AutoHiddenObject>();
            hidden.bHiddenOnStart = true;
            // The new components act on the next frame, and only the one with bHiddenOnStart
            // deactivates itself.
            Frames(1);
            Assert.True(shown.gameObject.activeSelf);
            Assert.False(hidden.gameObject.activeSelf);
            shown.Hide();
            Assert.False(shown.gameObject.activeSelf);
        }

        [Fact]
        public void TheDemoControllerCyclesItsScenesAndButtonsHideWithoutIt()
        {
            foreach (var name in new[] { "A", "B", "C" })
                SceneManager.Register(name, () => new GameObject("Buttons").AddComponent<_DemoButtonEvents>());
            SceneManager.Start(0);
            Frames(1);
            // Each scene builds a Buttons object, but with no demo controller present the buttons
            // are gone after one frame.
            Assert.False(GameObject.Find("Buttons"));

            var controller = new GameObject("Demo").AddComponent<_DemoSceneController>();
            controller._sceneList = new[] { "A", "B", "C" };
            var second = new GameObject("Demo2").AddComponent<_DemoSceneController>();
            Frames(2);
            // A second controller is destroyed within two frames, leaving a single one to drive
            // the scene list.
            Assert.False(second);
            var buttons = new GameObject("Buttons").AddComponent<_DemoButtonEvents>();
            Frames(1);
            // Previous from the first scene wraps round to the last, C.
            buttons.Previous();
            Frames(1);
            Assert.Equal("C", SceneManager.GetActiveScene().name);
            Frames(1);
            // The new scene's own Buttons survive because a controller exists, and Next from C
            // wraps back to A.
            GameObject.Find("Buttons").GetComponent<_DemoButtonEvents>().Next();
            Frames(1);
            Assert.Equal("A", SceneManager.GetActiveScene().name);
            Assert.True(GameObject.Find("Buttons"));
        }

        [Fact]
        public void HelpersDoWhatTheirCallersRelyOn()
        {
            Assert.True(7.CheckBit(5) && !4.CheckBit(6) && 3.CheckBit(0));
            Assert.Equal("abab", "ab".Repeat(2));
            // A negative count gives an empty string instead of throwing.
            Assert.Equal("", "ab".Repeat(-1));
            // ToInt gives 0 both for text that is not a number and for null.
            Assert.Equal((12, 0, 0), ("12".ToInt(), "x".ToInt(), ((string)null).ToInt()));

            var objects = new[] { new GameObject("a"), new GameObject("b") };
            objects.SetActive(false);
            Assert.False(objects[0].activeSelf || objects[1].activeSelf);
            var source = objects[0].AddComponent<AudioSource>();
            // GetOrAddComponent returns the existing component rather than adding a second. The
            // Transform overload adds one where none exists.
            Assert.Same(source, objects[0].GetOrAddComponent<AudioSource>());
            Assert.NotNull(objects[1].transform.GetOrAddComponent<AudioSource>());

            var binder = new VersionDeserializationBinder();
            // The binder maps the type name from an old assembly version to the current
            // AccountSaveData. For an empty assembly name it returns null.
            Assert.Equal(typeof(AccountSaveData), binder.BindToType("Old.Assembly, Version=0.1.0.0", "AccountSaveData"));
            Assert.Null(binder.BindToType("", "AccountSaveData"));

            // A round trip through SerializationInfo keeps all three fields of UserDataTest.
            var info = new SerializationInfo(typeof(UserDataTest), new FormatterConverter());
            new UserDataTest("guid", "반 대표", 30).GetObjectData(info, default);
            var read = new UserDataTest(info, default);
            Assert.Equal(("guid", "반 대표", 30), (read.userGuid, read.userDescription, read.userPoints));

            // Here the native dialog returns the default text, reports no overlay, and its overlay
            // value is empty.
            Assert.Equal("기본", WebNativeDialog.OpenNativeStringDialog("제목", "기본"));
            Assert.False(WebNativeDialog.IsOverlayDialogActive() || WebNativeDialog.IsOverlayDialogCanceled());
            Assert.Equal("", WebNativeDialog.GetOverlayDialogValue());
        }
    }
}
